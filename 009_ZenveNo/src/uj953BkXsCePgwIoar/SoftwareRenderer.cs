/*
 * Draws charts with GDI+ instead of Direct3D. The chart hands Direct3D-style vertex buffers,
 * vectors, images and text back to this renderer, which turns them into PointF values and draws
 * them on the wrapped Graphics. The constructor saves the Graphics state and turns on
 * anti-aliasing, and Dispose restores that state and releases the brushes and pen. Bounds should
 * be set before OuterBounds, because OuterBounds sizes its widened clip against Bounds, and both
 * must be set before RenderChart or SetClipMode read them. One SolidBrush and one Pen are reused
 * and changed in place, and most GDI+ calls swallow exceptions, so a failing element is skipped
 * while the rest of the chart still draws.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

using Microsoft.DirectX;

using ZenveNo.MelleFen;
using Rendering2;
using Direct3DBuffers;
using Images;
using Rendering.Text;
using LineAdapters;

using l = ZenveNo.MelleFen.LineStyle;

namespace uj953BkXsCePgwIoar
{
    class SoftwareRenderer : DrawingStrategy, IDisposable
    {
        /// <summary>
        /// May be null, for example when the renderer is only used to measure text; HasGraphics
        /// reports this, and MeasureTextBounds then falls back to TextRenderer.
        /// </summary>
        protected Graphics graphics;

        private Chart currentChart;
        /// <summary>
        /// Every LinearGradientBrush made by CreateGradientBrush is added here and only disposed in
        /// Dispose, so the list grows by one for each gradient-filled triangle drawn.
        /// </summary>
        private List<Brush> gradientBrushes;
        /// <summary>
        /// The single brush behind GetSolidBrush; its colour is overwritten on each call, so a
        /// returned brush is only good until the next call.
        /// </summary>
        private SolidBrush solidBrush;
        private Pen pen;

        /// <summary>
        /// OuterBounds widened by one pixel on the right and bottom where it is narrower than
        /// Bounds; used by SetClipMode(true).
        /// </summary>
        private Rectangle baseClip;
        /// <summary>
        /// Backing field for Bounds, used by SetClipMode(false) and as the area RenderChart fills.
        /// </summary>
        private Rectangle clipRectangle;
        /// <summary>
        /// OuterBounds exactly as set, without the one-pixel widening.
        /// </summary>
        private Rectangle initialClipping;

        /// <summary>
        /// Saved in the constructor and restored in Dispose, which undoes the smoothing mode and
        /// any clip set through SetClipMode.
        /// </summary>
        private GraphicsState graphicsState;

        /// <summary>
        /// Lengths are in multiples of the pen width, alternating dash and gap: four on, four off.
        /// </summary>
        protected internal static readonly float[] DashPattern = new float[] { 4f, 4f };
        protected internal static readonly float[] DottedPattern = new float[] { 1f, 3f };
        /// <summary>
        /// Dash of four, then two dots of one, each followed by a gap of three.
        /// </summary>
        protected internal static readonly float[] DashDotDotPattern = new float[] { 4f, 4f, 1f, 3f, 1f, 3f };

        /// <summary>
        /// The brush and pen start transparent and are recoloured on first use, so none need
        /// creating per draw call.
        /// </summary>
        public SoftwareRenderer(Graphics graphics)
        {
            gradientBrushes = new List<Brush>();
            solidBrush = new SolidBrush(Color.Transparent);
            pen = new Pen(Color.Transparent);

            this.graphics = graphics;

            if (graphics != null)
            {
                graphicsState = graphics.Save();
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
            }
        }

        public bool HasGraphics
        {
            get
            {
                return (graphics != null);
            }
        }

        /// <summary>
        /// Called at the start of rendering a chart.
        /// </summary>
        public void RenderChart(Chart chart)
        {
            currentChart = chart;

            //Adjusted to take care of rightmost and bottom edges.
            Rectangle adjustedRect = clipRectangle;
            // Inflate grows each side by one, so a clip of (10,10,100,50) becomes (9,9,102,52) and
            // the fill also covers the right and bottom edge pixels.
            adjustedRect.Inflate(1, 1);

            // The back colour is flattened against white first, so the fill is opaque and leaves
            // nothing from earlier frames showing through.
            Brush backgroundBrush = GetSolidBrush(BlendWithBackground(chart.BackColor));

            try
            {
                graphics.FillRectangle(backgroundBrush, adjustedRect);
            }
            catch (Exception)
            {
            }

            // The chart calls back into this renderer's DrawPrimitives, DrawPolyline, DrawText and
            // DrawImage to draw its curves.
            chart.RenderCurves(this);
        }

        public bool SetClipMode
        {
            // True clips to the widened outer area (baseClip), false to the inner Bounds
            // rectangle.
            set
            {
                try
                {
                    if (value)
                    {
                        graphics.Clip = new Region(baseClip);
                    }
                    else
                    {
                        graphics.Clip = new Region(clipRectangle);
                    }
                }
                catch (Exception)
                {//Sometimes there can be problems caused by "-2147467259 can't create a DC" - this prevents so.

                }
            }
        }

        public Rectangle Bounds
        {
            get
            {
                return clipRectangle;
            }
            set
            {
                clipRectangle = value;
            }
        }

        public Rectangle OuterBounds
        {
            get
            {
                return initialClipping;
            }
            set
            {
                initialClipping = value;

                //Increase the edges of the clipping rectangle that make up the limit of the chart.
                //These are the bottommost and rightmost edges.
                baseClip = value;
                // Only grows when smaller than Bounds: with Bounds 200 wide and an outer width of
                // 199, baseClip becomes 200; at 200 or more it is left alone.
                if (baseClip.Width < clipRectangle.Width)
                {
                    baseClip.Width += 1;
                }
                if (baseClip.Height < clipRectangle.Height)
                {
                    baseClip.Height += 1;
                }
            }
        }

        #region Rendering methods called by the Visualisers and the DataRenderers

        /// <summary>
        /// Without indices, vertices are taken in order; with indices, each index picks a vertex.
        /// Nothing is drawn when the vertex array is null, and LineStrip is rejected. Loop counters
        /// are short, so the buffers are read only up to 32767 entries.
        /// </summary>
        public virtual void DrawPrimitives(VertexBufferBase prim)
        {
            Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] vertices = prim.GetVertices();
            short[] indices = prim.GetIndices();
            if (vertices != null)
            {
                if (indices != null)
                {
                    switch (prim.GetPrimitiveType())
                    {
                        case Microsoft.DirectX.Direct3D.PrimitiveType.LineList:
                            PointF[] linePoints = ToPointFArray(vertices);
                            // Every line in the list takes the first vertex's colour, and an empty
                            // vertex array throws here.
                            Color lc = Color.FromArgb(vertices[0].Color);

                            // Indices are read in pairs, each pair giving one line's endpoints.
                            for (short r = 0; r < indices.Length; r += 2)
                            {
                                DrawLine(linePoints, indices[r], indices[r + 1], lc);
                            }
                            break;
                        case Microsoft.DirectX.Direct3D.PrimitiveType.LineStrip:
                            throw new NotSupportedException();
                        case Microsoft.DirectX.Direct3D.PrimitiveType.TriangleList:
                            for (short r = 0; r < indices.Length; r += 3)
                            {
                                DrawTriangle(vertices, indices[r], indices[r + 1], indices[r + 2]);
                            }
                            break;
                        case Microsoft.DirectX.Direct3D.PrimitiveType.TriangleStrip:
                            // Each window of three consecutive entries is a triangle: five indices
                            // give (0,1,2), (1,2,3) and (2,3,4). Winding order does not matter for
                            // a flat 2D fill.
                            for (short r = 0; r < (indices.Length - 2); r++)
                            {
                                DrawTriangle(vertices, indices[r], indices[r + 1], indices[r + 2]);
                            }
                            break;
                        default:
                            throw new ArgumentException("Unsupported PrimitiveType " + prim.GetPrimitiveType()
                                + " used with Indices.");
                    }
                }
                else
                {
                    switch (prim.GetPrimitiveType())
                    {
                        case Microsoft.DirectX.Direct3D.PrimitiveType.LineList:
                            PointF[] linePoints = ToPointFArray(vertices);
                            Color lc = Color.FromArgb(vertices[0].Color);

                            for (short r = 0; r < vertices.Length; r += 2)
                            {
                                DrawLine(linePoints, r, (short)(r + 1), lc);
                            }
                            break;
                        case Microsoft.DirectX.Direct3D.PrimitiveType.LineStrip:
                            throw new NotSupportedException();
                        case Microsoft.DirectX.Direct3D.PrimitiveType.TriangleList:
                            for (short r = 0; r < vertices.Length; r += 3)
                            {
                                DrawTriangle(vertices, r, r + 1, r + 2);
                            }
                            break;
                        case Microsoft.DirectX.Direct3D.PrimitiveType.TriangleStrip:
                            for (short r = 0; r < (vertices.Length - 2); r++)
                            {
                                DrawTriangle(vertices, r, r + 1, r + 2);
                            }
                            break;
                        default:
                            throw new ArgumentException("Unsupported PrimitiveType " + prim.GetPrimitiveType()
                                + " used with Indices.");
                    }
                }
            }
        }

        /// <summary>
        /// The Z part of the summed vector is dropped and X and Y are rounded to the nearest pixel,
        /// giving the top-left corner of the image, drawn at its own size. The time argument is not
        /// used.
        /// </summary>
        public virtual void DrawImage(ImageSource imageSource, Microsoft.DirectX.Vector3 container,
            Microsoft.DirectX.Vector3 relativeOrigin, double time)
        {
            Microsoft.DirectX.Vector3 origin = container + relativeOrigin;
            Point textOrigin = Point.Round(Vector3ToPointF(origin));
            try
            {
                graphics.DrawImageUnscaled(imageSource.GetFullImage(), textOrigin);
            }
            catch (Exception)
            {
            }
        }

        public void BeginFrame()
        {
            //Not employed by the SoftwareRenderer.
        }

        public Rectangle MeasureTextBounds(TextMeasure utility, string text, ContentAlignment alignment)
        {
            // Empty or null text measures as 1 wide and 0 high at the anchor, whatever the
            // alignment.
            if (string.IsNullOrEmpty(text))
            {
                return new Rectangle(0, 0, 1, 0);
            }
            else if (text == "Y")
            {//This is a bit of a hack - this character seems to get a really large height
                return new Rectangle(0, 0, 5, 17);
            }

            // NoWrap and NoClip measure the text as one unclipped line, matching DrawText's
            // single-line output.
            StringFormat format = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip);

            format.Alignment = GetHStringAlignment(alignment);
            format.LineAlignment = GetVStringAlignment(alignment);

            Size size;

            if (graphics == null)
            {//If measuring text without the software renderer
                size = TextRenderer.MeasureText(text, utility.GetBaseFont());
            }
            else
            {
                size = Size.Round(graphics.MeasureString(text, utility.GetBaseFont(), 0, format));
            }

            // One extra pixel of width; this width is also used when the rectangle is positioned
            // below.
            size.Width += 1;

            // The rectangle is relative to the anchor point: MiddleCenter text measured at 40x12
            // becomes 41x12 and sits at (-20,-6), so the anchor is its centre.
            return new Rectangle(GetSTopLeft(alignment, size), size);
        }

        /// <summary>
        /// The alignment places the single unwrapped line inside the rectangle; the shared solid
        /// brush gives its colour.
        /// </summary>
        public virtual void DrawText(TextMeasure utility, string text, ContentAlignment alignment,
            Rectangle rectangle, Color color)
        {
            Brush brush = GetSolidBrush(color);

            StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
            format.Alignment = GetHStringAlignment(alignment);
            format.LineAlignment = GetVStringAlignment(alignment);

            try
            {
                graphics.DrawString(text, utility.GetBaseFont(), brush, rectangle, format);
            }
            catch (Exception)
            {
            }
        }

        public void EndFrame()
        {
            //Not used by SoftwareRenderer.
        }

        public virtual void DrawPolyline(D3DLineAdapter lineAdapter, Microsoft.DirectX.Vector3[] vertices, 
            Color color, LineStyle lineStyle)
        {
            // Each vertex's Z is dropped, and points with an infinite X are skipped, so the line
            // runs straight across the gap between its neighbours.
            List<PointF> pointFs = new List<PointF>(vertices.Length);

            for (int r = 0; r < vertices.Length; r++)
            {
                PointF aPoint = Vector3ToPointF(vertices[r]);

                if (!float.IsInfinity(aPoint.X))
                {
                    pointFs.Add(aPoint);
                }
            }

            Pen p = GetPen(color, lineAdapter.GetWidth(), lineStyle);

            try
            {
                // DrawLines needs at least two points; with fewer, GDI+ throws, the exception is
                // caught and nothing is drawn.
                graphics.DrawLines(p, pointFs.ToArray());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Draws one 1-pixel continuous line between two points of the array.
        /// </summary>
        protected virtual void DrawLine(PointF[] vertices, short index1, short index2, Color color)
        {
            try
            {
                if (vertices != null)
                {
                    // A first endpoint with int.MinValue in X or Y marks a point not to draw, and
                    // the line is skipped; the second endpoint is not checked. An index outside
                    // the array throws inside the try and is swallowed.
                    if (vertices[index1].X == int.MinValue
                        || vertices[index1].Y == int.MinValue)
                    {
                        return;
                    }
                }


                graphics.DrawLine(GetPen(color, 1, LineStyle.Continuous), vertices[index1], vertices[index2]);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Convert methods

        /// <summary>
        /// Expects the order set by OrderVerticesByColor, where p1 holds the odd colour and p2 and
        /// p3 share one. The gradient runs from p1's colour at p1 to p2's colour at the foot of the
        /// perpendicular from p1 onto edge p2-p3. When all three colours match, the shared solid
        /// brush is returned.
        /// </summary>
        protected virtual Brush CreateGradientBrush(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored p1,
            Microsoft.DirectX.Direct3D.CustomVertex.PositionColored p2,
            Microsoft.DirectX.Direct3D.CustomVertex.PositionColored p3)
        {
            if (p1.Color == p2.Color)
            {
                return GetSolidBrush(Color.FromArgb(p1.Color));
            }

            PointF first = VertexToPointF(p1);
            PointF second = Vector3ToPointF(GetLongestDistance(p1.Position, p2.Position, p3.Position));

            float xDifference = Math.Abs(first.X - second.X);
            float yDifference = Math.Abs(first.Y - second.Y);

            Color c1 = Color.FromArgb(p1.Color);
            Color c2 = Color.FromArgb(p2.Color);

            // If the foot lies under a pixel away from p1 the triangle is too thin for a gradient,
            // and it is filled flat with the shared colour.
            if (xDifference < 1 && yDifference < 1)
            {
                return GetSolidBrush(c2);
            }

            Brush brush = new LinearGradientBrush(first, second, c1, c2);
            gradientBrushes.Add(brush);
            return brush;
        }

        /// <summary>
        /// Reorders so p1 has the colour that differs. With p1 and p2 equal, p1 and p3 swap; with
        /// p1 and p3 equal, p1 and p2 swap; with p2 and p3 equal the order stays. Three matching
        /// colours also take the first branch and stay uniform, and three distinct colours throw.
        /// </summary>
        protected void OrderVerticesByColor(ref Microsoft.DirectX.Direct3D.CustomVertex.PositionColored p1,
            ref Microsoft.DirectX.Direct3D.CustomVertex.PositionColored p2,
            ref Microsoft.DirectX.Direct3D.CustomVertex.PositionColored p3)
        {
            if (p1.Color == p2.Color)
            {
                Swap(ref p1, ref p3);
            }
            else if (p1.Color == p3.Color)
            {
                Swap(ref p1, ref p2);
            }
            else if (p2.Color == p3.Color)
            {
                //P3 is already the odd one out.
            }
            else
            {
                throw new ArgumentException("Invalid triangle colouring.");
            }
        }

        /// <summary>
        /// Recolours the one shared brush. If setting the colour throws ArgumentException, the
        /// brush is disposed and a new one made in that colour.
        /// </summary>
        protected virtual Brush GetSolidBrush(Color color)
        {
            try
            {
                solidBrush.Color = color;
            }
            catch (ArgumentException)
            {
                solidBrush.Dispose();

                solidBrush = new SolidBrush(color);
            }

            return solidBrush;
        }

        protected PointF Vector3ToPointF(Microsoft.DirectX.Vector3 v)
        {
            return new PointF(v.X, v.Y);
        }

        protected PointF VertexToPointF(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored p)
        {
            return new PointF((float)p.X, (float)p.Y);
        }

        /// <summary>
        /// Blends a translucent colour against white and returns it fully opaque. For alpha 128, a
        /// is 127/255 (about 0.498), so a red channel of 0 becomes round(0.498 * 255) = 127.
        /// </summary>
        protected static Color BlendWithBackground(Color source)
        {
            if (source.A == 0xFF)
            {
                return source;
            }

            double a = (0xFF - source.A) / 255d;

            int r = BlendChannel(a, source.R);
            int g = BlendChannel(a, source.G);
            int b = BlendChannel(a, source.B);
            Color obj = Color.FromArgb(r, g, b);
            return obj;
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// The vertices are copied into locals, so reordering them by colour leaves the caller's
        /// buffer untouched. A vertex index outside the array throws before the try.
        /// </summary>
        private void DrawTriangle(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] vertices,
            int index1, int index2, int index3)
        {
            Microsoft.DirectX.Direct3D.CustomVertex.PositionColored p1 = vertices[index1];
            Microsoft.DirectX.Direct3D.CustomVertex.PositionColored p2 = vertices[index2];
            Microsoft.DirectX.Direct3D.CustomVertex.PositionColored p3 = vertices[index3];

            OrderVerticesByColor(ref p1, ref p2, ref p3);

            Brush brush = CreateGradientBrush(p1, p2, p3);

            if (brush != null)
            {
                PointF[] triangle = new PointF[3] { VertexToPointF(p1), VertexToPointF(p2), VertexToPointF(p3) };
                try
                {
                    graphics.FillPolygon(brush, triangle);
                }
                catch (Exception)
                {
                }
            }
        }

        private static void Swap(ref Microsoft.DirectX.Direct3D.CustomVertex.PositionColored operand1,
            ref Microsoft.DirectX.Direct3D.CustomVertex.PositionColored operand2)
        {
            Microsoft.DirectX.Direct3D.CustomVertex.PositionColored temp = operand1;
            operand1 = operand2;
            operand2 = temp;
        }

        /// <summary>
        /// The shared pen is updated only where its colour, width or dash style differs. The dash
        /// pattern is assigned only when the dash style changes. If a setter throws
        /// ArgumentException, the pen is replaced by a new one built from all three settings.
        /// </summary>
        private Pen GetPen(Color color, float width, LineStyle lineStyle)
        {
            float[] dashPattern;
            DashStyle dashStyle = GetDashStyle(lineStyle, out dashPattern);

            try
            {
                if (pen.Color != color)
                {
                    pen.Color = color;
                }

                if (pen.Width != width)
                {
                    pen.Width = width;
                }

                if (pen.DashStyle != dashStyle)
                {
                    pen.DashStyle = dashStyle;

                    if (dashPattern != null)
                    {
                        pen.DashPattern = dashPattern;
                    }
                }
            }
            catch (ArgumentException)
            {
                pen.Dispose();
                pen = new Pen(color, width);

                pen.DashStyle = dashStyle;
                if (dashPattern != null)
                {
                    pen.DashPattern = dashPattern;
                }
            }

            return pen;
        }

        /// <summary>
        /// A line style other than these four throws NotSupportedException.
        /// </summary>
        private DashStyle GetDashStyle(LineStyle lineStyle, out float[] dashPattern)
        {
            switch (lineStyle)
            {
                case l.Continuous:
                    dashPattern = null;
                    return DashStyle.Solid;
                case l.Dashed:
                    dashPattern = DashPattern;
                    return DashStyle.Dash;
                case l.Dotted:
                    dashPattern = DottedPattern;
                    return DashStyle.Dot;
                case l.DashDotDotDash:
                    dashPattern = DashDotDotPattern;
                    return DashStyle.DashDotDot;
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns the foot of the perpendicular from first onto the line through second1 and
        /// second2. For first (0,0) and a line through (0,2) and (2,0), m1 = -1, c1 = 2, m2 = 1, c2
        /// = 0, giving (1,1).
        /// </summary>
        private Vector3 GetLongestDistance(Vector3 first,
            Vector3 second1,
            Vector3 second2)
        {
            // A vertical or horizontal line is handled separately because its slope or the
            // perpendicular slope would divide by zero. Two identical second points also take this
            // branch.
            if (second1.X == second2.X)
            {
                return new Vector3(second1.X, first.Y, 0);
            }

            if (second1.Y == second2.Y)
            {
                return new Vector3(first.X, second1.Y, 0);
            }

            float m1 = (second1.Y - second2.Y) / (second1.X - second2.X);
            float c1 = second1.Y - m1 * second1.X;

            float m2 = -1 / m1;
            float c2 = first.Y - m2 * first.X;

            float x = (c2 - c1) / (m1 - m2);
            float y = m2 * x + c2;

            return new Vector3(x, y, 0f);
        }

        /// <summary>
        /// Keeps only X and Y of each vertex, so indices into the result match indices into the
        /// vertex buffer.
        /// </summary>
        protected PointF[] ToPointFArray(Microsoft.DirectX.Direct3D.CustomVertex.PositionColored[] vertices)
        {
            int length = vertices.Length;

            PointF[] outputPoints = new PointF[length];

            for (int r = 0; r < length; r++)
            {
                outputPoints[r] = VertexToPointF(vertices[r]);
            }

            return outputPoints;
        }

        private StringAlignment GetHStringAlignment(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.BottomLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.TopLeft:
                    return StringAlignment.Near;
                case ContentAlignment.BottomCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.TopCenter:
                    return StringAlignment.Center;
                case ContentAlignment.BottomRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.TopRight:
                    return StringAlignment.Far;

                default:
                    throw new ArgumentException();
            }
        }

        private StringAlignment GetVStringAlignment(ContentAlignment alignment)
        {
            switch (alignment)
            {
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    return StringAlignment.Far;
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    return StringAlignment.Center;
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    return StringAlignment.Near;

                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Offset of the text's top-left from its anchor point. Integer division rounds odd halves
        /// toward zero, so a height of 13 with Center gives -6.
        /// </summary>
        private Point GetSTopLeft(ContentAlignment alignment, Size size)
        {
            Point point = new Point();
            switch (GetVStringAlignment(alignment))
            {
                case StringAlignment.Near:
                    point.Y = 0;
                    break;
                case StringAlignment.Center:
                    point.Y = -size.Height / 2;
                    break;
                case StringAlignment.Far:
                    point.Y = -size.Height;
                    break;
            }
            switch (GetHStringAlignment(alignment))
            {
                case StringAlignment.Near:
                    point.X = 0;
                    break;
                case StringAlignment.Center:
                    point.X = -size.Width / 2;
                    break;
                case StringAlignment.Far:
                    point.X = -size.Width;
                    break;
            }

            return point;
        }

        #endregion

        /// <summary>
        /// Moves a channel toward 255 by fraction a: a = 0 keeps v, and a = 1 gives 255.
        /// </summary>
        static int BlendChannel(double a, int v)
        {
            double inv = 255d - v;
            return (int)Math.Round(a * inv + v);
        }

        #region IDisposable Members

        /// <summary>
        /// Frees the shared brush and pen, then every gradient brush gathered while drawing.
        /// Restoring the saved state undoes the anti-aliasing and clip changes made on the caller's
        /// Graphics.
        /// </summary>
        public void Dispose()
        {
            solidBrush.Dispose();
            solidBrush = null;
            pen.Dispose();
            pen = null;

            foreach (Brush brush in gradientBrushes)
            {
                brush.Dispose();
            }
            gradientBrushes.Clear();

            if (graphics != null)
            {
                graphics.Restore(graphicsState);
            }
        }

        #endregion
    }
}
