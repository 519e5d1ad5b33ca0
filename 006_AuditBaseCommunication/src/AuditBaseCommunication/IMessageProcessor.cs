/*
 * Processes one message given as an integer and returns an integer.
 */
namespace AuditBaseCommunication;

public interface IMessageProcessor
{
	int ProcessMessage(int o);
}
