namespace ZenveNo.StandardCommunication
{
    public interface ILoggerManager
    {
    }
}
