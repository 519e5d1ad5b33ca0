/*
 * Static drawing helpers shared by the controls, which keep no state. One builds a rectangle path
 * with any chosen corners rounded, which Slider uses for its knob. The others draw text, arrow,
 * tick and cross figures on the caller's Graphics, using brushes and pens they create and dispose.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Paths and figures the controls paint with.
    /// </summary>
    public static class Shapes
    {
        /// <summary>
        /// Builds the figure clockwise from the top left, and GraphicsPath joins consecutive
        /// segments with straight edges. The caller owns the returned path.
        /// </summary>
        public static GraphicsPath GetRectanglePath(Rectangle rectangle, Corners corners, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            int d = radius * 2;
            // One pixel narrower and shorter, so a pen drawn along the path lands inside the
            // rectangle, whose Right and Bottom lie one past its last pixel.
            Rectangle r = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
            // A radius of zero or less, or one too large for the shrunk rectangle, gives a plain
            // rectangle: radius 8 on a width of 15 leaves 14, which is less than 16.
            if (d <= 0 || d > r.Width || d > r.Height)
            {
                path.AddRectangle(r);
                return path;
            }

            // A square corner is a zero-length line, so the figure still passes through the exact
            // corner point.
            if ((corners & Corners.TopLeft) != 0)
                path.AddArc(r.Left, r.Top, d, d, 180, 90);
            else
                path.AddLine(r.Left, r.Top, r.Left, r.Top);
            if ((corners & Corners.TopRight) != 0)
                path.AddArc(r.Right - d, r.Top, d, d, 270, 90);
            else
                path.AddLine(r.Right, r.Top, r.Right, r.Top);
            if ((corners & Corners.BottomRight) != 0)
                path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
            else
                path.AddLine(r.Right, r.Bottom, r.Right, r.Bottom);
            if ((corners & Corners.BottomLeft) != 0)
                path.AddArc(r.Left, r.Bottom - d, d, d, 90, 90);
            else
                path.AddLine(r.Left, r.Bottom, r.Left, r.Bottom);
            path.CloseFigure();
            return path;
        }

        /// <summary>
        /// Draws text inside the rectangle; disabled text is drawn faded. With centerVertically the
        /// text sits in the middle of the rectangle, otherwise at its top.
        /// </summary>
        public static void DrawText(Graphics g, Rectangle rectangle, string text, Font font, HorizontalAlignment alignment, Color color, bool enabled, bool centerVertically)
        {
            // Disabled text keeps its colour at half its alpha, so 255 becomes 127.
            using (StringFormat format = new StringFormat())
            using (SolidBrush brush = new SolidBrush(enabled ? color : Color.FromArgb(color.A / 2, color)))
            {
                // Left maps to Near and Right to Far; any other alignment centres the text.
                format.Alignment = alignment == HorizontalAlignment.Left ? StringAlignment.Near : alignment == HorizontalAlignment.Right ? StringAlignment.Far : StringAlignment.Center;
                format.LineAlignment = centerVertically ? StringAlignment.Center : StringAlignment.Near;
                format.Trimming = StringTrimming.EllipsisCharacter;
                g.DrawString(text ?? "", font, brush, rectangle, format);
            }
        }

        public static void DrawArrow(Graphics g, Rectangle rectangle, ArrowDirection direction, Color color)
        {
            Point[] points;
            int cx = rectangle.Left + rectangle.Width / 2;
            int cy = rectangle.Top + rectangle.Height / 2;
            // Each arrow is a triangle with its base on one edge and its tip at the middle of the
            // opposite edge; for 10,10 sized 8 by 8, Up runs 10,18 to 14,10 to 18,18.
            switch (direction)
            {
                case ArrowDirection.Up:
                    points = new[] { new Point(rectangle.Left, rectangle.Bottom), new Point(cx, rectangle.Top), new Point(rectangle.Right, rectangle.Bottom) };
                    break;
                case ArrowDirection.Down:
                    points = new[] { new Point(rectangle.Left, rectangle.Top), new Point(cx, rectangle.Bottom), new Point(rectangle.Right, rectangle.Top) };
                    break;
                case ArrowDirection.Left:
                    points = new[] { new Point(rectangle.Right, rectangle.Top), new Point(rectangle.Left, cy), new Point(rectangle.Right, rectangle.Bottom) };
                    break;
                // Any direction other than Up, Down and Left draws a right-pointing arrow.
                default:
                    points = new[] { new Point(rectangle.Left, rectangle.Top), new Point(rectangle.Right, cy), new Point(rectangle.Left, rectangle.Bottom) };
                    break;
            }
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.FillPolygon(brush, points);
            }
        }

        public static void DrawCheck(Graphics g, Rectangle rectangle, Color color)
        {
            using (Pen pen = new Pen(color, 2))
            {
                // A tick from the middle of the left edge down to a third of the way across the
                // bottom, then up to the top right corner.
                g.DrawLines(pen, new[]
                    {
                        new Point(rectangle.Left, rectangle.Top + rectangle.Height / 2),
                        new Point(rectangle.Left + rectangle.Width / 3, rectangle.Bottom),
                        new Point(rectangle.Right, rectangle.Top)
                    });
            }
        }

        public static void DrawX(Graphics g, Rectangle rectangle, Color color)
        {
            using (Pen pen = new Pen(color, 2))
            {
                g.DrawLine(pen, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                g.DrawLine(pen, rectangle.Left, rectangle.Bottom, rectangle.Right, rectangle.Top);
            }
        }

        public static bool PointInPolygon(Point point, GraphicsPath polygon)
        {
            // Hit-tests against the filled interior of the path, not its outline.
            return polygon.IsVisible(point);
        }
    }
}
