/*
 * Declares the drawing operations a chart goes through: frame begin and end, clip mode and bounds,
 * vertex buffers, images, text measuring and drawing, and polylines. Being IDisposable, an
 * implementation can release what it holds through Dispose.
 */
using System;
using System.Drawing;
using Microsoft.DirectX;
using ZenveNo.MelleFen;
using Direct3DBuffers;
using Images;
using LineAdapters;
using Rendering.Text;

namespace Rendering2
{
    /// <summary>
    /// What a chart draws through: the GDI SoftwareRenderer or the Direct3D SpriteRenderer.
    /// </summary>
    internal interface DrawingStrategy : IDisposable
    {
        bool HasGraphics { get; }

        void RenderChart(Chart chart);

        bool SetClipMode { set; }

        Rectangle Bounds { get; set; }

        Rectangle OuterBounds { get; set; }

        void DrawPrimitives(VertexBufferBase prim);

        /// <summary>
        /// ImageSource calls this with itself, its stored position, an empty origin vector and its
        /// scale passed in the time argument.
        /// </summary>
        void DrawImage(ImageSource imageSource, Vector3 container, Vector3 relativeOrigin, double time);

        void BeginFrame();

        Rectangle MeasureTextBounds(TextMeasure utility, string text, ContentAlignment alignment);

        void DrawText(TextMeasure utility, string text, ContentAlignment alignment, Rectangle rectangle, Color color);

        void EndFrame();

        void DrawPolyline(D3DLineAdapter lineAdapter, Vector3[] vertices, Color color, LineStyle lineStyle);
    }
}
