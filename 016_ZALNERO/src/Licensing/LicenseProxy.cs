/*
 * Each time the hardware connects, this class loads a licence checker from a gzip-compressed
 * assembly embedded as a resource. It reads stored feature keys from slot 1 of the device's
 * IDataStorage and answers licence queries by calling the checker's methods through reflection.
 * OnConnected must run first, because it fills licenseChecker, keyCheckMethod, featureCheckMethod,
 * fallbackLicense and licenseKeys. Any failure inside it is swallowed, so later checks fail
 * instead. VerifyFeatures and RequireFeatures throw the shared licenseException when a check is
 * refused, and IsLicensed returns false. IsLicensed also sets currentType, which GetLicenseKey and
 * SetLicenseKey use as their dictionary key.
 */
using System;
using System.IO;
using System.Reflection;
using System.Collections.Generic;
using ZenveNo.Compress;
using ZenveNo.Compress.Descriptor;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.License;
using ZenveNo.License.Enumerators;
using ZenveNo.Logic.Tools.IO;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Properties;


namespace Licensing
{
	//implements ILicense interface by proxying calls to the
	//licensing class loaded from an embedded assembly

	partial class LicenseProxy : ILicense
	{
		/// <summary>
		/// A single instance is built once per process and thrown by every refusal path below.
		/// </summary>
		static readonly object licenseException = null;
		static LicenseProxy()
		{
			try
			{
				TriggerException();
			}
			catch (Exception exc)
			{
				// The exception type name is assembled from the first three characters of the
				// exception's type name plus fixed text, then created from the assembly that
				// defines ILicense.
				string typeName = exc.GetType().Name.Substring(0, 3);
				char[] arr = "Exception".ToCharArray();
				Array.Reverse(arr);
				string exceptionName = new string(arr);
				typeName = typeof(ILicense).Namespace + "." + typeName + exceptionName + typeof(Exception).Name;
				licenseException = typeof(ILicense).Assembly.CreateInstance(typeName);
			}
		}



		private object licenseChecker;
		private ILicense fallbackLicense;
		private readonly object syncLock = new object();

		private MethodInfo featureCheckMethod;
		private MethodInfo keyCheckMethod;
		private Types currentType = (Types)0xFFFF;
		private int magicValue = 1234589731;
		/// <summary>
		/// Maps a feature id to its key text. Empty keys are stored here but are dropped when the
		/// storage is read back.
		/// </summary>
		private Dictionary<int, string> licenseKeys = new Dictionary<int, string>();
		private readonly HardwareControl hardwareControl;
		private string checkMethodName;
		private IDataStorage dataStorage;



		internal LicenseProxy(HardwareControl hardwareControl)
		{
			this.hardwareControl = hardwareControl;
			// Subscribing here means all checker state is rebuilt on every connect, not just once.
			hardwareControl.ConnectCalled += new ConnectCalledDelegate(OnConnected);
			checkMethodName
					= typeof(ILicense).GetMethod("LicenseRelated").Name;
		}



