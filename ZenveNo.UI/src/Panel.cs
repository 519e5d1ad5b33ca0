/*
 * Panel that keeps its rounded corners in step with its size. Setting RoundCorners or resizing
 * passes the chosen corners and the fixed radius of 8 to the SetRoundCorners extension, and
 * setting RoundCorners also repaints.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenveNo.UI.Extensions;

namespace ZenveNo.UI
{
    /// <summary>
    /// Panel whose chosen corners are rounded off.
    /// </summary>
    public class Panel : System.Windows.Forms.Panel
    {
        private const int Radius = 8;

        private Corners roundCorners = Corners.None;

        public Panel()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        [DefaultValue(Corners.None)]
        public Corners RoundCorners
        {
            get { return roundCorners; }
            // Applied here as well, so a change takes effect without waiting for a resize.
            set { roundCorners = value; this.SetRoundCorners(roundCorners, Radius); Invalidate(); }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            // Runs before base.OnResize, so the corners already match the new size when the base
            // raises Resize.
            this.SetRoundCorners(roundCorners, Radius);
            base.OnResize(eventargs);
        }

    }
}
