namespace ZenveNo.StandardCommunication
{
    /// <summary>Owns the current communication and tells its users when it is replaced.</summary>
    public interface ICommunicationControl
    {
        IStandardCommunication Communication { get; set; }
        event CommunicationChangedDelegate CommunicationChangedDelegate;
        event ConnectionEstablishedDelegate ConnectionEstablished;
    }
}
