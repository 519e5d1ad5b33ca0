/*
 * Each Create call builds a new communicator with its own board and queue, so separate
 * communicators never share messages.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using AuditBaseCommunicatorImpl;

namespace AuditBaseCommunication;

public class AuditBaseCommunicatorFactory : IAuditBaseCommunicatorFactory
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	public IAuditBaseCommunicator Create()
	{
		return new AuditBaseCommunicator();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public AuditBaseCommunicatorFactory()
	{
	}
}
