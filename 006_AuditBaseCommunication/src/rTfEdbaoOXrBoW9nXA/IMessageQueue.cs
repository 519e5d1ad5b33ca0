/*
 * Gives the count of held messages, takes one in, hands one out.
 */
using AuditBaseCommunication;

namespace rTfEdbaoOXrBoW9nXA;

internal interface IMessageQueue
{
	int Count { get; }

	void Enqueue(IMessage o);

	IMessage Dequeue();
}
