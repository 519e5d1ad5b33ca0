/*
 * Round button whose control area is clipped to an ellipse on every resize. The mouse handlers
 * keep a hover flag, and painting draws a shaded disc, then a ring whose colour and width follow
 * Checked, then the image centred or, with no image, the text. Checked and the hover flag both
 * repaint when they change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Round button showing its image in the middle; a checked button gets a highlighted ring.
    /// </summary>
    public class RoundButton : Button
    {
        private bool isChecked;
        private bool mouseOver;

        public RoundButton()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            // Allowed only because SupportsTransparentBackColor is set on the line before.
            BackColor = Color.Transparent;
        }

        [DefaultValue(false)]
        public bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; Invalidate(); }
        }

        protected override void OnResize(EventArgs e)
        {
            GraphicsPath path = new GraphicsPath();
            path.AddEllipse(0, 0, Width, Height);
            // The elliptical region limits both painting and mouse hits to the circle.
            Region = new Region(path);
            base.OnResize(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            mouseOver = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            mouseOver = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            // MakeTransparent changes the Image bitmap itself, and does so on every paint.
            if (!ImageTransparentColor.IsEmpty && Image is Bitmap bitmap)
                bitmap.MakeTransparent(ImageTransparentColor);

            Graphics g = pevent.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // Inset one pixel at the top and left and two at the right and bottom, so the
            // anti-aliased edge and the two-pixel ring stay inside the clipping ellipse; a 40 by
            // 40 button gets 1,1,37,37.
            Rectangle bounds = new Rectangle(1, 1, Width - 3, Height - 3);
            using (LinearGradientBrush brush = new LinearGradientBrush(bounds, Color.FromArgb(mouseOver ? 120 : 80, Color.White), Color.FromArgb(60, Color.Black), LinearGradientMode.Vertical))
                g.FillEllipse(brush, bounds);
            using (Pen pen = new Pen(isChecked ? Color.Orange : Colors.Shadow, isChecked ? 2 : 1))
                g.DrawEllipse(pen, bounds);

            if (Image != null)
            {
                // Centred with integer halves: a 16-pixel image on a 40-pixel button starts at 12.
                Rectangle imageBounds = new Rectangle((Width - Image.Width) / 2, (Height - Image.Height) / 2, Image.Width, Image.Height);
                if (Enabled)
                    g.DrawImage(Image, imageBounds);
                else
                    ControlPaint.DrawImageDisabled(g, Image, imageBounds.X, imageBounds.Y, Color.Transparent);
            }
            else
            {
                Shapes.DrawText(g, bounds, Text, Font, HorizontalAlignment.Center, ForeColor, Enabled, true);
            }
        }
    }
}
