using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// User control whose background runs from BackColor1 to BackColor2 at Angle degrees, by default
    /// top to bottom from dark to light teal; with either colour empty it paints BackColor.
    /// </summary>
    public class GradientUserControl : UserControl
    {
        private float angle = 90;
        private Color backColor1 = Color.FromArgb(58, 112, 125);
        private Color backColor2 = Color.FromArgb(98, 170, 177);

        public GradientUserControl()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public float Angle
        {
            get { return angle; }
            set { angle = value; Invalidate(); }
        }

        public Color BackColor1
        {
            get { return backColor1; }
            set { backColor1 = value; Invalidate(); }
        }

        public Color BackColor2
        {
            get { return backColor2; }
            set { backColor2 = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (backColor1.IsEmpty || backColor2.IsEmpty || Width == 0 || Height == 0)
            {
                base.OnPaintBackground(e);
                return;
            }
            using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, backColor1, backColor2, angle))
                e.Graphics.FillRectangle(brush, ClientRectangle);
        }
    }
}
