namespace ZenveNo.StandardCommunication
{
    /// <summary>Command codes of the Magnum's first command set.</summary>
    public enum CommandSetMagnumLegacy : ushort
    {
        ReadFirmware = 0x0100,
        WriteFLASH = 0x0101,
        OneByteWrite = 0x0710,
        CodecVersionRead = 0x0720,
        CodecPageRangeRead = 0x0721,
    }
}
