/*
 * Builds the vertex and index lists for point symbols that MarkerRenderer.Polyline copies to each
 * point: filled shapes as triangle lists, outlines as line lists. Private helpers give the corner
 * rings of a circle, a square and two triangles. The Polygon factories triangulate a ring, and the
 * Strip factories pass it to Outline, which joins each corner to the next and wraps around. The
 * three fields are readonly and set only by the private constructor.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace ZenveNo.MelleFen
{
    /// <summary>
    /// A point symbol in unit size (-1 to 1 around its centre, Y down): filled shapes are
    /// triangle lists, outlines line lists.
    /// </summary>
    internal class MarkerShapes
    {
        internal readonly Vector3[] Vertices;
        internal readonly short[] Indices;
        internal readonly PrimitiveType Type;

        private MarkerShapes(Vector3[] vertices, short[] indices, PrimitiveType type)
        {
            Vertices = vertices;
            Indices = indices;
            Type = type;
        }

        internal int PrimitivesPerShape
        {
            // Triangle lists use three indices per primitive and line lists two; a circle polygon
            // of 8 segments has 24 indices, so 8 triangles.
            get { return Indices.Length / (Type == PrimitiveType.TriangleList ? 3 : 2); }
        }

        internal static MarkerShapes CirclePolygon(int segments)
        {
            // Vertex 0 is left at the default Vector3, the origin, as the fan's centre; the rim is
            // copied to vertices 1 to segments.
            Vector3[] rim = Circle(segments);
            Vector3[] vertices = new Vector3[segments + 1];
            Array.Copy(rim, 0, vertices, 1, segments);
            short[] indices = new short[segments * 3];
            for (int i = 0; i < segments; i++)
            {
                indices[3 * i] = 0;
                indices[3 * i + 1] = (short)(i + 1);
                // Example with 4 segments: triangles (0,1,2), (0,2,3), (0,3,4) and (0,4,1); the
                // modulo closes the fan back to vertex 1.
                indices[3 * i + 2] = (short)((i + 1) % segments + 1);
            }
            return new MarkerShapes(vertices, indices, PrimitiveType.TriangleList);
        }

        internal static MarkerShapes RectanglePolygon()
        {
            // Two triangles, 0-1-2 and 0-2-3, cover the square.
            return new MarkerShapes(Square(), new short[] { 0, 1, 2, 0, 2, 3 }, PrimitiveType.TriangleList);
        }

        internal static MarkerShapes TriangleUpPolygon()
        {
            return new MarkerShapes(TriangleUp(), new short[] { 0, 1, 2 }, PrimitiveType.TriangleList);
        }

        internal static MarkerShapes TriangleDownPolygon()
        {
            return new MarkerShapes(TriangleDown(), new short[] { 0, 1, 2 }, PrimitiveType.TriangleList);
        }

        internal static MarkerShapes CircleStrip(int segments)
        {
            return Outline(Circle(segments));
        }

        internal static MarkerShapes RectangleStrip()
        {
            return Outline(Square());
        }

        internal static MarkerShapes TriangleUpStrip()
        {
            return Outline(TriangleUp());
        }

        internal static MarkerShapes TriangleDownStrip()
        {
            return Outline(TriangleDown());
        }

        internal static MarkerShapes CrossStrip()
        {
            Vector3[] vertices = new Vector3[]
            {
                new Vector3(-1, -1, 0), new Vector3(1, 1, 0),
                new Vector3(-1, 1, 0), new Vector3(1, -1, 0)
            };
            // The four indices pair up as 0-1 and 2-3, two diagonals that form the cross.
            return new MarkerShapes(vertices, new short[] { 0, 1, 2, 3 }, PrimitiveType.LineList);
        }

        private static MarkerShapes Outline(Vector3[] corners)
        {
            short[] indices = new short[corners.Length * 2];
            for (int i = 0; i < corners.Length; i++)
            {
                indices[2 * i] = (short)i;
                // Example with the square: segments 0-1, 1-2, 2-3 and 3-0, the last closed by the
                // modulo.
                indices[2 * i + 1] = (short)((i + 1) % corners.Length);
            }
            return new MarkerShapes(corners, indices, PrimitiveType.LineList);
        }

        private static Vector3[] Circle(int segments)
        {
            Vector3[] rim = new Vector3[segments];
            for (int i = 0; i < segments; i++)
            {
                // Points are spaced evenly from angle 0 at (1, 0); 4 segments give (1,0), (0,1),
                // (-1,0), (0,-1) up to rounding.
                double angle = 2 * Math.PI * i / segments;
                rim[i] = new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0);
            }
            return rim;
        }

        private static Vector3[] Square()
        {
            return new Vector3[] { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) };
        }

        private static Vector3[] TriangleUp()
        {
            return new Vector3[] { new Vector3(0, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) };
        }

        private static Vector3[] TriangleDown()
        {
            return new Vector3[] { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(0, 1, 0) };
        }
    }
}
