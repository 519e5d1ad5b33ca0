/*
 * Joins posting and polling: PostMessage pushes into the queue, while ProcessMessage keeps one
 * current message and forwards each parameter request to it until that message reports itself
 * processed.
 */
using System.Runtime.CompilerServices;
using AuditBaseCommunication;
using MessageQueueImpl;

namespace MessageBoardImpl;

internal class MessageBoard : IMessageProcessor, IMessageBoard
{
	private readonly rTfEdbaoOXrBoW9nXA.IMessageQueue queue;

	private IMessage currentMessage;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int ProcessMessage(int o)
	{
		// With nothing queued the result is 0, the same value an unknown parameter gives.
		if (currentMessage == null)
		{
			currentMessage = queue.Dequeue();
			if (currentMessage == null)
			{
				return 0;
			}
		}
		int result = currentMessage.ProcessParameter(o);
		if (currentMessage.Processed)
		{
			currentMessage = null;
		}
		return result;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void PostMessage(IMessage o)
	{
		queue.Enqueue(o);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MessageBoard()
	{
		queue = new MessageQueue();
	}
}
