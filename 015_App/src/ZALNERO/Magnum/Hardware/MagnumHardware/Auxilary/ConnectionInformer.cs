/*
 * Relays connection changes as events. Connect raises ConnectionEstablished with the given
 * communication object, and Disconnect raises ConnectionLost, each only when handlers are
 * attached. Connected always throws NotSupportedException.
 */
using ZenveNo.GeneralHardware;
using ZenveNo.StandardCommunication;

namespace ZALNERO.Magnum.Hardware.MagnumHardware.Auxilary
{
  public class ConnectionInformer : IConnectionInformer
  {

    #region IConnectionInformer Members

    public void Connect(IStandardCommunication comm)
    {
      if (ConnectionEstablished != null)
        ConnectionEstablished(comm);
    }

    public void Disconnect()
    {
      if (ConnectionLost != null)
        ConnectionLost();
    }
    
    public event ConnectionLostDelegate ConnectionLost;

    public event ConnectionEstablished ConnectionEstablished;

  	public bool Connected()
  	{
      throw new System.NotSupportedException();
  	}

  	#endregion
  }
}
