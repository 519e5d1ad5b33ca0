/*
 * Callback signature that receives the IStandardCommunication of a connection.
 */
using ZenveNo.StandardCommunication;

namespace ZenveNo.GeneralHardware
{
    public delegate void ConnectionEstablished(IStandardCommunication communication);
}
