using System;
using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;
using ChartRendering;
using LineAdapters;
using Rendering2;
using TriangleMeshes;

namespace ZenveNo.MelleFen
{
    /// <summary>
    /// A text at a screen point, aligned to it by its style, in a box with optional shadow, fill
    /// and frame.
    /// </summary>
    internal class TextRenderer2 : IDisposable
    {
        private readonly Chart parent;
        private readonly TextStyle style;
        private string text = "";
        private Point position;
        private Rectangle textBounds;
        private Rectangle boxBounds;
        private readonly TriangleMesh fill;
        private readonly TriangleMesh shadow;
        private readonly D3DLineAdapter frameLine;
        private Vector3[] frame = new Vector3[0];

        /// <summary>
        /// A null style gives the text a style of its own.
        /// </summary>
        public TextRenderer2(Chart parent, TextStyle style)
        {
            ChartRenderer host = parent.GetDeviceHost();
            this.parent = parent;
            this.style = style ?? new TextStyle(host);
            fill = new TriangleMesh(host.GraphicsDevice);
            shadow = new TriangleMesh(host.GraphicsDevice);
            frameLine = host.GetScaleEntry(1);
        }

        public string GetText()
        {
            return text;
        }

        public void SetText(string value)
        {
            text = value ?? "";
        }

        public TextStyle GetStyle()
        {
            return style;
        }

        /// <summary>
        /// The point the text is aligned to.
        /// </summary>
        public void SetPosition(Point value)
        {
            position = value;
        }

        public Point GetHeaderPoint()
        {
            return position;
        }

        public int GetWidth()
        {
            return Measure(parent.GetActiveRenderer()).Width;
        }

        public int GetHeight()
        {
            return Measure(parent.GetActiveRenderer()).Height;
        }

        /// <summary>
        /// The box around the text, as last laid out.
        /// </summary>
        public Rectangle GetBounds()
        {
            return boxBounds;
        }

        /// <summary>
        /// Lays the text out at its position; measureOnly leaves the box geometry as it was.
        /// </summary>
        public void UpdateGeometry(bool measureOnly, DrawingStrategy drawingStrategy)
        {
            textBounds = Measure(drawingStrategy);
            textBounds.Offset(position);
            boxBounds = Rectangle.Inflate(textBounds, 2, 1);
            if (measureOnly)
                return;

            List<Vector3> top = new List<Vector3>();
            List<Vector3> bottom = new List<Vector3>();
            BuildOutline(boxBounds, style.CornerRounding, top, bottom);

            fill.fillColor = style.FillColor;
            fill.AddNormalStrip(top.ToArray(), bottom.ToArray(), style.FillColor);

            Vector3 shadowOffset = new Vector3(style.ShadowSize, style.ShadowSize, 0);
            Vector3[] shadowTop = top.ToArray();
            Vector3[] shadowBottom = bottom.ToArray();
            for (int i = 0; i < shadowTop.Length; i++)
            {
                shadowTop[i] = shadowTop[i] + shadowOffset;
                shadowBottom[i] = shadowBottom[i] + shadowOffset;
            }
            shadow.fillColor = style.ShadowColor;
            shadow.AddNormalStrip(shadowTop, shadowBottom, style.ShadowColor);

            // The frame runs along the top from left to right and back along the bottom.
            bottom.Reverse();
            top.AddRange(bottom);
            top.Add(top[0]);
            frame = top.ToArray();
        }

        public void Draw(DrawingStrategy drawingStrategy)
        {
            if (text.Length == 0)
                return;
            if (style.ShadowColor != Color.Empty && style.ShadowSize > 0)
                shadow.Render(drawingStrategy);
            if (style.FillColor != Color.Empty)
                fill.Render(drawingStrategy);
            if (style.FrameColor != Color.Empty && frame.Length > 1)
                drawingStrategy.DrawPolyline(frameLine, frame, style.FrameColor, LineStyle.Continuous);
            drawingStrategy.BeginFrame();
            drawingStrategy.DrawText(style.GetTextMeasure(), text, style.Alignment, textBounds, style.TextColor);
            drawingStrategy.EndFrame();
        }

        /// <summary>
        /// Lays out and draws in one go.
        /// </summary>
        public void Render(DrawingStrategy drawingStrategy)
        {
            UpdateGeometry(false, drawingStrategy);
            Draw(drawingStrategy);
        }

        public void Dispose()
        {
            fill.Dispose();
            shadow.Dispose();
        }

        private Rectangle Measure(DrawingStrategy drawingStrategy)
        {
            return drawingStrategy.MeasureTextBounds(style.GetTextMeasure(), text, style.Alignment);
        }

        /// <summary>
        /// Gives the top and bottom edge of a box at the same X steps, with quarter circles of the
        /// given radius at the corners.
        /// </summary>
        private static void BuildOutline(Rectangle box, float rounding, List<Vector3> top, List<Vector3> bottom)
        {
            float radius = Math.Min(rounding, Math.Min(box.Width, box.Height) / 2f);
            int steps = radius > 0 ? 4 : 0;
            for (int side = 0; side < 2; side++)
            {
                for (int i = 0; i <= steps; i++)
                {
                    int step = side == 0 ? i : steps - i;
                    double angle = steps == 0 ? 0 : Math.PI / 2 * step / steps;
                    float inset = (float)(radius - radius * Math.Sin(angle));
                    float x = side == 0
                        ? box.Left + (float)(radius - radius * Math.Cos(angle))
                        : box.Right - (float)(radius - radius * Math.Cos(angle));
                    top.Add(new Vector3(x, box.Top + inset, 0));
                    bottom.Add(new Vector3(x, box.Bottom - inset, 0));
                }
            }
        }
    }
}
