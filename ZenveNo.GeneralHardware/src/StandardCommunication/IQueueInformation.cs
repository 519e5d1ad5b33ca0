namespace ZenveNo.StandardCommunication
{
    /// <summary>What the communication holds in its event queue.</summary>
    public interface IQueueInformation
    {
        bool ContainsEventData(ushort eventId);
    }
}
