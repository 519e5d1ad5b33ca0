/*
 * Takes, through a write-only property, the message processor to use.
 */
namespace AuditBaseCommunication;

public interface IMessageReceiver
{
	IMessageProcessor MessageProcessor { set; }
}
