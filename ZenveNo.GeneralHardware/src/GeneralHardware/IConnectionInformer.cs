using ZenveNo.StandardCommunication;

namespace ZenveNo.GeneralHardware
{
    /// <summary>Tells listeners when the device link comes up or goes away.</summary>
    public interface IConnectionInformer
    {
        bool Connected();
        event ConnectionLostDelegate ConnectionLost;
        event ConnectionEstablished ConnectionEstablished;
    }
}
