/*
 * Holds one cursor position (frequency, intensity and ear) and hands it out one integer at a time
 * as the message board polls ProcessParameter with a parameter number. Reading parameter 19 marks
 * the message processed, after which the board drops it and dequeues the next message.
 */
using System.Runtime.CompilerServices;

namespace AuditBaseCommunication;

public class CursorMovedMessage : IMessage
{
	public enum EarSide
	{
		Right = 0,
		Left = 1
	}

	private bool processed;

	private int frequency;

	private int intensity;

	private EarSide side;

	public MessageType MessageType
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return MessageType.CursorMoved;
		}
	}

	public bool Processed
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return processed;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private set
		{
			processed = value;
		}
	}

	public int Frequency
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return frequency;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			frequency = value;
		}
	}

	public int Intensity
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return intensity;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			intensity = value;
		}
	}

	public EarSide Side
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return side;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			side = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public CursorMovedMessage()
	{
		Processed = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int ProcessParameter(int wParam)
	{
		switch (wParam)
		{
		// Returns 1, which sets this message kind apart from the tone message (2) and the speech
		// message (3).
		case 0:
			return 1;
		case 10:
		case 15:
			return Frequency;
		case 11:
		case 16:
			return Intensity;
		case 13:
			return (int)Side;
		// Until 19 is read, the board passes every request to this same message, so a caller can
		// read the fields in any order and repeat them.
		case 19:
			Processed = true;
			return 0;
		// Unknown numbers return 0, the same as 19, so a 0 result alone does not show whether the
		// number was recognised.
		default:
			return 0;
		}
	}
}
