using System.Windows.Forms;

namespace ZALNERO.ABControlPanel.Keyboard
{
	class KeyMessageFilter : IKeyMessageFilter, IMessageFilter
	{
		private const int WmKeyDown = 0x0100;
		private const int WmKeyUp = 0x0101;
		private const int WmSysKeydown = 0x0104;
		private const int WmSysKeyUp = 0x0105;
		/// <summary>
		/// Bit 30 of lParam is set when the key was already down, which marks an auto-repeat.
		/// </summary>
		private const int RepeatKey = 0x40000000;

		#region IMessageFilter Members

		public KeyDownDelegate KeyDownDelegate { private get; set; }
		public KeyUpDelegate KeyUpDelegate { private get; set; }

		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg == WmKeyDown || m.Msg == WmSysKeydown)
			{
				// Auto-repeats are swallowed without being reported, so holding a key fires only
				// once.
				if (((int)m.LParam & RepeatKey) == 0 && KeyDownDelegate != null)
					KeyDownDelegate(ref m);

				// Returning true keeps every key message from reaching the focused control.
				return true;
			}

			if (m.Msg == WmKeyUp || m.Msg == WmSysKeyUp)
			{
				if (KeyUpDelegate != null)
					KeyUpDelegate(ref m);

				return true;
			}

			return false;
		}

		#endregion
	}
}
