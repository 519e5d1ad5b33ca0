using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// User control whose background runs from BackColor1 to BackColor2 at Angle degrees; without
    /// both colours it paints BackColor.
    /// </summary>
    public class GradientUserControl : UserControl
    {
        private float angle;
        private Color backColor1 = Color.Empty;
        private Color backColor2 = Color.Empty;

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
