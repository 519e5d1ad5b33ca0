namespace ZenveNo.StandardCommunication
{
    public interface IQueueInformation
    {
    }
}