		internal void OnConnected()
		{
			dataStorage = hardwareControl.GetControlInterface<IDataStorage>();

			long serialNumber = hardwareControl.Communication.Serial;
			Assembly licenseAssembly = null;
			featureCheckMethod = null;
			// The cached keys are cleared first, so keys from a previously connected device never
			// carry over.
			licenseKeys.Clear();
			try
			{
				MemoryStream memStr = new MemoryStream();
				if (licenseAssembly == null)
				{
					ICompressor compressor = CompressorFactory.GetCompressor(CompressionMethod.Gzip);
					MemoryStream compressed = new MemoryStream(Resources.GetBinaryResource2());
					compressor.Decompress(compressed, memStr);
				}
				if (licenseAssembly == null)
				{
					licenseAssembly = Assembly.Load(memStr.ToArray());
				}
				foreach (Type type in licenseAssembly.GetTypes())
				{
					if (type.GUID.ToString().ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "F1F15AE7-2996-44FD-876F-16F89E545E30")
					{
						ConstructorInfo co = type.GetConstructor(new Type[] { typeof(long) });
						// The checker is constructed with the device serial number, so its key
						// checks depend on the connected device.
						licenseChecker = co.Invoke(new object[] { serialNumber });
						break;
					}
				}

				if (checkMethodName == null)
				{
					featureCheckMethod = null;
					checkMethodName = null;
				}
				//load licenses
				{
					// The storage layout is a run of records, each a 4-byte feature id followed by
					// 32 bytes of zero-padded ASCII key text. The run ends with id -1 or 0, or
					// when fewer than 37 bytes remain.
					MemoryStream ms = new MemoryStream(dataStorage[1]);
					ms.Position = 0;
					var br = new BinaryReader(ms);
					while (true)
					{
						// Example: a 72-byte buffer holds one record and a terminator. After the
						// first record is read, 36 + 36 >= 72, so reading stops there.
						if (ms.Position + 4 + 32 >= ms.Length)
						{
							break;
						}
						int featureId = br.ReadInt32();
						if (featureId == -1 || featureId == 0)
						{
							break;
						}
						byte[] licenseKey = new byte[32];
						br.Read(licenseKey, 0, 32);
						string licenseKeyStr = "";
						foreach (byte b in licenseKey)
						{
							char c = (char)b;
							if (c == '\0')
							{
								break;
							}

							licenseKeyStr += c;
						}

						if (licenseKeyStr != "")
						{
							licenseKeys.Add(featureId, licenseKeyStr);
						}
					}

					br.Close();
				}
				//check and save procedures
				{
					// Any public method taking one string becomes keyCheckMethod, and any taking
					// two ints becomes featureCheckMethod. If several match, the last one
					// enumerated wins.
					foreach (MethodInfo mi in licenseChecker.GetType().GetMethods())
					{
						var parameterInfos = mi.GetParameters();
						if (parameterInfos.Length == 1)
						{
							if (parameterInfos[0].ParameterType == typeof(string))
							{
								keyCheckMethod = mi;
							}
						}
						else if (parameterInfos.Length == 2)
						{
							if (parameterInfos[0].ParameterType == typeof(int) &&
								parameterInfos[1].ParameterType == typeof(int))
							{
								featureCheckMethod = mi;
							}
						}
					}

					// If the checker accepts the method name as a key, featureCheckMethod is
					// cleared, so VerifyFeatures and RequireFeatures throw until the next connect.
					// Otherwise a fallback ILicense is built from a second type, also found by
					// GUID.
					if ((bool)keyCheckMethod.Invoke(licenseChecker, new object[] { checkMethodName }))
					{
						featureCheckMethod = null;
					}
					else
					{
						Guid ILicense_Type = new Guid("E61F20A5-0D68-4C1D-B9D8-A09D51B4C6A8");
						foreach (Type type in licenseAssembly.GetTypes())
						{
							if (type.GUID == ILicense_Type)
							{
								ConstructorInfo co = type.GetConstructor(new Type[] { typeof(long) });
								fallbackLicense = (ILicense)co.Invoke(new object[] { serialNumber });
								break;
							}
						}
					}
				}
			}
			catch (Exception)
			{
			}
		}

