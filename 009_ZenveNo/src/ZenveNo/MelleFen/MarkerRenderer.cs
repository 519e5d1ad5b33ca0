using System.Drawing;
using System.Runtime.CompilerServices;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Rendering2;

namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Draws one symbol shape at each of a set of points, in one colour.
    /// </summary>
    internal class MarkerRenderer : Direct3DBuffers.VertexBufferBase
    {
        private Color color = Color.Black;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MarkerRenderer(Device device) : base(device)
        {
            primitiveType = PrimitiveType.TriangleList;
        }

        /// <summary>
        /// Colour of the symbols built by the next Polyline call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStipplePattern(Color color)
        {
            this.color = color;
        }

        /// <summary>
        /// Places the shape, scaled by size, at every point. alignment moves the shape by that many
        /// sizes, so (1, 0) puts it right of the point.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Polyline(MarkerShapes shape, float size, Vector3[] points, Vector3 alignment)
        {
            lock (this)
            {
                int shapeVertices = shape.Vertices.Length;
                int shapeIndices = shape.Indices.Length;
                EnsureVertexCapacity(shapeVertices * points.Length);
                EnsureIndexCapacity(shapeIndices * points.Length);
                primitiveType = shape.Type;
                int argb = color.ToArgb();

                for (int p = 0; p < points.Length; p++)
                {
                    int first = p * shapeVertices;
                    for (int v = 0; v < shapeVertices; v++)
                    {
                        Vector3 corner = shape.Vertices[v];
                        vertices[first + v] = new CustomVertex.PositionColored(
                            points[p].X + (corner.X + alignment.X) * size,
                            points[p].Y + (corner.Y + alignment.Y) * size,
                            points[p].Z, argb);
                    }
                    for (int i = 0; i < shapeIndices; i++)
                    {
                        indices[p * shapeIndices + i] = (short)(first + shape.Indices[i]);
                    }
                }
                vertexCount = shapeVertices * points.Length;
                primitiveCount = shape.PrimitivesPerShape * points.Length;
            }
            UploadBuffers();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Draw(DrawingStrategy drawingStrategy)
        {
            lock (this)
            {
                drawingStrategy.DrawPrimitives(this);
            }
        }
    }
}
