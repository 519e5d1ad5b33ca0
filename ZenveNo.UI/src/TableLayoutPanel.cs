using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Table layout panel that paints double buffered and lets the parent show through.
    /// </summary>
    public class TableLayoutPanel : System.Windows.Forms.TableLayoutPanel
    {
        public TableLayoutPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
        }
    }
}
