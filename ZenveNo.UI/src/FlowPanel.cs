using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Flow layout panel that paints double buffered and lets the parent show through.
    /// </summary>
    public class FlowPanel : FlowLayoutPanel
    {
        public FlowPanel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
        }
    }
}
