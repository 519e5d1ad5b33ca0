using System;
using System.ComponentModel;
using System.Drawing;

namespace ZenveNo.UI
{
    /// <summary>
    /// Slider whose track is a VU meter: the lit part shows ValueOutput, a level in dB from
    /// OutputMinimum (nothing lit) to 0 (all lit), while the knob sets Value.
    /// </summary>
    public class VUSlider : Slider
    {
        private const int OutputMinimum = -60;

        private int valueOutput = OutputMinimum;

        public VUSlider()
        {
            Minimum = -30;
            Maximum = 30;
        }

        [DefaultValue(OutputMinimum)]
        public int ValueOutput
        {
            get { return valueOutput; }
            set
            {
                valueOutput = Math.Max(OutputMinimum, Math.Min(0, value));
                Invalidate();
            }
        }

        protected override void PaintTrack(Graphics g)
        {
            Rectangle track = TrackBounds;
            track.Inflate(0, 2);
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(80, ForeColor)))
                g.FillRectangle(brush, track);
            int lit = (valueOutput - OutputMinimum) * track.Width / -OutputMinimum;
            using (SolidBrush brush = new SolidBrush(valueOutput > -6 ? Color.Orange : Color.LimeGreen))
                g.FillRectangle(brush, track.Left, track.Top, lit, track.Height);
        }
    }
}