		internal void VerifyFeatures(params long[] moduleFeatures)
		{
			// Only this method takes syncLock; the other methods read and write the shared fields
			// without it.
			lock (syncLock)
			{
				if (licenseChecker == null || featureCheckMethod == null)
				{
					throw licenseException as Exception;
				}

				try
				{
					foreach (long l in moduleFeatures)
					{
						// Each long packs a module id in its high 32 bits and a feature id in its
						// low 32 bits. Example: 0x0000000200000005 gives featureId 5 and moduleId
						// 2.
						int featureId = (int)(uint)(((ulong)l << 32) >> 32);
						int moduleId = (int)(l >> 32);
						// Features with no stored key are skipped, and the first feature that
						// passes both checks ends the method successfully. If none pass, the throw
						// after the loop runs.
						if (licenseKeys.TryGetValue(featureId, out string licenseKeyStr))
						{
							if (!(bool)keyCheckMethod.Invoke(licenseChecker, new object[] { licenseKeyStr }))
							{
								throw licenseException as Exception;
							}

							if ((bool)featureCheckMethod.Invoke(licenseChecker, new object[] { featureId, moduleId }))
							{
								return;
							}
						}
					}
				}
				catch (Exception)
				{
					// Any reflection or cast failure is reported as the same licence exception.
					throw licenseException as Exception;
				}

				throw licenseException as Exception;
			}
		}

		/// <summary>
		/// Unlike VerifyFeatures, every listed feature must have a stored key, a valid key and a
		/// passing feature check. A missing key raises KeyNotFoundException, which the catch turns
		/// into licenseException.
		/// </summary>
		internal void RequireFeatures(params long[] moduleFeatures)
		{
			if (licenseChecker == null || featureCheckMethod == null)
			{
				throw licenseException as Exception;
			}

			try
			{
				foreach (long l in moduleFeatures)
				{
					int featureId = (int)(uint)(((ulong)l << 32) >> 32);
					int moduleId = (int)(l >> 32);
					string licenseKeyStr = licenseKeys[featureId];
					if (!(bool)keyCheckMethod.Invoke(licenseChecker, new object[] { licenseKeyStr }))
					{
						throw licenseException as Exception;
					}

					if (!(bool)featureCheckMethod.Invoke(licenseChecker, new object[] { featureId, moduleId }))
					{
						throw licenseException as Exception;
					}
				}
			}
			catch (Exception)
			{
				throw licenseException as Exception;
			}
		}

		public bool IsLicensedGeneral(GeneralTypes type, GeneralTypes subType)
		{
			return IsLicensed(ToTypes(type), ToTypes(subType));
		}

		public bool IsLicensed(Types type, Types subType)
		{
			// The type is recorded even when the method returns false, so a later SetLicenseKey
			// stores its key under this type.
			currentType = type;
			if (fallbackLicense == null)
			{
				return false;
			}

			// The key is looked up by the numeric value of the Types enum.
			if (!licenseKeys.TryGetValue((int)type, out string licenseKeyStr))
			{
				return false;
			}
			try
			{
				if (!(bool)keyCheckMethod.Invoke(licenseChecker, new object[] { licenseKeyStr }))
				{
					return false;
				}
			}
			catch (TargetInvocationException)
			{
				return false;
			}

			((ILicense)licenseChecker).IsLicensed(type, subType);
			return (bool)featureCheckMethod.Invoke(licenseChecker, new object[] { type, subType });
		}



		/// <summary>
		/// A null or empty key stores an empty entry for currentType. That entry is saved but
		/// skipped on the next load, so the licence is in effect removed.
		/// </summary>
		public bool SetLicenseKey(string licenseKey)
		{
			if (licenseKey == null || licenseKey == "")
			{
				licenseKeys[(int)currentType] = "";
			}
			else
			{
				// A non-empty key is handed to the fallback licence before the checker validates
				// it. A rejected key returns false without being stored or saved.
				fallbackLicense.SetLicenseKey(licenseKey);
				if (!(bool)keyCheckMethod.Invoke(licenseChecker, new object[] { licenseKey }))
				{
					return false;
				}

				licenseKeys[(int)currentType] = licenseKey;
			}

			try
			{
				SaveLicenses();
			}
			catch (Exception)
			{
				// Storage failures are reported as false after the dictionary has already been
				// changed in memory.
				return false;
			}

			return true;
		}

		public string GetLicenseKey()
		{
			string licenseKey = "";
			// TryGetValue sets the out value to null when the key is missing, so this returns null
			// rather than the empty string.
			licenseKeys.TryGetValue((int)currentType, out licenseKey);
			return licenseKey;
		}

