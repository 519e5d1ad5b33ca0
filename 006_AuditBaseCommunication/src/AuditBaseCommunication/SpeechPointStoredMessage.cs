/*
 * Carries one stored speech test point (curve type, recognition level, masking level, score, ear
 * and masking flag) and lets the message board read it field by field through ProcessParameter.
 * The board keeps sending requests to this instance until parameter 39 is read, which sets
 * Processed and makes the board release it and dequeue the next message. Unlisted numbers, and 39
 * itself, return 0.
 */
using System.Runtime.CompilerServices;

namespace AuditBaseCommunication;

public class SpeechPointStoredMessage : IMessage
{
	/// <summary>
	/// Values start at 1, so a Type field left at its default of 0 matches no named member, and
	/// parameter 30 returns 0 for it.
	/// </summary>
	public enum CurveType
	{
		SRT = 1,
		UCL,
		MD1,
		MD2
	}

	public enum EarSide
	{
		Right = 0,
		Left = 1
	}

	private bool processed;

	private CurveType type;

	private int recognitionLevel;

	private int maskingLevel;

	private int score;

	private EarSide side;

	private bool maskingFlag;

	public MessageType MessageType
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return MessageType.SpeechPointStored;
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

	public int RecognitionLevel
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return recognitionLevel;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			recognitionLevel = value;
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

	public int Score
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return score;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			score = value;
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

	[MethodImpl(MethodImplOptions.NoInlining)]
	public SpeechPointStoredMessage()
	{
		Processed = false;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public int ProcessParameter(int wParam)
	{
		switch (wParam)
		{
		// Returns 3, the value that marks this message kind; the cursor message returns 1 and the
		// tone message 2 for the same request.
		case 0:
			return 3;
		case 30:
			return (int)Type;
		case 31:
			return RecognitionLevel;
		case 32:
			return MaskingLevel;
		case 33:
			return Score;
		case 34:
			return (int)Side;
		// The masking flag comes back as 0 or 30000, while the tone message reports its flag as 0
		// or 1.
		case 12:
			if (!MaskingFlag)
			{
				return 0;
			}
			return 30000;
		case 39:
			Processed = true;
			return 0;
		default:
			return 0;
		}
	}
}
