namespace ZenveNo.StandardCommunication.Tools
{
    /// <summary>The device's log settings.</summary>
    public interface ILoggerManager
    {
    }
}