		public void LicenseRelated()
		{
		}




		private Types ToTypes(GeneralTypes generalType)
		{
			// Each GeneralTypes member maps to the Types member of the same name, and any other
			// value maps to Types.Unknown.
			return generalType == GeneralTypes.GeneralHardwareBase
					? Types.HardwareBase
					: generalType == GeneralTypes.UnknownModule
							? Types.UnknownModule
							: generalType == GeneralTypes.TheCommonService
									? Types.TheCommonService
									: generalType == GeneralTypes.PrimaryChannels1
											? Types.PrimaryChannels1
											: generalType == GeneralTypes.PrimaryChannels2
													? Types.PrimaryChannels2
													: generalType == GeneralTypes.PrimaryChannels4
															? Types.PrimaryChannels4
															: generalType ==
															  GeneralTypes.PrimaryChannels8
																	? Types.PrimaryChannels8
																	: generalType ==
																	  GeneralTypes.PrimaryChannels16
																			? Types.PrimaryChannels16
																			: generalType ==
																			  GeneralTypes
																					  .PrimaryChannels32
																					? Types.PrimaryChannels32
																					: generalType ==
																					  GeneralTypes
																							  .PrimaryChannels64
																							? Types.PrimaryChannels64
																							: generalType ==
																							  GeneralTypes.PrimaryChannels128
																									? Types.PrimaryChannels128
																									: generalType ==
																									  GeneralTypes
																											  .UsbSerialConverter
																											? Types.UsbSerialConverter
																											: generalType ==
																											  GeneralTypes.USBStreamer
																													? Types.USBStreamer
																													: generalType ==
																													  GeneralTypes.IDevice
																															? Types.IDevice
																															: generalType ==
																															  GeneralTypes.IGenerator
																																	? Types.IGenerator
																																	: generalType ==
																																	  GeneralTypes.SyncronousTShifter
																																			? Types.SyncronousTShifter
																																			: generalType ==
																																			  GeneralTypes.IST_20
																																					? Types.IST_20
																																					: generalType ==
																																					  GeneralTypes.IST_21
																																							? Types.IST_21
																																							: generalType ==
																																							  GeneralTypes.IST_10
																																									? Types.IST_10
																																									: generalType ==
																																									  GeneralTypes.ST_ReflectionLF
																																											? Types.ST_ReflectionLF
																																											: generalType ==
																																											  GeneralTypes.ST_Base
																																													? Types.ST_Base
																																													: generalType ==
																																													  GeneralTypes.None
																																															? Types.None
																																															: Types.Unknown;
		}

		private void SaveLicenses()
		{
			Stream memStr = SerializeLicenses();
			var len = memStr.Length;
			MemoryStream mss = new MemoryStream(255);
			StreamTools.Copy(memStr, mss);
			// GetBuffer returns the whole underlying array, including unused capacity, so the
			// stored bytes can extend past the serialized data. The reader stops at the -1
			// terminator first.
			dataStorage[1] = mss.GetBuffer();
		}

		private Stream SerializeLicenses()
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(ms);
			foreach (var pair in licenseKeys)
			{
				// Characters are cast to byte, so only the low 8 bits of each character are kept.
				// Keys shorter than 32 characters are padded with zero bytes.
				bw.Write(pair.Key);
				int idx = 0;
				for (string str = pair.Value; idx < str.Length; idx++)
				{
					bw.Write((byte)str[idx]);
				}

				while (idx < 32)
				{
					bw.Write((byte)0);
					idx++;
				}
			}

			// The terminator is a -1 id followed by 32 bytes of 0xFF, the same 36-byte size as a
			// record.
			bw.Write((int)(-1));
			//terminator
			for (int ii0 = 0; ii0 < 32; ii0++)
			{
				bw.Write((byte)0xFF);
			}

			ms.Position = 0;
			return ms;
		}
	}

}
