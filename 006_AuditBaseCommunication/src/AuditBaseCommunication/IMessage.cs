namespace AuditBaseCommunication;

/// <summary>
/// A message posted for the host; the host reads it parameter by parameter until it is processed.
/// </summary>
public interface IMessage
{
	MessageType MessageType { get; }

	bool Processed { get; }

	int ProcessParameter(int wParam);
}
