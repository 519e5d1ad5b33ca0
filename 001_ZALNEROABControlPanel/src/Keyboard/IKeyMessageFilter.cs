/*
 * Delegates for key-down and key-up Windows Forms messages passed by reference, and a contract
 * that takes them through set-only properties.
 */
using System.Windows.Forms;

namespace ZALNERO.ABControlPanel.Keyboard
{
    public delegate void KeyDownDelegate(ref Message m);

    public delegate void KeyUpDelegate(ref Message m);

    internal interface IKeyMessageFilter
    {
        KeyDownDelegate KeyDownDelegate { set; }
        KeyUpDelegate KeyUpDelegate { set; }
    }
}
