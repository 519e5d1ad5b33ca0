using ZenveNo.License.Enumerators;

namespace ZenveNo.License
{
    public interface ILicense
    {
        bool IsLicensed(Types type, Types subType);
        bool IsLicensedGeneral(GeneralTypes type, GeneralTypes subType);
        bool SetLicenseKey(string licenseKey);
        string GetLicenseKey();

        /// <summary>Marks the licence contract; the licence code looks the method up by its name.</summary>
        void LicenseRelated();
    }
}
