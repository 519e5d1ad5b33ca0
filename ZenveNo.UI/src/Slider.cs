/*
 * Horizontal slider whose Value stays between Minimum and Maximum. Every range change and every
 * input goes through the Value setter, which clamps, repaints and raises ValueChanged only when
 * the clamped result differs. Mouse positions become values through the track geometry, and
 * painting places the knob with the reverse mapping. PaintTrack is the hook that subclasses such
 * as VUSlider override to draw a different track.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Horizontal slider set by dragging the knob, clicking the track or the arrow keys. Values
    /// outside Minimum..Maximum are held at the nearer end.
    /// </summary>
    public class Slider : Control
    {
        protected const int KnobWidth = 10;

        private int minimum;
        private int maximum = 100;
        private int value;
        /// <summary>
        /// Set by a left-button press and cleared by any button release; while it is set, mouse
        /// moves keep moving the knob.
        /// </summary>
        private bool dragging;

        public Slider()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
        }

        public event EventHandler ValueChanged;

        [DefaultValue(0)]
        public int Minimum
        {
            get { return minimum; }
            set
            {
                // Maximum is raised first so it is never below Minimum. Re-assigning Value then
                // clamps the current value into the new range: Minimum = 70 with value 50 moves
                // the value to 70 and raises ValueChanged.
                minimum = value;
                if (maximum < minimum) maximum = minimum;
                Value = this.value;
                Invalidate();
            }
        }

        [DefaultValue(100)]
        public int Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                if (minimum > maximum) minimum = maximum;
                Value = this.value;
                Invalidate();
            }
        }

        [DefaultValue(0)]
        public int Value
        {
            get { return value; }
            set
            {
                int newValue = Math.Max(minimum, Math.Min(maximum, value));
                // Assigning the same value, or an out-of-range value that clamps to it, does
                // nothing, so no event fires.
                if (newValue == this.value) return;
                this.value = newValue;
                Invalidate();
                OnValueChanged(EventArgs.Empty);
            }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        /// <summary>
        /// The track the knob runs along.
        /// </summary>
        protected Rectangle TrackBounds
        {
            // Runs from half a knob in from each side and is 4 pixels tall around the middle; the
            // width is at least 1, so XToValue never divides by zero.
            get { return new Rectangle(KnobWidth / 2, Height / 2 - 2, Math.Max(1, Width - KnobWidth), 4); }
        }

        protected int ValueToX(int v)
        {
            if (maximum == minimum) return TrackBounds.Left;
            // Cast to long so that a wide range times the track width cannot overflow; with Width
            // 110 and range 0..100, value 25 maps to 5 + 25*100/100 = 30.
            return TrackBounds.Left + (int)((long)(v - minimum) * TrackBounds.Width / (maximum - minimum));
        }

        private int XToValue(int x)
        {
            // Inverse of ValueToX, rounded to the nearest value, so x = 30 gives 25 back; an x
            // outside the track gives an out-of-range value that the Value setter clamps.
            return minimum + (int)Math.Round((double)(x - TrackBounds.Left) * (maximum - minimum) / TrackBounds.Width);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            // Taking focus lets the arrow keys work and turns the knob border orange.
            Focus();
            dragging = true;
            Value = XToValue(e.X);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragging)
                Value = XToValue(e.X);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            dragging = false;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Claiming Left and Right keeps them from moving focus to another control, so they
            // reach OnKeyDown.
            return keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Down)
                Value = value - 1;
            else if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Up)
                Value = value + 1;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            PaintTrack(g);
            Rectangle knob = new Rectangle(ValueToX(value) - KnobWidth / 2, 2, KnobWidth, Height - 5);
            using (GraphicsPath path = Shapes.GetRectanglePath(knob, Corners.All, 3))
            using (LinearGradientBrush brush = new LinearGradientBrush(knob, Color.White, Color.Silver, LinearGradientMode.Vertical))
            using (Pen pen = new Pen(Focused ? Color.Orange : Colors.Shadow))
            {
                g.FillPath(brush, path);
                g.DrawPath(pen, path);
            }
        }

        protected virtual void PaintTrack(Graphics g)
        {
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(120, ForeColor)))
                g.FillRectangle(brush, TrackBounds);
        }

        /// <summary>
        /// Repaints so the knob border, which is orange only while focused, follows the focus.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            Invalidate();
        }
    }
}
