/*
 * Draws a vertical level bar. The value and the reference are clamped to Min..Max and scaled to
 * the bar height, which runs from the top down to a bottom raised by LowerArcHeightOffset. The bar
 * is filled green up to the lower of the two lines and red between them when the value is above
 * the reference. Every property setter invalidates, so each change repaints; Value skips this when
 * the new value equals the old one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZALNERO.AUD.AUDHUD
{
    /// <summary>
    /// Level meter beside the HUD: a bar filled from Min to Value, green up to ReferenceValue and
    /// red above it, drawn towards the outer side given by Position.
    /// </summary>
    public class VUmeter : Control
    {
        public enum ControlPosition
        {
            Left,
            Right
        }

        /// <summary>
        /// The defaults give a 23-unit range from -20 to 3, with the value starting at the bottom
        /// of the scale.
        /// </summary>
        private double min = -20;
        private double max = 3;
        private double referenceValue;
        private double value = -20;
        private ControlPosition position = ControlPosition.Left;
        private int lowerArcWidth = 750;
        private int lowerArcHeightOffset;

        public VUmeter()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            Size = new Size(20, 100);
        }

        [Category("Data"), DefaultValue(-20D)]
        public double Min
        {
            get { return min; }
            set { min = value; Invalidate(); }
        }

        [Category("Data"), DefaultValue(3D)]
        public double Max
        {
            get { return max; }
            set { max = value; Invalidate(); }
        }

        [Category("Data"), DefaultValue(0D)]
        public double ReferenceValue
        {
            get { return referenceValue; }
            set { referenceValue = value; Invalidate(); }
        }

        /// <summary>
        /// Values outside Min and Max are shown at the nearest end.
        /// </summary>
        [Category("Data"), DefaultValue(-20D)]
        public double Value
        {
            get { return value; }
            set
            {
                // An equal value returns early, so repeated identical updates cause no repaint.
                if (this.value == value) return;
                this.value = value;
                Invalidate();
            }
        }

        [Category("Layout"), DefaultValue(ControlPosition.Left)]
        public ControlPosition Position
        {
            get { return position; }
            set { position = value; Invalidate(); }
        }

        [Category("Layout"), DefaultValue(750)]
        public int LowerArcWidth
        {
            get { return lowerArcWidth; }
            set { lowerArcWidth = value; Invalidate(); }
        }

        /// <summary>
        /// Lifts the bottom of the bar so it follows the HUD's lower arc.
        /// </summary>
        [Category("Layout"), DefaultValue(0)]
        public int LowerArcHeightOffset
        {
            get { return lowerArcHeightOffset; }
            set { lowerArcHeightOffset = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            // Max <= Min would divide by zero or invert the scale, and a bar under 4 pixels has no
            // room inside its frame, so only the background is drawn in those cases.
            if (max <= min || Width < 4 || Height - lowerArcHeightOffset < 4) return;

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // The bar is half the control wide and sits on the side away from the display.
            int barWidth = Width / 2;
            // Left places the bar at x = 0; Right places it against the right edge.
            int left = position == ControlPosition.Left ? 0 : Width - barWidth;
            int bottom = Height - 1 - lowerArcHeightOffset;
            // The scale runs from y = bottom for Min up to y = 0 for Max. With the default 20×100
            // size, offset 0 and range -20..3, bottom is 99, so a value of -10 gives 99 -
            // (int)(99·10/23) = 99 - 43 = 56.
            int height = bottom;

            double shown = Math.Max(min, Math.Min(max, value));
            int levelTop = bottom - (int)(height * (shown - min) / (max - min));
            // A reference of 0 gives 99 - (int)(99·20/23) = 99 - 86 = 13, so a value of 3
            // (levelTop 0) shows red from 0 to 13 and green from 13 to 99.
            int referenceTop = bottom - (int)(height * (Math.Max(min, Math.Min(max, referenceValue)) - min) / (max - min));

            using (var frame = new Pen(Color.FromArgb(60, 0, 0, 0)))
            {
                g.DrawRectangle(frame, left, 0, barWidth - 1, bottom);
            }
            using (var green = new SolidBrush(ZenveNo.UI.Colors.GreenMedium))
            {
                // Green stops at whichever top is lower on screen, so it never rises past the
                // reference line; with a value of -10 it spans 56 to 99.
                int top = Math.Max(levelTop, referenceTop);
                g.FillRectangle(green, left + 1, top, barWidth - 2, bottom - top);
            }
            // Red appears only when the level lies above the reference line; both fills are inset
            // one pixel to stay inside the frame.
            if (levelTop < referenceTop)
            {
                using (var red = new SolidBrush(ZenveNo.UI.Colors.Red))
                {
                    g.FillRectangle(red, left + 1, levelTop, barWidth - 2, referenceTop - levelTop);
                }
            }
        }

        /// <summary>
        /// Empty so the background is painted only at the start of OnPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }
    }
}
