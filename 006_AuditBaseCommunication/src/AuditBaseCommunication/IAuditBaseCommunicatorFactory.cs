/*
 * Creates a communicator that exposes a board and a processor.
 */
namespace AuditBaseCommunication;

public interface IAuditBaseCommunicatorFactory
{
	IAuditBaseCommunicator Create();
}
