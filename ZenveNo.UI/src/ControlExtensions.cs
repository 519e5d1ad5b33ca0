using System.Drawing;
using System.Windows.Forms;

namespace ZenveNo.UI.Extensions
{
    /// <summary>
    /// Helpers the controls share.
    /// </summary>
    public static class ControlExtensions
    {
        /// <summary>
        /// Clips the control to a rectangle with the given corners rounded; Corners.None removes the clip.
        /// </summary>
        public static void SetRoundCorners(this Control control, Corners corners, int radius)
        {
            control.Region = corners == Corners.None ? null : new Region(Shapes.GetRectanglePath(new Rectangle(0, 0, control.Width + 1, control.Height + 1), corners, radius));
        }
    }
}
