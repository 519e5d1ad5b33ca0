/*
 * Orders posted messages behind a lock on the queue object itself and handles cursor messages
 * apart: it keeps only the latest cursor message not yet taken, and hands that out ahead of every
 * other queued message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using AuditBaseCommunication;

namespace MessageQueueImpl;

internal class MessageQueue : rTfEdbaoOXrBoW9nXA.IMessageQueue
{
	private readonly Queue<IMessage> messages;

	private IMessage pendingCursorMessage;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Enqueue(IMessage o)
	{
		Monitor.Enter(this);
		try
		{
			// A new cursor message replaces any one not yet dequeued, so rapid cursor moves
			// collapse to the last position instead of growing the queue.
			if (o.MessageType == MessageType.CursorMoved)
			{
				pendingCursorMessage = o;
				return;
			}
			messages.Enqueue(o);
		}
		finally
		{
			Monitor.Exit(this);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public IMessage Dequeue()
	{
		Monitor.Enter(this);
		try
		{
			if (pendingCursorMessage != null)
			{
				IMessage result = pendingCursorMessage;
				pendingCursorMessage = null;
				return result;
			}
			if (messages.Count <= 0)
			{
				return null;
			}
			return messages.Dequeue();
		}
		finally
		{
			Monitor.Exit(this);
		}
	}

	public int Count
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return CountMessages();
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private int CountMessages()
	{
		Monitor.Enter(this);
		try
		{
			// The pending cursor message counts as one extra; for example, three queued messages
			// plus a cursor message give 4.
			int num = messages.Count;
			if (pendingCursorMessage != null)
			{
				num++;
			}
			return num;
		}
		finally
		{
			Monitor.Exit(this);
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MessageQueue()
	{
		messages = new Queue<IMessage>();
	}
}
