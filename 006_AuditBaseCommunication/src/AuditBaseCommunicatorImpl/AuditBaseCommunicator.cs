/*
 * Builds one message board and exposes it through two interfaces: producers post through
 * MessageBoard and the consumer polls through MessageProcessor, and both reach the same queue.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using AuditBaseCommunication;

namespace AuditBaseCommunicatorImpl;

internal class AuditBaseCommunicator : IAuditBaseCommunicator
{
	private readonly MessageBoardImpl.MessageBoard messageBoard;

	public IMessageBoard MessageBoard
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return messageBoard;
		}
	}

	public IMessageProcessor MessageProcessor
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return messageBoard;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public AuditBaseCommunicator()
	{
		messageBoard = new MessageBoardImpl.MessageBoard();
	}
}
