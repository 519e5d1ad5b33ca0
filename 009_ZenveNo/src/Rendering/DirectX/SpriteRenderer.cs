/*
 * Implements the chart drawing strategy on top of Direct3D. A chart is handed to the manager's
 * DrawChart together with this object, which then receives calls to draw vertex buffers, sprites,
 * text and lines on the manager's device. Bounds, clip bounds and a scissor rectangle derived from
 * both are kept as shared state, so SetClipBounds compares against whatever SetBounds last stored.
 * All text and sprite work goes through the single Sprite passed to the constructor, and
 * BeginFrame and EndFrame open and close its batch.
 */
using System;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using ZenveNo.MelleFen;
using ChartRendering;
using Rendering2;
using Direct3DBuffers;
using Images;
using LineAdapters;
using Rendering.Text;

namespace Rendering.DirectX
{ 
        internal class SpriteRenderer : DrawingStrategy, IDisposable
        {
            private readonly ChartRenderer myManager;
            /// <summary>
            /// Read from the manager once, in the constructor, so a device the manager gets later
            /// is not seen here.
            /// </summary>
            private readonly Device myDevice;
            private readonly Microsoft.DirectX.Direct3D.Sprite mySprite;
            /// <summary>
            /// Offset subtracted from every text rectangle in DrawText2 and set through SetOffset.
            /// </summary>
            private Rectangle Origin;

            /// <summary>
            /// Bounds as set through SetBounds; SetClipBounds compares the clip size against their
            /// width and height.
            /// </summary>
            private Rectangle _DestinationRectangle;
            private Rectangle _DestinationRectangle_Transformed;
            /// <summary>
            /// Clip bounds grown by one pixel in each dimension that is smaller than the bounds;
            /// SetActive loads this as the scissor rectangle.
            /// </summary>
            private Rectangle _DestinationRectangle_Transformed_WithOffsets;

            //constructor
            public SpriteRenderer(ChartRenderer manager, Microsoft.DirectX.Direct3D.Sprite aMesh)
            {
                myManager = manager;
                myDevice = myManager.GraphicsDevice;
                mySprite = aMesh;
            }

            /// <summary>
            /// Reports false while the manager is missing, not ready or waiting on a reset, and
            /// otherwise defers to the manager's device check.
            /// </summary>
            public bool IsVisible()
            {
                if (myManager == null) return false;
                if (!myManager.IsReady || myManager.ResetPending) return false;

                return myManager.IsDeviceAvailable();
            }

            public void Render(Chart parent)
            {
                myManager.DrawChart(parent, this);
            }


            //DrawingStrategy overrides
            public void SetActive(bool active)
            {
                // Turning clipping off only disables scissoring and leaves the last scissor
                // rectangle in place; turning it on loads the inflated clip bounds first.
                if (active)
                    myManager.ScissorRect = _DestinationRectangle_Transformed_WithOffsets;
                myManager.ScissorEnabled = active;
            }

            public Rectangle GetBounds()
            {
                return _DestinationRectangle;
            }
            public void SetBounds(Rectangle value)
            {
                _DestinationRectangle = value;
                // The manager's EnsureSurfaceSize is called on every set, even when the value is
                // unchanged.
                myManager.EnsureSurfaceSize(_DestinationRectangle);
            }
            public Rectangle GetClipBounds()
            {
                return _DestinationRectangle_Transformed;
            }
            public void SetClipBounds(Rectangle value)
            {
                _DestinationRectangle_Transformed = value;
                _DestinationRectangle_Transformed_WithOffsets = value;
                // Example: bounds of 200x100 and clip bounds of 150x100 give 151x100, because only
                // the width is smaller.
                if (_DestinationRectangle_Transformed_WithOffsets.Width < _DestinationRectangle.Width)
                    _DestinationRectangle_Transformed_WithOffsets.Width += 1;
                if (_DestinationRectangle_Transformed_WithOffsets.Height < _DestinationRectangle.Height)
                    _DestinationRectangle_Transformed_WithOffsets.Height += 1;
            }
            public Rectangle GetInflatedBounds()
            {
                return _DestinationRectangle_Transformed_WithOffsets;
            }

