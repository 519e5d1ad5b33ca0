/*
 * Implements ILicense with a license that counts as granted when it was built with a nonzero id
 * and its stored key differs from one resource string; the type-specific checks all pass through
 * CheckLicense, and SetLicenseKey replaces the stored key.
 */
namespace Licensing
{
    using System.Runtime.InteropServices;
    using ZenveNo.License;
    using ZenveNo.License.Enumerators;

	[Guid("980B4DB3-09FB-41AA-AD81-A84EC4E7A670")]
	internal class License2 : ILicense
	{
		private long licenseId;
        private string licenseKey;
		
		public License2(long id)
		{
			this.licenseKey = "";
			this.licenseId = id;
		}
		
		public bool CheckLicense(int type, int subType)
		{
			if (this.licenseId == 0L) {
                return false;
            }
            if (this.licenseKey == ResourceStrings.GetString(630)) {
                return false;
            }
            return true;
		}
		
		public bool IsLicensedGeneral(GeneralTypes type, GeneralTypes subType)
		{
			return this.CheckLicense((int)type, (int)subType);
		}
		
		public bool IsLicensed(Types type, Types subType)
		{
			return this.CheckLicense((int)type, (int)subType);
		}
		
		public bool SetLicenseKey(string key)
		{
			// Keys shorter than 12 characters are rejected and leave the stored key unchanged; a
			// null key throws when Length is read.
			if (key.Length < 12) {
                return false;
            }
            this.licenseKey = key;
            return true;
		}
		
		public string GetLicenseKey()
		{
			return this.licenseKey;
		}

		public void LicenseRelated()
		{
		}
	}
}
