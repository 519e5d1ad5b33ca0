using Microsoft.DirectX.Direct3D;

namespace Rendering2
{
    /// <summary>
    /// The Direct3D settings the chart's device, swap chain and buffers are made with.
    /// </summary>
    internal static class BufferOptions
    {
        /// <summary>
        /// Present parameters: windowed, discarding swap chain.
        /// </summary>
        internal static PresentParameters CreatePresentParameters()
        {
            PresentParameters pp = new PresentParameters();
            pp.Windowed = true;
            pp.SwapEffect = SwapEffect.Discard;
            return pp;
        }

        /// <summary>
        /// Render states for 2D drawing: alpha blending, no culling, no lighting, no depth test.
        /// </summary>
        internal static void SetRenderStates(RenderStates renderState)
        {
            renderState.AlphaBlendEnable = true;
            renderState.SourceBlend = Blend.SourceAlpha;
            renderState.DestinationBlend = Blend.InvSourceAlpha;
            renderState.CullMode = Cull.None;
            renderState.Lighting = false;
            renderState.ZBufferEnable = false;
        }

        /// <summary>
        /// Usage of vertex and index buffers.
        /// </summary>
        internal static Usage BufferUsage()
        {
            return Usage.WriteOnly;
        }

        /// <summary>
        /// Memory pool of vertex and index buffers.
        /// </summary>
        internal static Pool BufferPool()
        {
            return Pool.Managed;
        }

        /// <summary>
        /// Lock flags for writing whole buffers.
        /// </summary>
        internal static LockFlags WriteLockFlags()
        {
            return LockFlags.None;
        }
    }
}
