/*
 * Draws its own frame and caption, since UserPaint is set. OnPaint measures the caption within the
 * width left after the margins. It then draws a rounded frame whose top starts half a font height
 * down, so the line passes through the caption. Next it fills a patch of BackColor behind the
 * caption when that colour is not fully transparent. Finally it hands the text to Shapes.DrawText.
 * Each property setter invalidates the control, so changes redraw immediately.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Group box with a rounded frame; its caption can be broken at every word and aligned.
    /// </summary>
    public class GroupBox : System.Windows.Forms.GroupBox
    {
        private const int ImageRoom = 20;

        private Wrap captionFormat = Wrap.None;
        private HorizontalAlignment captionTextAlign = HorizontalAlignment.Left;
        private bool makeRoomForImage;

        public GroupBox()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            BackColor = Color.Transparent;
            ForeColor = Color.White;
        }

        [DefaultValue(Wrap.None)]
        public Wrap CaptionFormat
        {
            get { return captionFormat; }
            set { captionFormat = value; Invalidate(); }
        }

        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment CaptionTextAlign
        {
            get { return captionTextAlign; }
            set { captionTextAlign = value; Invalidate(); }
        }

        /// <summary>
        /// Leaves room for an image in front of the caption.
        /// </summary>
        [DefaultValue(false)]
        public bool MakeRoomForImage
        {
            get { return makeRoomForImage; }
            set { makeRoomForImage = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // EveryWord turns each space into a line break, so "Max Speed" becomes two lines and
            // captionSize grows in height.
            string caption = captionFormat == Wrap.EveryWord ? Text.Replace(' ', '\n') : Text;
            // There is a 6-pixel margin on each side. With MakeRoomForImage the caption starts at
            // 26, leaving a 20-pixel gap for an image.
            int left = makeRoomForImage ? 6 + ImageRoom : 6;
            SizeF captionSize = g.MeasureString(caption, Font, Width - left - 6);
            // The frame starts half a font height down; a 16-pixel font puts it at 8.
            int frameTop = (int)(Font.Height / 2);

            using (GraphicsPath path = Shapes.GetRectanglePath(new Rectangle(0, frameTop, Width, Height - frameTop), Corners.All, 5))
            using (Pen pen = new Pen(Colors.Shadow))
                g.DrawPath(pen, path);

            Rectangle captionBounds = new Rectangle(left, 0, Width - left - 6, (int)captionSize.Height + 1);
            using (SolidBrush back = new SolidBrush(BackColor))
            {
                // This is the left edge of the caption text. For example, with a width of 100 and
                // left at 6, captionBounds is 88 wide, so a 40-pixel caption centred starts at 6 +
                // 24 = 30.
                int x = captionTextAlign == HorizontalAlignment.Left ? left : captionTextAlign == HorizontalAlignment.Right ? captionBounds.Right - (int)captionSize.Width : left + (captionBounds.Width - (int)captionSize.Width) / 2;
                // The patch is 2 pixels wider on each side so it hides the frame line behind the
                // text. With the default Transparent BackColor, alpha is 0, so no patch is drawn
                // and the line shows through the caption.
                if (caption.Length > 0 && BackColor.A > 0)
                    g.FillRectangle(back, x - 2, 0, captionSize.Width + 4, captionSize.Height);
            }
            Shapes.DrawText(g, captionBounds, caption, Font, captionTextAlign, ForeColor, Enabled, false);
        }
    }
}
