using ZenveNo.StandardCommunication;
using System.Runtime.CompilerServices;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl
{
	/// <summary>
	/// Klasse zur Verwendung einer Kommunikation eines übergeordneten Controls, welches die ICommunicationControl-Schnittstelle
	/// implementiert.
	/// </summary>
	public class CommunicationUser
	{
		/// <summary>
		/// Konstruktor.
		/// </summary>
		/// <param name="communicationControl">Instanz, die die ICommunicationControl-Schnittstelle implementiert.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CommunicationUser(ICommunicationControl communicationControl)
		{
			// The current channel is taken at construction so Comm is set before any change event
			// arrives.
			Comm = communicationControl.Communication;
			// The handler stays attached for the lifetime of the control; this instance is kept
			// alive by it and never unsubscribes.
			communicationControl.CommunicationChangedDelegate += communicationControl_CommunicationChangedDelegate;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void communicationControl_CommunicationChangedDelegate(IStandardCommunication o)
		{
			// Every change replaces Comm, including with null if the control passes null.
			Comm = o;
		}

		private IStandardCommunication _comm;

		/// <summary>
		/// Verwendete Kommunikation.
		/// </summary>
		protected IStandardCommunication Comm
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _comm; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _comm = value; }
		}
	}

}
