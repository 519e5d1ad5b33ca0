/*
 * A label whose OnPaint chooses a drawing style from PaintType. Pass hands everything to the
 * WinForms label. Each other style draws anti-aliased through the shared DrawBorder, DrawText and
 * GetStringFormat, then may add a sub text. The sub text uses a font at 70 percent of the label's
 * size and sits at the corner RequiredIndicatorAlign names. RoundCorners clips the control through
 * SetRoundCorners, and the clip is rebuilt on every resize so it follows the new size. Every
 * setter invalidates the control, so changes repaint immediately.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZenveNo.UI.Extensions;

namespace ZenveNo.UI
{
    /// <summary>
    /// Label that paints its text in one of several styles, with rounded corners, a border and a
    /// small sub text.
    /// </summary>
    public class Label : System.Windows.Forms.Label
    {
        public enum PaintTypes
        {
            /// <summary>Painted by the WinForms label.</summary>
            Pass,
            /// <summary>
            /// Handled by the default case: text only, with no border.
            /// </summary>
            Text,
            /// <summary>
            /// Draws the border, when one applies, and then the text.
            /// </summary>
            FillRectangle,
            /// <summary>
            /// Converts the text to a path, strokes it with a 2-pixel dark pen, then fills it with
            /// ForeColor.
            /// </summary>
            Outline,
            /// <summary>
            /// Text only, drawn at half of ForeColor's alpha.
            /// </summary>
            AlphaTextNoBackground,
            /// <summary>
            /// A white gradient fading downward, then the border and the text.
            /// </summary>
            Label1,
            /// <summary>
            /// Text rotated to read from bottom to top.
            /// </summary>
            Vertical,
            /// <summary>
            /// Fills from a lighter BackColor at the centre to BackColor at the edges of the
            /// rounded shape.
            /// </summary>
            Radial,
            /// <summary>
            /// Like FillRectangle, but the border is drawn even when BorderStyle is None.
            /// </summary>
            Range,
            /// <summary>
            /// The image at the left padding, centred vertically, with the text to its right.
            /// </summary>
            ImageText
        }

        /// <summary>
        /// The clip region and the painted paths share this radius, so borders follow the clipped
        /// edge.
        /// </summary>
        private const int Radius = 5;

        private PaintTypes paintType = PaintTypes.Text;
        private Corners roundCorners = Corners.None;
        private Color borderColor = Color.FromArgb(60, 0, 0, 0);
        private float borderWidth = 1F;
        private ContentAlignment requiredIndicatorAlign = ContentAlignment.TopRight;
        /// <summary>
        /// This is on by default, but since subText starts empty nothing shows until SubText is
        /// set.
        /// </summary>
        private bool subIndicatorItem01 = true;
        private string subText = "";
        private Color subTextColor = Color.DarkGray;

        public Label()
        {
            // SupportsTransparentBackColor must be set before BackColor is made Transparent,
            // otherwise WinForms rejects that colour.
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Transparent;
            ForeColor = Color.White;
        }

        [DefaultValue(PaintTypes.Text)]
        public PaintTypes PaintType
        {
            get { return paintType; }
            set { paintType = value; Invalidate(); }
        }

        [DefaultValue(Corners.None)]
        public Corners RoundCorners
        {
            get { return roundCorners; }
            // The clip is applied at once, not only at the next resize.
            set { roundCorners = value; this.SetRoundCorners(roundCorners, Radius); Invalidate(); }
        }

        public Color BorderColor
        {
            get { return borderColor; }
            set { borderColor = value; Invalidate(); }
        }

        public float BorderWidth
        {
            get { return borderWidth; }
            set { borderWidth = value; Invalidate(); }
        }

        /// <summary>
        /// Corner where the sub text is drawn.
        /// </summary>
        public ContentAlignment RequiredIndicatorAlign
        {
            get { return requiredIndicatorAlign; }
            set { requiredIndicatorAlign = value; Invalidate(); }
        }

        /// <summary>
        /// Whether the sub text is shown.
        /// </summary>
        public bool SubIndicatorItem01
        {
            get { return subIndicatorItem01; }
            set { subIndicatorItem01 = value; Invalidate(); }
        }

        public string SubText
        {
            get { return subText; }
            // null is stored as "", so OnPaint can read subText.Length without a null check.
            set { subText = value ?? ""; Invalidate(); }
        }

        public Color SubTextColor
        {
            get { return subTextColor; }
            set { subTextColor = value; Invalidate(); }
        }

        protected override void OnResize(System.EventArgs e)
        {
            // The Region is built from the current Width and Height, so it has to be rebuilt
            // whenever the size changes.
            this.SetRoundCorners(roundCorners, Radius);
            base.OnResize(e);
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            // Pass returns early, so no sub text is drawn in this mode.
            if (paintType == PaintTypes.Pass)
            {
                base.OnPaint(e);
                return;
            }

            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle bounds = ClientRectangle;

            switch (paintType)
            {
                case PaintTypes.Label1:
                    // The gradient runs from white at alpha 70 at the top to fully transparent at
                    // the bottom.
                    using (LinearGradientBrush brush = new LinearGradientBrush(bounds, Color.FromArgb(70, Color.White), Color.FromArgb(0, Color.White), LinearGradientMode.Vertical))
                        g.FillRectangle(brush, bounds);
                    DrawBorder(g, bounds);
                    DrawText(g, bounds, ForeColor);
                    break;
                case PaintTypes.Radial:
                    using (GraphicsPath path = Shapes.GetRectanglePath(bounds, roundCorners, Radius))
                    using (PathGradientBrush brush = new PathGradientBrush(path))
                    {
                        // A single SurroundColors entry applies BackColor to every point on the
                        // path's edge.
                        brush.CenterColor = ControlPaint.Light(BackColor);
                        brush.SurroundColors = new[] { BackColor };
                        g.FillPath(brush, path);
                    }
                    DrawBorder(g, bounds);
                    DrawText(g, bounds, ForeColor);
                    break;
                case PaintTypes.FillRectangle:
                case PaintTypes.Range:
                    DrawBorder(g, bounds);
                    DrawText(g, bounds, ForeColor);
                    break;
                case PaintTypes.Outline:
                    using (GraphicsPath path = new GraphicsPath())
                    using (StringFormat format = GetStringFormat())
                    using (SolidBrush brush = new SolidBrush(ForeColor))
                    using (Pen pen = new Pen(Color.FromArgb(160, Color.Black), 2))
                    {
                        // AddString wants the size in pixels: DpiY × points / 72, so 9 pt at 96
                        // dpi gives 12.
                        path.AddString(Text, Font.FontFamily, (int)Font.Style, g.DpiY * Font.SizeInPoints / 72, bounds, format);
                        // The outline is drawn first so the fill covers the inner half of the
                        // 2-pixel pen and leaves its outer edge visible.
                        g.DrawPath(pen, path);
                        g.FillPath(brush, path);
                    }
                    break;
                case PaintTypes.AlphaTextNoBackground:
                    // The alpha is halved, so 255 becomes 127. DrawText halves it again when the
                    // label is disabled.
                    DrawText(g, bounds, Color.FromArgb(ForeColor.A / 2, ForeColor));
                    break;
                case PaintTypes.Vertical:
                    // Moving down by Height and then rotating −90 degrees makes the text run
                    // bottom to top. The Height × Width rectangle swaps the dimensions to match.
                    // The reset keeps the sub text unrotated.
                    g.TranslateTransform(0, Height);
                    g.RotateTransform(-90);
                    DrawText(g, new Rectangle(0, 0, Height, Width), ForeColor);
                    g.ResetTransform();
                    break;
                case PaintTypes.ImageText:
                    Rectangle textBounds = bounds;
                    if (Image != null)
                    {
                        // The image is centred vertically: a 30-pixel label with a 16-pixel image
                        // puts it at y = 7. The text then starts 2 pixels to the right of the
                        // image.
                        g.DrawImage(Image, Padding.Left, (Height - Image.Height) / 2, Image.Width, Image.Height);
                        textBounds = new Rectangle(Padding.Left + Image.Width + 2, 0, Width - Padding.Left - Image.Width - 2, Height);
                    }
                    DrawText(g, textBounds, ForeColor);
                    break;
                default:
                    DrawText(g, bounds, ForeColor);
                    break;
            }

            // The sub text is drawn over the same bounds as the main text, after any of the
            // styles.
            if (subIndicatorItem01 && subText.Length > 0)
            {
                // 0.7 of the label's size, so 10 pt becomes 7 pt.
                using (Font subFont = new Font(Font.FontFamily, Font.Size * 0.7f, Font.Style))
                using (StringFormat format = GetStringFormat(requiredIndicatorAlign))
                using (SolidBrush brush = new SolidBrush(subTextColor))
                    g.DrawString(subText, subFont, brush, bounds, format);
            }
        }

        private void DrawBorder(Graphics g, Rectangle bounds)
        {
            // With BorderStyle None nothing is drawn, except for Range, which always gets a
            // border.
            if (BorderStyle == BorderStyle.None && paintType != PaintTypes.Range)
                return;
            using (GraphicsPath path = Shapes.GetRectanglePath(bounds, roundCorners, Radius))
            using (Pen pen = new Pen(borderColor, borderWidth))
                g.DrawPath(pen, path);
        }

        private void DrawText(Graphics g, Rectangle bounds, Color color)
        {
            using (StringFormat format = GetStringFormat())
            using (SolidBrush brush = new SolidBrush(Enabled ? color : Color.FromArgb(color.A / 2, color)))
                g.DrawString(Text, Font, brush, bounds, format);
        }

        private StringFormat GetStringFormat()
        {
            return GetStringFormat(TextAlign);
        }

        /// <summary>
        /// The column of the alignment sets the horizontal position and its row sets the vertical
        /// one. For example, MiddleRight gives Far and Center, and MiddleCenter falls to Center in
        /// both default branches.
        /// </summary>
        private static StringFormat GetStringFormat(ContentAlignment alignment)
        {
            StringFormat format = new StringFormat();
            switch (alignment)
            {
                case ContentAlignment.TopLeft: case ContentAlignment.MiddleLeft: case ContentAlignment.BottomLeft:
                    format.Alignment = StringAlignment.Near;
                    break;
                case ContentAlignment.TopRight: case ContentAlignment.MiddleRight: case ContentAlignment.BottomRight:
                    format.Alignment = StringAlignment.Far;
                    break;
                default:
                    format.Alignment = StringAlignment.Center;
                    break;
            }
            switch (alignment)
            {
                case ContentAlignment.TopLeft: case ContentAlignment.TopCenter: case ContentAlignment.TopRight:
                    format.LineAlignment = StringAlignment.Near;
                    break;
                case ContentAlignment.BottomLeft: case ContentAlignment.BottomCenter: case ContentAlignment.BottomRight:
                    format.LineAlignment = StringAlignment.Far;
                    break;
                default:
                    format.LineAlignment = StringAlignment.Center;
                    break;
            }
            return format;
        }
    }
}
