/*
 * Gives the licence types explicit numbers, so that ILicense.IsLicensedGeneral can take a type and
 * a subtype from this enum.
 */
namespace ZenveNo.License.Enumerators
{
    /// <summary>Licence types as the general hardware names them; the values equal those of <see cref="Types"/>.</summary>
    public enum GeneralTypes
    {
        /// <summary>
        /// None is 0, so an unset GeneralTypes field reads as None.
        /// </summary>
        None = 0,
        IDevice = 163,
        PrimaryChannels1 = 208,
        PrimaryChannels2 = 209,
        PrimaryChannels4 = 210,
        PrimaryChannels8 = 211,
        PrimaryChannels16 = 212,
        PrimaryChannels32 = 213,
        PrimaryChannels64 = 214,
        PrimaryChannels128 = 215,
        UsbSerialConverter = 216,
        USBStreamer = 217,
        IGenerator = 218,
        SyncronousTShifter = 219,
        IST_20 = 220,
        /// <summary>
        /// The values jump from 220 to 256 here, so they cannot be walked as one unbroken range.
        /// </summary>
        IST_21 = 256,
        IST_10 = 257,
        ST_ReflectionLF = 258,
        ST_Base = 259,
        GeneralHardwareBase = 12544,
        TheCommonService = 12545,
        UnknownModule = 12546,
    }
}
