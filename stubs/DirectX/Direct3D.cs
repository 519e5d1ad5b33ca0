// Stands in for Managed DirectX Direct3D (Microsoft.DirectX.Direct3D.dll and Direct3DX.dll):
// the members the MelleFen chart (009) uses. There is no Direct3D here: the Device constructor
// always refuses with NotAvailableException, so no device, buffer, line, font or sprite is ever
// made and the chart draws through GDI. CustomVertex.PositionColored and PrimitiveType are real
// value types, because the GDI path reads them.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
    public enum PrimitiveType
    {
        LineList = 2,
        LineStrip = 3,
        TriangleList = 4,
        TriangleStrip = 5
    }

    [Flags]
    public enum VertexFormats
    {
        Position = 0x002,
        Diffuse = 0x040
    }

    public static class CustomVertex
    {
        public struct PositionColored
        {
            public const VertexFormats Format = VertexFormats.Position | VertexFormats.Diffuse;

            public float X;
            public float Y;
            public float Z;
            public int Color;

            public PositionColored(float xvalue, float yvalue, float zvalue, int c)
            {
                X = xvalue;
                Y = yvalue;
                Z = zvalue;
                Color = c;
            }

            public Vector3 Position
            {
                get { return new Vector3(X, Y, Z); }
                set
                {
                    X = value.X;
                    Y = value.Y;
                    Z = value.Z;
                }
            }
        }
    }

    public enum DeviceType
    {
        Hardware = 1
    }

    [Flags]
    public enum CreateFlags
    {
        FpuPreserve = 0x02,
        SoftwareVertexProcessing = 0x20,
        HardwareVertexProcessing = 0x40
    }

    [Flags]
    public enum ClearFlags
    {
        Target = 1
    }

    public enum BackBufferType
    {
        Mono = 0
    }

    public enum SwapEffect
    {
        Discard = 1
    }

    [Flags]
    public enum Usage
    {
        None = 0,
        WriteOnly = 0x08
    }

    public enum Pool
    {
        Managed = 1
    }

    [Flags]
    public enum LockFlags
    {
        None = 0
    }

    [Flags]
    public enum SpriteFlags
    {
        AlphaBlend = 0x10,
        SortTexture = 0x100
    }

    [Flags]
    public enum DrawTextFormat
    {
        Center = 0x1,
        Right = 0x2,
        VerticalCenter = 0x4,
        Bottom = 0x8,
        NoClip = 0x100
    }

    public enum Blend
    {
        SourceAlpha = 5,
        InvSourceAlpha = 6
    }

    public enum Cull
    {
        None = 1
    }

    public class GraphicsException : DirectXException
    {
        public GraphicsException()
        {
        }

        public GraphicsException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Thrown by the Device constructor: Direct3D is not available here.
    /// </summary>
    public class NotAvailableException : GraphicsException
    {
        public NotAvailableException() : base("Direct3D is not available.")
        {
        }
    }

    public class DeviceLostException : GraphicsException
    {
    }

    public class DeviceNotResetException : GraphicsException
    {
    }

    public class OutOfVideoMemoryException : GraphicsException
    {
    }

    public class Direct3DXException : DirectXException
    {
    }

    public class PresentParameters
    {
        public bool Windowed;
        public SwapEffect SwapEffect;
    }

    public class RenderStates
    {
        public bool ScissorTestEnable;
        public bool AlphaBlendEnable;
        public Blend SourceBlend;
        public Blend DestinationBlend;
        public Cull CullMode;
        public bool Lighting;
        public bool ZBufferEnable;
    }

    public class Transforms
    {
        public Matrix World;
        public Matrix View;
        public Matrix Projection;
    }

    public class Surface
    {
    }

    public class Texture : IDisposable
    {
        public Texture(Device device, Bitmap image, Usage usage, Pool pool)
        {
            // Managed DirectX copies the bitmap into a new texture; this stub always throws, as
            // the SwapChain, VertexBuffer, IndexBuffer, Sprite, Line and Font constructors below
            // do.
            throw new NotAvailableException();
        }

        public void Dispose()
        {
        }
    }

    public class Device : IDisposable
    {
        /// <summary>
        /// Always refuses: there is no Direct3D here.
        /// </summary>
        public Device(int adapter, DeviceType deviceType, Control renderWindow, CreateFlags behaviorFlags,
            PresentParameters[] presentationParameters)
        {
            // Managed DirectX creates the device here and throws only when creation fails, so with
            // this stub no Device instance can exist.
            throw new NotAvailableException();
        }

        public event EventHandler DeviceLost;
        public event EventHandler DeviceReset;
        public event EventHandler Disposing;

        /// <summary>
        /// Always 0; Managed DirectX reports an estimate of the free texture memory.
        /// </summary>
        public int AvailableTextureMemory { get { return 0; } }
        public Rectangle ScissorRectangle { get; set; }
        public RenderStates RenderState { get; } = new RenderStates();
        public Transforms Transform { get; } = new Transforms();
        public VertexFormats VertexFormat { get; set; }
        public IndexBuffer Indices { get; set; }

        public bool CheckCooperativeLevel()
        {
            // Always false; Managed DirectX returns true while the device is usable.
            return false;
        }

        public void TestCooperativeLevel()
        {
            // Always throws; Managed DirectX throws only while the device is lost or not yet
            // reset.
            throw new DeviceLostException();
        }

        public void Reset(PresentParameters[] presentationParameters)
        {
            // Always throws DeviceLostException, where Managed DirectX resets the device with the
            // given parameters.
            throw new DeviceLostException();
        }

        public void SetRenderTarget(int renderTargetIndex, Surface renderTarget)
        {
        }

        public void Clear(ClearFlags flags, Color color, float zdepth, int stencil)
        {
        }

        public void BeginScene()
        {
        }

        public void EndScene()
        {
        }

        public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes)
        {
        }

        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
        }

        public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex,
            int numVertices, int startIndex, int primCount)
        {
        }

        public void Dispose()
        {
        }
    }

    public class SwapChain : IDisposable
    {
        public SwapChain(Device device, PresentParameters presentationParameters)
        {
            throw new NotAvailableException();
        }

        /// <summary>
        /// Always true, even before Dispose, as are the buffers' flags below; Managed DirectX sets
        /// it only once the object is disposed.
        /// </summary>
        public bool Disposed { get { return true; } }

        public Surface GetBackBuffer(int backBuffer, BackBufferType backBufferType)
        {
            return null;
        }

        public void Present(Rectangle sourceRectangle, Rectangle destRectangle, Control overrideWindow)
        {
        }

        public void Dispose()
        {
        }
    }

    public class VertexBuffer : IDisposable
    {
        public VertexBuffer(Type typeVertexType, int numVerts, Device device, Usage usage,
            VertexFormats vertexFormat, Pool pool)
        {
            throw new NotAvailableException();
        }

        public Device Device { get { return null; } }
        public bool Disposed { get { return true; } }

        public void SetData(object data, int lockAtOffset, LockFlags flags)
        {
        }

        public void Dispose()
        {
        }
    }

    public class IndexBuffer : IDisposable
    {
        public IndexBuffer(Type typeIndexType, int numberIndices, Device device, Usage usage, Pool pool)
        {
            throw new NotAvailableException();
        }

        public Device Device { get { return null; } }
        public bool Disposed { get { return true; } }

        public void SetData(object data, int lockAtOffset, LockFlags flags)
        {
        }

        public void Dispose()
        {
        }
    }

    public class GraphicsStream
    {
    }

    public class Sprite : IDisposable
    {
        public Sprite(Device device)
        {
            throw new NotAvailableException();
        }

        public void Begin(SpriteFlags flags)
        {
        }

        public void Draw(Texture srcTexture, Vector3 center, Vector3 position, int color)
        {
        }

        public void End()
        {
        }

        public void Dispose()
        {
        }
    }

    public class Line : IDisposable
    {
        public Line(Device device)
        {
            throw new NotAvailableException();
        }

        public float PatternScale { get; set; }
        public bool Antialias { get; set; }
        public float Width { get; set; }
        public int Pattern { get; set; }

        public void DrawTransform(Vector3[] vertexList, Matrix transform, Color color)
        {
        }

        public void Dispose()
        {
        }
    }

    public class Font : IDisposable
    {
        public Font(Device device, System.Drawing.Font font)
        {
            throw new NotAvailableException();
        }

        public Rectangle MeasureString(Sprite sprite, string text, DrawTextFormat format, Color color)
        {
            return Rectangle.Empty;
        }

        public int DrawText(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color color)
        {
            // Returns 0; D3DX returns the height of the drawn text.
            return 0;
        }

        public void Dispose()
        {
        }
    }
}
