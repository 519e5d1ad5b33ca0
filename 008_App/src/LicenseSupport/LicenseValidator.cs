/*
 * Checks module licenses for connected hardware by loading a licensing assembly at run time and
 * calling its key and feature checks through reflection. LoadLicenseData must run first. It takes
 * the license code either from this assembly, for one hardware module id, or from an embedded
 * compressed package. It then builds the license object from the port serial, reads the device's
 * stored module keys into moduleKeys, and finds the key-check and feature-check methods.
 * VerifyModules and RequireModules test packed type/feature values against that state and throw
 * one shared exception object on failure. SetLicenseKey stores a key for the type last passed to
 * IsLicensed and writes the whole key table back to the device.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;

using ZenveNo.License;
using Enumerators = ZenveNo.License.Enumerators;
using ZenveNo.Compress;
using aCkqBvSxDw6QKWvqhO8;

namespace LicenseSupport
{
	internal class LicenseValidator:ILicense
	{
		/// <summary>
		/// Module id that selects this assembly as the license source and makes related types share
		/// one key.
		/// </summary>
		const int LegacyModuleId=0xA001;
		/// <summary>
		/// Result of ToLicenseType for unlisted values and the starting value of currentType.
		/// </summary>
		const Enumerators.Types UnknownType=(Enumerators.Types)0xFFFF;

		/// <summary>
		/// Created from the type found by GUID, with the port serial as constructor argument; every
		/// key and feature check is invoked on it.
		/// </summary>
		private object licenseModule;
		/// <summary>
		/// Only built when the key check rejects testKey; IsLicensed returns false while it is
		/// null.
		/// </summary>
		private object legacyLicenseModule;
		/// <summary>
		/// Created once and thrown by VerifyModules and RequireModules on every failure path.
		/// </summary>
		static readonly object licenseException;
		/// <summary>
		/// Chosen by signature in LoadLicenseData: checkKeyMethod takes one string,
		/// checkFeatureMethod takes two ints.
		/// </summary>
		private MethodInfo checkFeatureMethod, checkKeyMethod;
		/// <summary>
		/// Set by IsLicensed and read by SetLicenseKey and GetLicenseKey, so a key is stored under
		/// the type last queried.
		/// </summary>
		Enumerators.Types currentType;
		/// <summary>
		/// Maps module type id to key text; filled from the device reply and written back by
		/// BuildModuleStream.
		/// </summary>
		readonly Dictionary<Int32, String> moduleKeys;
		/// <summary>
		/// Passed to the key check in LoadLicenseData; the result decides whether the legacy module
		/// is built.
		/// </summary>
		string testKey;
		/// <summary>
		/// Kept from LoadLicenseData for the later writes in SendModuleData and ResetLicenseState.
		/// </summary>
		ZenveNo.StandardCommunication.IStandardCommunication communication;

		/// <summary>
		/// Builds a type name from the ILicense namespace, a resource string, the first three
		/// letters of NotImplementedException, a reversed resource string and "Exception", then
		/// creates that type from ILicense's assembly.
		/// </summary>
		static LicenseValidator()
		{
			string detail=typeof(NotImplementedException).Name.Substring(0, 3);
			char[] array=ResourceStrings.GetString(604).ToCharArray();
			Array.Reverse(array);
			string reversedString=new string(array);
			detail=typeof(ILicense).Namespace+ResourceStrings.GetString(624)+detail+reversedString+typeof(Exception).Name;
			licenseException=typeof(ILicense).Assembly.CreateInstance(detail);
		}

		internal LicenseValidator()
		{
			currentType=UnknownType;

			moduleKeys=new Dictionary<int, string>();
			licenseModule=null;
			legacyLicenseModule=null;
			checkFeatureMethod=null;
			// The null-conditional leaves testKey null when ILicense has no such method.
			testKey=typeof(ILicense).GetMethod(ResourceStrings.GetString(630))?.Name;
		}
		/// <summary>
		/// Rebuilds keys and license objects from the given port and clears the feature-check
		/// method, so no state from an earlier port is reused.
		/// </summary>
		internal void LoadLicenseData(ZenveNo.StandardCommunication.IStandardCommunication port)
		{
			communication=port;

			Assembly licenseAssembly=null;
			checkFeatureMethod=null;

			moduleKeys.Clear();
			string hardwareTypeId=port.HardwareTypeId;

			string moduleIdPrefix=ResourceStrings.GetString(654);
			int prefixIndex=hardwareTypeId.IndexOf(moduleIdPrefix, StringComparison.Ordinal);
			int moduleId=0;
			// Parses the text starting four characters after the prefix position as hex. A failed
			// parse leaves moduleId at 0, and only LegacyModuleId switches to this assembly.
			if(prefixIndex!=-1&&Int32.TryParse(hardwareTypeId.Substring(prefixIndex+4), NumberStyles.HexNumber, null, out moduleId)&&moduleId==LegacyModuleId)
				licenseAssembly=GetType().Assembly;

			try
			{
				MemoryStream assemblyData=new System.IO.MemoryStream();

				// Lets the loaded assembly resolve a dependency from another embedded package; the
				// handler is removed in finally.
				AppDomain.CurrentDomain.AssemblyResolve+=new ResolveEventHandler(OnAssemblyResolve);

				if(licenseAssembly==null)
				{
					// decompress the package
					MemoryStream packedData=new MemoryStream(GetType().Assembly.GetName().GetPublicKeyToken().Length==8?ZALNERO.Thor.Common.HardwareControl.Properties.Resources.y5fg3qweRd():ZALNERO.Thor.Common.HardwareControl.Properties.Resources.QvTgXTdfUP());
					ICompressor compressor=CompressorFactory.GetCompressor(CompressionMethod.Fast);
					compressor.Decompress(packedData, assemblyData);
				}
				if(licenseAssembly==null)
				{
					licenseAssembly=Assembly.Load(assemblyData.ToArray());
				}
				Type[] types=licenseAssembly.GetTypes();
				
				foreach(Type type in types)
				{
					// Matches the upper-case GUID text of each type against a resource string;
					// without a constructor taking a long, licenseModule stays null.
					if(type.GUID.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture)==ResourceStrings.GetString(666))
					{
						// class constructor, requires a long.
						ConstructorInfo constructor=type.GetConstructor(new Type[] { typeof(long) });
						if(constructor==null) break;
						licenseModule=constructor.Invoke(new object[] { port.Serial });
						break;
					}
				}
				if(testKey==null)
				{
					checkFeatureMethod=null;
					testKey=null;
				}

				ZenveNo.StandardCommunication.Parameters parameters=new ZenveNo.StandardCommunication.Parameters();
				System.IO.MemoryStream response=new System.IO.MemoryStream();
				// Command 0x4002 returns the key table as records of a 32-bit id plus 32 key
				// bytes, ended by id -1.
				port.SendCommand(0x4002, ref parameters, response);
				response.Position=0;
				System.IO.BinaryReader reader=new System.IO.BinaryReader(response);
				while(true)
				{
					Int32 keyId=reader.ReadInt32();
					if(keyId==-1) break;

					// Bytes are taken as characters up to the first zero. An all-zero slot yields
					// "" and is not stored, and a repeated id makes Add throw out of the load.
					byte[] keyBytes=new byte[32];
					reader.Read(keyBytes, 0, 32);
					string key="";
					foreach(Byte keyByte in keyBytes)
					{
						char keyChar=(char)keyByte;
						if(keyChar==0) break;
						key+=keyChar;
					}
					if(key!="") moduleKeys.Add(keyId, key);
				}
				
				// Older modules share one key between the related types
				if(moduleId==LegacyModuleId)
				{
					string sharedKey;
					// Legacy hardware keeps the key of type 12544 for 12545 and 12546 too; without
					// it every key is dropped.
					if(moduleKeys.TryGetValue(12544, out sharedKey))
					{
						moduleKeys[12545]=sharedKey;
						moduleKeys[12546]=sharedKey;
					}
					else moduleKeys.Clear();
				}
				reader.Close();

				// When several methods share a signature, the last one listed wins.
				foreach(MethodInfo method in licenseModule.GetType().GetMethods())
				{
					ParameterInfo[] methodParameters=method.GetParameters();
					if(methodParameters.Length==1)
					{
						if(methodParameters[0].ParameterType==typeof(string)) checkKeyMethod=method;
					}
					else if(methodParameters.Length==2)
					{
						if(methodParameters[0].ParameterType==typeof(int)&&methodParameters[1].ParameterType==typeof(int)) checkFeatureMethod=method;
					}
				}

				// Accepting testKey clears checkFeatureMethod, which makes VerifyModules and
				// RequireModules fail at once. Otherwise the legacy module is built like
				// licenseModule, from a second resource GUID.
				if((bool)checkKeyMethod.Invoke(licenseModule, new Object[] { testKey }))  checkFeatureMethod=null;
				else
				{
					Guid legacyGuid=new Guid(ResourceStrings.GetString(742));
					foreach(Type type in licenseAssembly.GetTypes())
					{
						if(type.GUID==legacyGuid)
						{
							// class constructor, requires a long.
							ConstructorInfo constructor=type.GetConstructor(new Type[] { typeof(long) });
							if(constructor==null) break;
							legacyLicenseModule=constructor.Invoke(new object[] { port.Serial });
							break;
						}
					}
				}
			}
			catch(Exception)
			{
				// Rethrows unchanged; finally still unhooks the resolve handler.
				throw;
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve-=new ResolveEventHandler(OnAssemblyResolve);
			}
		}
		/// <summary>
		/// Each long packs the module type in its low 32 bits and the feature in its high 32 bits,
		/// e.g. 0x0000000500003100 is type 12544, feature 5. Returns on the first entry whose key
		/// and feature both pass. Entries without a stored key are skipped, a rejected key throws
		/// at once, and no match or an empty list throws.
		/// </summary>
		internal void VerifyModules(params long[] moduleFeatures)
		{
			if(licenseModule==null||checkFeatureMethod==null)
			{
				throw (Exception)licenseException;
			}
			try
			{
				foreach(Int64 moduleFeature in moduleFeatures)
				{
					Int32 moduleType=(int)(moduleFeature&0x00000000FFFFFFFF);
					Int32 feature=(int)(moduleFeature>>32);
					string key;
					if(moduleKeys.TryGetValue(moduleType, out key))
					{
						if(!(bool)checkKeyMethod.Invoke(licenseModule, new Object[] { key }))  throw (Exception)licenseException;
						if((bool)checkFeatureMethod.Invoke(licenseModule, new Object[] { moduleType, feature})) return;
					}
				}
			}
			catch(Exception)
			{
				// Reflection or cast errors are all replaced by the shared license exception.
				throw (Exception)licenseException;
			}
			throw (Exception)licenseException;
		}
		/// <summary>
		/// Every entry must pass. A type with no stored key makes the indexer throw
		/// KeyNotFoundException, which the catch turns into the license exception. An empty list
		/// returns without error.
		/// </summary>
		internal void RequireModules(params long[] moduleFeatures)
		{
			if(licenseModule==null||checkFeatureMethod==null)
			{
				throw (Exception)licenseException;
			}
			try
			{
				foreach(Int64 moduleFeature in moduleFeatures)
				{
					Int32 moduleType=(int)(moduleFeature&0x00000000FFFFFFFF);
					Int32 feature=(int)(moduleFeature>>32);
					string key=moduleKeys[moduleType];
					if(!(bool)checkKeyMethod.Invoke(licenseModule, new Object[] { key }))  throw (Exception)licenseException;
					if(!(bool)checkFeatureMethod.Invoke(licenseModule, new Object[] { moduleType, feature})) throw (Exception)licenseException;
				}
			}
			catch(Exception)
			{
				throw (Exception)licenseException;
			}
		}
		/// <summary>
		/// Unlisted values become UnknownType on both sides.
		/// </summary>
		public Boolean IsLicensedGeneral(Enumerators.GeneralTypes type, Enumerators.GeneralTypes feature)
		{
			return IsLicensed(ToLicenseType(type), ToLicenseType(feature));
		}
		public Boolean IsLicensed(Enumerators.Types type, Enumerators.Types feature)
		{
			// Recorded even when the check below fails, so a following SetLicenseKey targets this
			// type.
			currentType=type;
			if(legacyLicenseModule==null) return false;
			string key;
			// TryGetValue returns true if a key is found
			if(!moduleKeys.TryGetValue((int)type, out key)) return false;
			if(string.IsNullOrEmpty(key)) return false;
			if(!(bool)checkKeyMethod.Invoke(licenseModule, new Object[] { key}))  return false;
			return (bool)checkFeatureMethod.Invoke(licenseModule, new Object[] { type, feature});
		}
		/// <summary>
		/// A null or empty key stores "" for the current type. Other keys must start with '0', 'O'
		/// or 'o' and pass the key check. The whole table is then sent, and a send failure returns
		/// false.
		/// </summary>
		public bool SetLicenseKey(string key)
		{
			if(string.IsNullOrEmpty(key))
			{
				moduleKeys[(int)currentType]="";
			}
			else
			{
				char firstChar=key[0];
				if(firstChar!='0'&&firstChar!='O'&&firstChar!='o') return false;
				if(!(bool)checkKeyMethod.Invoke(licenseModule, new Object[] { key })) return false;
				moduleKeys[(int)currentType]=key;
			}
			try
			{
				SendModuleData();
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}
		public string GetLicenseKey()
		{
			string key;
			// Returns null when no key is stored for the current type.
			moduleKeys.TryGetValue((int)currentType, out key);
			return key;
		}

		public void LicenseRelated()
		{
		}
		/// <summary>
		/// Listed ids pass through unchanged, e.g. 12545 stays 12545; any other value, such as 300,
		/// becomes UnknownType.
		/// </summary>
		private Enumerators.Types ToLicenseType(Enumerators.GeneralTypes type)
		{
			switch((int)type)
			{
				case 12544:
				case 163:
				case 12545:
				case 12546:
				case 208:
				case 209:
				case 210:
				case 211:
				case 212:
				case 213:
				case 214:
				case 215:
				case 216:
				case 217:
				case 218:
				case 219:
				case 220:
				case 256:
				case 257:
				case 0:
					return (Enumerators.Types)(int)type;
				default:
					return UnknownType;
			}
		}
		/// <summary>
		/// Up to ten attempts; after a completed transfer it re-reads the table with 0x4002 and
		/// returns once the first 32-bit value of the reply is below 65535. After ten misses it
		/// throws GeneralErrorException.
		/// </summary>
		private void SendModuleData()
		{
			System.IO.Stream module=BuildModuleStream();
			System.IO.MemoryStream response=new System.IO.MemoryStream(65536);
			ZenveNo.StandardCommunication.Parameters parameters= new ZenveNo.StandardCommunication.Parameters();
			for(int attempt=0;attempt<10;attempt++)
			{
				if(TrySendModule(module))
				{
					response.Position=0;
					parameters.Clear();
					response.Position=0;
					communication.SendCommand(0x4002, ref parameters, response);
					// GetBuffer exposes the underlying array; its first four bytes hold the first
					// id of the reply.
					if(BitConverter.ToInt32(response.GetBuffer(), 0)<ushort.MaxValue) return;
				}
			}
			throw new ZenveNo.StandardCommunication.GeneralErrorException(ResourceStrings.GetString(108));
		}
		/// <summary>
		/// Announces the length with 0x0405, sends the data in DataOutSize pieces with 0x8000, then
		/// ends with 0x406. A timeout or failed command resets via ResetLicenseState and returns
		/// false so the caller retries; other exceptions propagate.
		/// </summary>
		private Boolean TrySendModule(System.IO.Stream module)
		{
			ushort SENDING_MODULE=0x0405;

			try
			{
				// Tell Hardware we are sending module
				ZenveNo.StandardCommunication.Parameters parameters=new ZenveNo.StandardCommunication.Parameters();
				parameters.Write((short)7);
				parameters.Write(0);
				parameters.Write<int>((object)module.Length);
				communication.SendCommand(SENDING_MODULE, ref parameters);

				int chunkSize=communication.DataOutSize;

				module.Position=0;
				bool lastChunk=false;
				// Send Module file, DataOutSize bytes at a time
				while(!lastChunk)
				{
					// The loop only ends if SendCommand advances module.Position. E.g. two keys
					// give 108 bytes, which go out as 64 then 44 with chunkSize 64.
					int remaining=(int)(module.Length-module.Position);
					if(remaining>chunkSize) remaining=chunkSize;
					else lastChunk=true;

					parameters.Clear();
					communication.SendCommand(0x8000, ref parameters, module, remaining);
				}

				parameters.Clear();
				communication.SendCommand(0x406, ref parameters);
				return true;
			}
			catch(TimeoutException)
			{
				ResetLicenseState();
				return false;
			}
			catch(ZenveNo.StandardCommunication.CommandFailedException)
			{
				ResetLicenseState();
				return false;
			}
		}
		/// <summary>
		/// Sends 0x406 with empty parameters, the same command that closes a normal transfer.
		/// </summary>
		protected internal void ResetLicenseState()
		{
			ZenveNo.StandardCommunication.Parameters parameters=new ZenveNo.StandardCommunication.Parameters();
			communication.SendCommand(0x406, ref parameters);
		}

		/// <summary>
		/// Mirrors the layout read in LoadLicenseData: per entry the id, then the key as one byte
		/// per char zero-padded to 32, then id -1 with 32 bytes of 0xff. The stream is returned
		/// positioned at its end; TrySendModule rewinds it.
		/// </summary>
		private System.IO.Stream BuildModuleStream()
		{
			System.IO.MemoryStream moduleStream=new System.IO.MemoryStream();
			System.IO.BinaryWriter writer=new System.IO.BinaryWriter(moduleStream);
			foreach(KeyValuePair<Int32, string> entry in moduleKeys)
			{
				writer.Write(entry.Key);
				int index=0;
				for(;index<entry.Value.Length;index++) writer.Write((byte)entry.Value[index]);
				for(;index<32;index++) writer.Write((byte)0x00);
			}
			writer.Write(-1);
			for(int index=0;index<32;index++) writer.Write((byte)0xff);
			return moduleStream;
		}
		private System.Reflection.Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			// Only names starting with a resource-string prefix are answered, loading a fresh copy
			// of the packaged assembly each time; null lets normal lookup continue.
			if(args.Name.StartsWith(ResourceStrings.GetString(818)))
			{
				ICompressor compressor=CompressorFactory.GetCompressor(CompressionMethod.Fast);
				System.IO.MemoryStream packedData=new System.IO.MemoryStream(ZALNERO.Thor.Common.HardwareControl.Properties.Resources.pEXgej86J9());
				System.IO.MemoryStream assemblyData=new System.IO.MemoryStream();
				compressor.Decompress(packedData, assemblyData);
				return System.Reflection.Assembly.Load(assemblyData.ToArray());
			}
			return null;
		}
	}
}
