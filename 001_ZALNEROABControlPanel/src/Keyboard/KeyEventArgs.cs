/*
 * Event data that carries a single Windows Forms key value.
 */
using System;
using System.Windows.Forms;

namespace ZALNERO.ABControlPanel.Keyboard
{
	class KeyEventArgs : EventArgs
	{
		public Keys Key { get; set; }
	}
}
