/*
 * Pairs a message board for posting with a message processor.
 */
namespace AuditBaseCommunication;

public interface IAuditBaseCommunicator
{
	IMessageBoard MessageBoard { get; }

	IMessageProcessor MessageProcessor { get; }
}
