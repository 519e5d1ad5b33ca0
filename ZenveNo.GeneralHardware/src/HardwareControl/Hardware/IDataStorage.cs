namespace ZenveNo.HardwareControl.Hardware
{
    /// <summary>Numbered storage blocks kept on the device.</summary>
    public interface IDataStorage
    {
        int BlockSize { get; }
        byte[] this[int index] { get; set; }
    }
}