            public void DrawMesh(VertexBufferBase vb)
            {
                // Without a vertex buffer nothing is drawn. Every mesh is read as
                // position-plus-color vertices from stream 0 at offset 0.
                if (vb.GetVertexBuffer() != null)
                {
                    //set the vertex descriptor
                    myDevice.VertexFormat = CustomVertex.PositionColored.Format;

                    if (vb.GetIndexBuffer() != null)
                    {
                        myDevice.SetStreamSource(0, vb.GetVertexBuffer(), 0);
                        myDevice.Indices = vb.GetIndexBuffer();
                        // Base vertex, minimum index and start index are all 0, so the indices
                        // refer to vertices from the start of the vertex buffer.
                        myDevice.DrawIndexedPrimitives(vb.GetPrimitiveType(), 0, 0, vb.GetVertexCount(), 0, vb.GetPrimitiveCount());
                    }
                    else
                    {
                        myDevice.SetStreamSource(0, vb.GetVertexBuffer(), 0);
                        myDevice.DrawPrimitives(vb.GetPrimitiveType(), 0, vb.GetPrimitiveCount());
                    }
                }
            }
            public void DrawSprite(ImageSource img, Microsoft.DirectX.Vector3 pos, Microsoft.DirectX.Vector3 center, double angle)
            {

                if (img.Image != null)
                {
                    // Opens and closes its own sprite batch around the single image,
                    // alpha-blended, with white as the tint so the texture colors stay unchanged.
                    mySprite.Begin(SpriteFlags.AlphaBlend | SpriteFlags.SortTexture);
                    mySprite.Draw(img.Image, center, pos, (int)System.Drawing.Color.White.ToArgb());
                    mySprite.End();
                }
            }

            /// <summary>
            /// Opens a batch with the same flags DrawSprite uses; EndSprite closes it.
            /// </summary>
            public void BeginSprite()
            {
                mySprite.Begin(SpriteFlags.AlphaBlend | SpriteFlags.SortTexture);
            }

            public Rectangle MeasureText(TextMeasure F, string text, ContentAlignment aligned)
            {
                DrawTextFormat format = TextStyle.GetDirectXAlignment(aligned);

                // Locking on the TextMeasure keeps this call from running alongside DrawText2 on
                // the same Direct3D font, since both take the same lock.
                lock (F)
                {
                    return F.GetD3DFont().MeasureString(mySprite, text, format, Color.Black);
                }
            }
            public void DrawText2(TextMeasure F, string text, ContentAlignment aligned, Rectangle r, Color color)
            {
                DrawTextFormat format = TextStyle.GetDirectXAlignment(aligned);

                // r is a copy, so the offset only shifts the drawn position; for example r.X of 50
                // with Origin.X of 10 draws at 40.
                r.X -= Origin.X;
                r.Y -= Origin.Y;
                lock (F)
                {
                    F.GetD3DFont().DrawText(mySprite, text, r, format, color);
                }
            }
            public void EndSprite()
            {
                mySprite.End();
            }


            public void DrawLine(D3DLineAdapter L, Microsoft.DirectX.Vector3[] vLines, Color color, LineStyle LineStyle)
            {
                // The LineStyle value is used directly as the line's bit pattern, and the vertices
                // are transformed by the device's current view matrix.
                L.GetLine().Pattern = (int)LineStyle;
                L.GetLine().DrawTransform(vLines, myDevice.Transform.View, color);
            }

            #region getter/setter
            public Rectangle GetOffset()
            {
                return Origin;
            }
            public void SetOffset(Rectangle value)
            {
                Origin = value;
            }
            /// <summary>
            /// Releases nothing, not even the sprite passed to the constructor.
            /// </summary>
            public void Dispose()
            { }
            #endregion

            #region DrawingStrategy
            /// <summary>
            /// The explicit DrawingStrategy members forward to the public methods. SetClipMode goes
            /// to SetActive, OuterBounds goes to the clip bounds, and BeginFrame and EndFrame go to
            /// the sprite batch. DrawImage's container and relativeOrigin become DrawSprite's pos
            /// and center.
            /// </summary>
            bool DrawingStrategy.HasGraphics { get { return IsVisible(); } }
            void DrawingStrategy.RenderChart(Chart chart) { Render(chart); }
            bool DrawingStrategy.SetClipMode { set { SetActive(value); } }
            Rectangle DrawingStrategy.Bounds { get { return GetBounds(); } set { SetBounds(value); } }
            Rectangle DrawingStrategy.OuterBounds { get { return GetClipBounds(); } set { SetClipBounds(value); } }
            void DrawingStrategy.DrawPrimitives(VertexBufferBase prim) { DrawMesh(prim); }
            void DrawingStrategy.DrawImage(ImageSource imageSource, Microsoft.DirectX.Vector3 container, Microsoft.DirectX.Vector3 relativeOrigin, double time) { DrawSprite(imageSource, container, relativeOrigin, time); }
            void DrawingStrategy.BeginFrame() { BeginSprite(); }
            Rectangle DrawingStrategy.MeasureTextBounds(TextMeasure utility, string text, ContentAlignment alignment) { return MeasureText(utility, text, alignment); }
            void DrawingStrategy.DrawText(TextMeasure utility, string text, ContentAlignment alignment, Rectangle rectangle, Color color) { DrawText2(utility, text, alignment, rectangle, color); }
            void DrawingStrategy.EndFrame() { EndSprite(); }
            void DrawingStrategy.DrawPolyline(D3DLineAdapter lineAdapter, Microsoft.DirectX.Vector3[] vertices, Color color, LineStyle lineStyle) { DrawLine(lineAdapter, vertices, color, lineStyle); }
            #endregion
        }
}
