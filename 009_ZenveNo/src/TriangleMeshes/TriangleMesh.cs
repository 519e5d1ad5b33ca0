/*
 * Builds vertex and index buffers for filled shapes on top of VertexBufferBase. Each public Add*
 * method sets the primitive type, locks the mesh, reserves capacity through AllocateGrid,
 * AllocateBuffers or the Ensure*Capacity calls, resets vertexCount and primitiveCount, and writes
 * vertices with AddVertex and index triples with AddTriangleIndices. UploadBuffers is then called
 * outside the lock. Render takes the same lock before handing the mesh to a drawing strategy, so a
 * draw cannot run while an Add* method is partway through filling the arrays.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace TriangleMeshes
{
    /// <summary>
    /// Each Add* call replaces the mesh contents. Here vertexCount is the next vertex slot and
    /// primitiveCount the number of index triples written.
    /// </summary>
    internal class TriangleMesh : Direct3DBuffers.VertexBufferBase
    {
        /// <summary>
        /// Colour written into every vertex that AddVertex(Vector3) adds, and the base for the
        /// translucent border colour in AddBorderStrip.
        /// </summary>
        public Color fillColor = Color.Empty;

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public TriangleMesh(Microsoft.DirectX.Direct3D.Device device) : base(device)
        {
            fillColor = Color.Empty;
            // LineList is only the starting type; every Add* method replaces it before writing
            // data.
            primitiveType = PrimitiveType.LineList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public bool CanRender() 
        {
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void AddTriangle(Vector3 v0, Vector3 v1, Vector3 v2)
        {
            primitiveType = PrimitiveType.TriangleList;
            lock (this)
            {                    
                EnsureVertexCapacity(3);
                EnsureIndexCapacity(3);
                // The counters are reset so the three new vertices land at slots 0 to 2, which the
                // index triple below refers to.
                vertexCount = 0;
                primitiveCount = 0;

                AddVertex(v0);
                AddVertex(v1);
                AddVertex(v2);

                AddTriangleIndices(0, 1, 2);
            }
            UploadBuffers();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void AddRectangle(Vector3 v0, Vector3 v1)
        {
            primitiveType = PrimitiveType.TriangleList;

            lock (this)
            {                    
                // A 2 by 2 grid reserves 4 vertices and (1*1*3)*2 = 6 indices, exactly the two
                // triangles written below.
                AllocateGrid(2, 2, true);

                vertexCount = 0;
                primitiveCount = 0;

                // v0 and v1 are opposite corners; corner0 takes v1's X with v0's Y and Z, corner1
                // takes v0's X with v1's Y and Z. Example: v0 (0,0,0) and v1 (2,1,0) give corner0
                // (2,0,0) and corner1 (0,1,0).
                var corner0 = v0;
                corner0.X = v1.X;
                var corner1 = v1;
                corner1.X = v0.X;

                AddVertex(v0);
                AddVertex(corner0);
                AddVertex(corner1);
                AddVertex(v1);

                // Vertex order is v0, corner0, corner1, v1, so triangles (0,1,3) and (0,3,2) share
                // the v0 to v1 diagonal and cover the whole rectangle.
                AddTriangleIndices(0, 1, 3);
                AddTriangleIndices(0, 3, 2);
            }

            UploadBuffers();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void AddRibbon(Vector3[] top, Vector3[] bottom)
        {
            if (top.Length != bottom.Length)
                throw new ArgumentException(Messages.StringResources.GetString(1570));
            
            primitiveType = PrimitiveType.TriangleList;
        
            lock (this)
            {                                        
                int count = top.Length;
                // Each pair of points becomes a separate quad of 4 vertices and 2 triangles, hence
                // 6 indices and 4 vertices per pair.
                AllocateBuffers(6 * count, 4 * count);

                for(int i = 0; i < count; i++)
                {
                    var corner0 = top[i];
                    corner0.X = bottom[i].X;
                    var corner1 = bottom[i];
                    corner1.X = top[i].X;

                    AddVertex(top[i]);
                    AddVertex(corner0);
                    AddVertex(corner1);
                    AddVertex(bottom[i]);
                    // start equals the vertex count before this pair's four vertices were added,
                    // so the indices below address only this quad.
                    int start = i * 4;

                    AddTriangleIndices(start, start + 1, start + 3);
                    AddTriangleIndices(start, start + 3, start + 2);
                }
            }
            UploadBuffers();
        }


        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void AddNormalStrip(Vector3[] positions, Vector3[] normals, Color color)
        {
            if (color == Color.Empty) 
                color = fillColor;

            primitiveType = PrimitiveType.TriangleStrip; 

            // Extra entries in the longer array are ignored.
            int count = Math.Min(positions.Length, normals.Length); 

            lock (this)
            {                    
                // No index buffer is reserved because a triangle strip is drawn straight from the
                // vertex order; 2 vertices per point are reserved.
                AllocateGrid(count, 2, false);

                for (int i = 0; i < count; i++)
                {
                    AddVertex(positions[i]);
                    // The normal is stored as a vertex position, interleaved with its point:
                    // positions get fillColor, normals get the given colour.
                    AddVertex(normals[i], color);
                }

                // A strip of n vertices has n - 2 triangles; for example, 3 points give 6 vertices
                // and 4 triangles. With no points the count stays 0 from AllocateGrid.
                if (vertexCount > 0)
                    primitiveCount = vertexCount - 2;
            }

            UploadBuffers();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void AddGrid(Vector3[,] points)
        {                
            primitiveType = PrimitiveType.TriangleList;
            vertexCount = 0;
            primitiveCount = 0;

            int width = /* n colonnes*/ points.GetLength(0);
            // The first array dimension is the column and the second the row.
            int height = /* n lignes*/ points.GetLength(1);

            lock (this)
            {                    
                AllocateGrid(width, height, true);

                // Define vertex 
                for (int row = 0; row < height; row++)
                    for (int column = 0; column < width; column++)
                        AddVertex(points[column, row]);

                // Define indices : 2 triangles per 4 points : 
                // + + 
                // + +
                for (int i = 0; i < height - 1; i++)
                {
                    int rowStart = i * width;
                    int nextRowStart = (i + 1) * width;

                    for (int column = 0; column < width - 1; column++)
                    {
                        int topLeft = rowStart + column; 
                        int topRight = topLeft + 1;
                        int bottomLeft = nextRowStart + column;
                        int bottomRight = bottomLeft + 1;

                        // Example for width 3: in the first row, column 1 gives topLeft 1,
                        // topRight 2, bottomLeft 4, bottomRight 5, hence triangles (1,2,5) and
                        // (1,5,4).
                        AddTriangleIndices(topLeft, topRight, bottomRight);
                        AddTriangleIndices(topLeft, bottomRight, bottomLeft);                        
                    }
                }
            }

            UploadBuffers();
        }

        /// <summary>
        /// Draw using transparency (PositionColored requiered)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void AddBorderStrip(CustomVertex.PositionColored[] points, int start, int available, float width)            
        {
            // Each point yields an inner vertex shifted by half a pixel and an outer vertex
            // shifted by width in X and Y; the strip alternates between them to form a band.
            Vector3 outerOffset = new Vector3(width, width, 0);          
            Vector3 innerOffset = new Vector3(0.5f,0.5f, 0);          
                
            primitiveType = PrimitiveType.TriangleStrip;     
            
            lock (this)
            {                    
                // The caller must supply points from start to start + available - 1; two vertices
                // are reserved per point.
                AllocateGrid(available, 2, false);

                vertexCount = 0; 
                primitiveCount = 0;

                if (available > 0)
                {          
                    int index = start;
                    for (int i = 0; i < available - 1; i++)
                    {                            
                        vertices[vertexCount].Position = points[index].Position + innerOffset;       
                        vertices[vertexCount].Color = fillColor.ToArgb();
                        vertexCount++;       

                        vertices[vertexCount].Position = points[index].Position + outerOffset;
                        // The outer edge keeps fillColor's RGB with alpha 20, so the band fades
                        // from the inner colour to almost transparent.
                        vertices[vertexCount].Color = Color.FromArgb(20, fillColor).ToArgb();
                        vertexCount++; 

                        index++;
                    }
                
                    // The last point is written after the loop with the same inner and outer pair
                    // as in the loop.
                    vertices[vertexCount].Position = points[index].Position + innerOffset;       
                    vertices[vertexCount].Color = fillColor.ToArgb();
                    vertexCount++;       
                    
                    vertices[vertexCount].Position = points[index].Position + outerOffset;
                    vertices[vertexCount].Color = Color.FromArgb(20, fillColor).ToArgb();
                    vertexCount++; 
                    
                    primitiveCount = vertexCount - 2;        
                }
            }
            UploadBuffers();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void Render(Rendering2.DrawingStrategy drawingStrategy)
        {
            lock (this)
            {
                // The lock is held during the draw so the buffers cannot be refilled while the
                // strategy reads them.
                drawingStrategy.DrawPrimitives(this);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        private void AllocateGrid(int columns, int rows, bool isotropic)
        {
            // Allocates buffer space for the number of vertex and index needed 
            // to visualize the grid graph.
            int size = (columns - 1) * (rows - 1) * 3;
            size *= 2; // for isotropic surfaces : lower beam.


            // Only indexed shapes reserve index space; strips call this with false and use
            // vertices alone.
            if (isotropic)
                EnsureIndexCapacity(size);

            primitiveCount = 0;

            size = columns * rows;

            EnsureVertexCapacity(size);
            vertexCount = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        private void AllocateBuffers(int indexCount, int vertexTotal)
        {
            EnsureIndexCapacity(indexCount);
                
            primitiveCount = 0;

            EnsureVertexCapacity(vertexTotal);
            vertexCount = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        private void AddVertex(Vector3 position)
        {
            vertices[vertexCount].Position = position;

            vertices[vertexCount].Color = fillColor.ToArgb();
            vertexCount++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        private void AddVertex(Vector3 position, Color vertexColor)
        {
            vertices[vertexCount].Position = position;

            vertices[vertexCount].Color = vertexColor.ToArgb();
            vertexCount++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        private void AddTriangleIndices(int v0, int v1, int v2)
        {
            // primitiveCount counts triangles, so triangle n occupies slots 3n to 3n+2. Indices
            // are stored as 16-bit shorts, so a vertex index above 32767 does not fit.
            indices[primitiveCount * 3] = (short)v0;
            indices[primitiveCount * 3 + 1] = (short)v1;
            indices[primitiveCount * 3 + 2] = (short)v2;
            primitiveCount++;
        }
    }
}
