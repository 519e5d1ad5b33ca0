/*
 * Licence item codes passed to ILicense.IsLicensed as type and sub-type. Every member has an
 * explicit value, so moving members leaves their codes unchanged, but renumbering one changes what
 * it identifies.
 */
namespace ZenveNo.License.Enumerators
{
    public enum Types
    {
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
        IST_21 = 256,
        IST_10 = 257,
        ST_ReflectionLF = 258,
        ST_Base = 259,
        AudioFirstMeasurement = 4096,
        AudioLevelles = 4097,
        AudioThresholds = 4098,
        AudioComfortableLevel = 4099,
        HardwareBase = 12544,
        TheCommonService = 12545,
        UnknownModule = 12546,
        /// <summary>
        /// 0xFFFF is the largest 16-bit value.
        /// </summary>
        Unknown = 0xFFFF,
    }
}
