using System.Collections.Generic;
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
		/// The keys that are down; a key-down for one of them is an auto-repeat (what bit 30 of lParam
		/// tells on Windows; mono's X11 driver sets that bit on the first press too).
		/// </summary>
		private readonly HashSet<int> keysDown = new HashSet<int>();

		#region IMessageFilter Members

		public KeyDownDelegate KeyDownDelegate { private get; set; }
		public KeyUpDelegate KeyUpDelegate { private get; set; }

		public bool PreFilterMessage(ref Message m)
		{
			if (m.Msg == WmKeyDown || m.Msg == WmSysKeydown)
			{
				// Auto-repeats are swallowed without being reported, so holding a key fires only
				// once.
				if (keysDown.Add((int)m.WParam) && KeyDownDelegate != null)
					KeyDownDelegate(ref m);

				// Returning true keeps every key message from reaching the focused control.
				return true;
			}

			if (m.Msg == WmKeyUp || m.Msg == WmSysKeyUp)
			{
				keysDown.Remove((int)m.WParam);
				if (KeyUpDelegate != null)
					KeyUpDelegate(ref m);

				return true;
			}

			return false;
		}

		#endregion
	}
}
