/*
 * Carries one stored tone test point (frequency, intensity, masking flag and level, ear, curve
 * type and heard status) and serves it to the message board one integer per ProcessParameter call.
 * The board keeps this instance across calls until parameter 29 is read; that sets Processed, so
 * the board drops it and the next poll dequeues another message. Each enum's numeric value is what
 * the caller receives, so changing an enum value changes what is reported.
 */
using System.Runtime.CompilerServices;

namespace AuditBaseCommunication;

public class TonePointStoredMessage : IMessage
{
	/// <summary>
	/// The values are not contiguous: MCL is 33 and UCL is 49, and these exact numbers come back
	/// from parameter 24.
	/// </summary>
	public enum CurveType
	{
		AIR = 1,
		BONE = 2,
		MCL = 33,
		UCL = 49
	}

	public enum EarSide
	{
		Right = 0,
		Left = 1
	}

	public enum ThresholdStatus
	{
		Heard = 0,
		NotHeard = 1
	}

	private bool processed;

	private int frequency;

	private int intensity;

	private bool maskingFlag;

	private EarSide side;

	private CurveType type;

	private int maskingLevel;

	private ThresholdStatus status;

	public MessageType MessageType
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return MessageType.TonePointStored;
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

	public bool MaskingFlag
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return maskingFlag;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			maskingFlag = value;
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

	public CurveType Type
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return type;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			type = value;
		}
	}

	public int MaskingLevel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return maskingLevel;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			maskingLevel = value;
		}
	}

	public ThresholdStatus Status
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return status;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			status = value;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TonePointStoredMessage()
	{
		Processed = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int ProcessParameter(int wParam)
	{
		switch (wParam)
		{
		// Returns 2, identifying this message kind; the cursor message returns 1 and the speech
		// message 3.
		case 0:
			return 2;
		// Two numbers map to the same field here and at 21 and 26, so either request yields the
		// stored frequency or intensity.
		case 20:
		case 25:
			return Frequency;
		case 21:
		case 26:
			return Intensity;
		case 22:
			if (!MaskingFlag)
			{
				return 0;
			}
			return 1;
		case 23:
			return (int)Side;
		case 24:
			return (int)Type;
		case 27:
			return MaskingLevel;
		case 28:
			return (int)Status;
		case 29:
			Processed = true;
			return 0;
		default:
			return 0;
		}
	}
}
