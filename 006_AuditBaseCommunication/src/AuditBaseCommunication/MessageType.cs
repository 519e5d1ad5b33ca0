/*
 * Kinds of message, numbered from 1, so 0 matches none of them.
 */
namespace AuditBaseCommunication;

public enum MessageType
{
	CursorMoved = 1,
	TonePointStored = 2,
	SpeechPointStored = 3
}
