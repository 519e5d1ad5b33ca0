/*
 * Lets a caller post one message object onto the board.
 */
namespace AuditBaseCommunication;

public interface IMessageBoard
{
	void PostMessage(IMessage o);
}
