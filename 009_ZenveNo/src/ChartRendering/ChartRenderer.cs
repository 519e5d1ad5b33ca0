/*
 * Hosts a Direct3D device on an off-screen control, starting at 200x200, and draws charts through
 * a separate swap chain that presents into the chart's own control. The constructor creates the
 * device, sprite and swap chain. If texture memory is short or creation throws, it leaves the
 * device null with resetPending set. DrawChart moves onto the control's thread and then runs
 * BeginScene, Chart.RenderCurves and EndScene, either once or tile by tile when the back buffer is
 * smaller than the chart. Device events update isReady and forward to the private
 * deviceLost/deviceReset callbacks, and per-size line adapters and per-font text measures are
 * cached until Dispose. HandleOutOfMemory switches the renderer into partitioned (tiled) mode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using App.Fonts;
using LineAdapters;
using Rendering.DirectX;
using Rendering.Text;
using ZenveNo.MelleFen;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Rendering2;
using Messages;
using ZenveNo.Logic.Tools;

namespace ChartRendering
{
    #region using

    using TextureList = Dictionary<FontKey, TextMeasure>;
    using FontList = Dictionary<float, D3DLineAdapter>;

    #endregion

    //=======================================================================
    internal class ChartRenderer : IDisposable
    {
        #region Variables

        /// <summary>
        /// Null when creation failed or after Dispose; most members dereference it without
        /// checking.
        /// </summary>
        private Device device;
        private SwapChain swapChain;
        private bool isReady;
        private bool resetPending;
        /// <summary>
        /// The device window; its Width and Height are read as the back buffer size by DrawChart
        /// and SetTransformMatrix.
        /// </summary>
        private Control embeddingControl;
        /// <summary>
        /// Control size restored by HandleOutOfMemory; refreshed after each successful Present in
        /// EndScene.
        /// </summary>
        private Size lastSize;
        /// <summary>
        /// Largest bounds ever requested through EnsureSurfaceSize; it keeps growing even in
        /// partitioned mode, when the control no longer does.
        /// </summary>
        private Size requiredSize;
        private event RenderCallback deviceLost;
        private event RenderCallback deviceReset;
        private Sprite sprite;
        /// <summary>
        /// Set only by HandleOutOfMemory and never cleared; once true, the control stops growing
        /// and DrawChart tiles oversized charts.
        /// </summary>
        private bool partitioned;
        /// <summary>
        /// Area of the chart being drawn, in chart client coordinates; in tiled mode it is one
        /// back-buffer-sized tile.
        /// </summary>
        private Rectangle viewport;
        private Rectangle scissorRectangle;
        private readonly TextureList fontTextures;
        private readonly FontList lineAdapters;
        private readonly int autoDisposeId;

        #endregion

        #region Properties

        public Device GraphicsDevice { get { return device; } }

        public bool IsReady { get { return isReady; } set { isReady = value; } }

        /// <summary>
        /// Setting true raises Initialized every time, even if it was already true; code that
        /// assigns resetPending directly skips that event.
        /// </summary>
        public bool ResetPending
        {
            get { return resetPending; }
            set
            {
                if (value)
                {
                    CheckTextureMemory(StringResources.X3awVl9Iki(1122));
                    OnInitialized();
                }
                resetPending = value;
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Caches are created before the try block so Dispose can clear them even if device
        /// creation throws.
        /// </summary>
        public ChartRenderer()
        {
            embeddingControl = new Control(StringResources.X3awVl9Iki(1192));
            lastSize = new Size(0, 0);
            fontTextures = new TextureList();
            lineAdapters = new FontList();
            try
            {
                // Registration id kept so Dispose can remove this instance again.
                autoDisposeId = AutoDispose.Add(this);

                lastSize = new Size(200, 200);
                embeddingControl.Size = lastSize;
                requiredSize = embeddingControl.Size;
                InitializeDirect3DDevice(true);

                // The threshold is 20 * 1024 * 1024 = 20,971,520 bytes; below it Dispose tears the
                // new device down and nulls it, so the next check also sets resetPending.
                uint availableTexMemory = device != null ? (uint)device.AvailableTextureMemory : 0;
                if (device != null && availableTexMemory < 20 * 1024 * 1024)
                {
                    CheckTextureMemory(StringResources.X3awVl9Iki(1222));
                    resetPending = true;
                    Dispose();
                }
                if (device == null)
                {
                    resetPending = true;
                }
                else
                {
                    // An additional swap chain on the same device; BeginScene renders into its
                    // back buffer and EndScene presents it into the chart control.
                    swapChain = new SwapChain(device, BufferOptions.CreatePresentParameters());
                    sprite = new Sprite(device);
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(StringResources.X3awVl9Iki(1272));
                Trace.WriteLine(ErrorLogger.GetError(ex));

                // Whatever failed, the device and sprite end up null with resetPending set, so the
                // instance stays constructed but unusable until reinitialised.
                if (device != null && (uint)device.AvailableTextureMemory < 20 * 1024 * 1024)
                {
                    Dispose();
                }
                device = null;
                sprite = null;
                resetPending = true;
            }
        }

        #endregion

        #region API - Methods

        /// <summary>
        /// The sprite is released even without a device, but the caches and callbacks are cleared
        /// only when a device exists.
        /// </summary>
        public void Dispose()
        {
            AutoDispose.Remove(autoDisposeId);

            if (sprite != null)
            {
                sprite.Dispose();
                sprite = null;
            }

            if (device != null)
            {
                fontTextures.Clear();
                lineAdapters.Clear();

                deviceLost = null;
                deviceReset = null;

                isReady = false;
                swapChain = null;

                // Handlers are detached before device.Dispose, so OnDeviceDisposing does not run
                // here; isReady is therefore cleared by hand above.
                device.DeviceLost -= new EventHandler(OnDeviceLost);
                device.DeviceReset -= new EventHandler(OnDeviceReset);
                device.Disposing -= new EventHandler(OnDeviceDisposing);
                device.Dispose();
                device = null;
            }
        }

        /// <summary>
        /// Calls from other threads are sent synchronously to the control's thread, and the result
        /// comes back through the captured local. The surface only ever grows: with the control at
        /// 200x200, bounds of 300x150 make it 300x200. Returns false only when device recovery
        /// fails or video memory runs out.
        /// </summary>
        public bool EnsureSurfaceSize(Rectangle bounds)
        {
            if (embeddingControl.InvokeRequired)
            {
                bool returnValue = false;
                embeddingControl.Invoke(new MethodInvoker(() => returnValue = EnsureSurfaceSize(bounds)));
                return returnValue;
            }
            else if (bounds.Width > embeddingControl.Width || bounds.Height > embeddingControl.Height)
            {
                try
                {
                    lock (this)
                    {
                        if (!partitioned)
                        {
                            embeddingControl.Width = Math.Max(embeddingControl.Width, bounds.Width);
                            embeddingControl.Height = Math.Max(embeddingControl.Height, bounds.Height);
                        }
                        requiredSize.Width = Math.Max(requiredSize.Width, bounds.Width);
                        requiredSize.Height = Math.Max(requiredSize.Height, bounds.Height);
                    }
                }
                catch (DeviceLostException)
                {
                    // Tries once to make the device usable again; the caller can retry later.
                    if (!TryRecoverDevice())
                    {
                        return false;
                    }
                }
                catch (OutOfVideoMemoryException)
                {
                    // Switches to tiled drawing at the last good size instead of growing further.
                    HandleOutOfMemory();
                    return false;
                }
            }
            return true;
        }

        public void CheckTextureMemory(string messagePrefix)
        {
            if (device != null)
            {
                uint availableTexMemory = (uint)device.AvailableTextureMemory;
            }
        }

        /// <summary>
        /// Writes both the cached field and the device, so a device must exist.
        /// </summary>
        public Rectangle ScissorRect { get { return scissorRectangle; } set { device.ScissorRectangle = scissorRectangle = value; } }

        /// <summary>
        /// In partitioned mode the device rectangle is made tile-local. With viewport
        /// (400,0,400,300) and scissor (350,50,100,100), the intersection (400,50,50,100) becomes
        /// (0,50,50,100); disabling gives the whole tile (0,0,400,300). The render state is written
        /// only when it changes.
        /// </summary>
        public bool ScissorEnabled
        {
            set
            {
                if (partitioned)
                {
                    Rectangle newRect;
                    if (value)
                    {
                        newRect = Rectangle.Intersect(viewport, scissorRectangle);
                    }
                    else
                    {
                        newRect = viewport;
                    }

                    newRect.X -= viewport.X;
                    newRect.Y -= viewport.Y;
                    device.ScissorRectangle = newRect;
                }

                if (device.RenderState.ScissorTestEnable != value)
                {
                    device.RenderState.ScissorTestEnable = value;
                }
            }
        }

        public bool IsDeviceAvailable()
        {
            if (device == null)
            {
                return false;
            }

            // A failed cooperative-level check gets one recovery attempt before the device counts
            // as unavailable.
            bool bResult = device.CheckCooperativeLevel();

            if (!bResult)
            {
                bResult = TryRecoverDevice();
            }

            return bResult;
        }

        /// <summary>
        /// A DeviceLostException from the test means the device cannot be reset yet, so false is
        /// returned and the caller may retry later. DeviceNotResetException triggers a Reset with
        /// freshly built present parameters. No exception means the device is usable. A device must
        /// exist.
        /// </summary>
        public bool TryRecoverDevice()
        {
            try
            {
                device.TestCooperativeLevel();
            }
            catch (DeviceLostException)
            {
                return false;
            }
            catch (DeviceNotResetException)
            {
                try
                {
                    device.Reset(new PresentParameters[]{BufferOptions.CreatePresentParameters()});
                    return true;
                }
                catch (DeviceLostException)
                {
                    // The property setter also raises Initialized.
                    ResetPending = true;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Zero yields null and is never cached. Other sizes are keyed by exact float value, so 12f
        /// asked twice returns the same adapter, while 12.0001f creates another.
        /// </summary>
        public D3DLineAdapter GetScaleEntry(float sizeInPixels)
        {
            if (sizeInPixels == 0f)
            {
                return null;
            }
            D3DLineAdapter font;
            if (!lineAdapters.TryGetValue(sizeInPixels, out font))
            {
                font = new D3DLineAdapter(this, sizeInPixels);
                lineAdapters.Add(sizeInPixels, font);
            }
            return font;
        }

        /// <summary>
        /// Fonts that produce an equal FontKey share one TextMeasure; entries live until Dispose
        /// clears the cache.
        /// </summary>
        public TextMeasure GetFontEntry(System.Drawing.Font fontInfo)
        {
            FontKey fontKey = new FontKey(fontInfo);
            TextMeasure fontTexture;
            if (!fontTextures.TryGetValue(fontKey, out fontTexture))
            {
                fontTexture = new TextMeasure(this, fontInfo);
                fontTextures.Add(fontKey, fontTexture);
            }
            return fontTexture;
        }

        public event DeviceResetHandler Initialized;

        #endregion

        #region Private methods

        private bool InitializeDirect3DDevice(bool hardwareVertxProcessIfPossible)
        {
            lock (this)
            {
                // Cleared first; each failure branch below sets it again.
                resetPending = false;
                try
                {
                    CreateFlags flags;
                    if (hardwareVertxProcessIfPossible)
                    {
                        // FpuPreserve is set in both branches; only the vertex processing mode
                        // depends on the argument.
                        flags = CreateFlags.HardwareVertexProcessing | CreateFlags.FpuPreserve;
                    }
                    else
                    {
                        flags = CreateFlags.SoftwareVertexProcessing | CreateFlags.FpuPreserve;
                    }

                    PresentParameters pp = BufferOptions.CreatePresentParameters();
                    device = new Device(0, DeviceType.Hardware, embeddingControl, flags,
                        new PresentParameters[] { pp });
                    device.DeviceReset += new EventHandler(OnDeviceReset);
                    device.Disposing += new EventHandler(OnDeviceDisposing);
                    device.DeviceLost += new EventHandler(OnDeviceLost);
                    // Called by hand so the initial device gets its render states and isReady like
                    // a reset device; the sender must be the Device because OnDeviceReset casts
                    // it.
                    OnDeviceReset(device, null);
                    return true;
                }
                catch (OutOfVideoMemoryException)
                {
                    // Goes through the property, so Initialized fires; the method still reports
                    // success although no usable device may exist.
                    ResetPending = true;
                    return true;
                }
                catch (DirectXException x)
                {
                    // Builds one trace line from the whole inner-exception chain.
                    Exception inner = x;
                    string msg = StringResources.X3awVl9Iki(1320);
                    if (embeddingControl == null)
                    {
                        msg += StringResources.X3awVl9Iki(1362);
                    }
                    while (inner != null)
                    {
                        msg += inner.Message + StringResources.X3awVl9Iki(1412);
                        inner = inner.InnerException;
                    }
                    Trace.WriteLine(msg);
                    resetPending = true;
                    return false;
                }
                catch (NullReferenceException)
                {
                    resetPending = true;
                    return false;
                }
            }
        }

        internal void OnDeviceReset(object sender, EventArgs dc)
        {
            lock (this)
            {
                // Render states are reapplied on every reset.
                BufferOptions.SetRenderStates(((Device)sender).RenderState);
                isReady = true;

                if (deviceReset != null)
                {
                    deviceReset();
                }
            }
        }

        /// <summary>
        /// Locks this and then the device, while BeginScene and EndScene lock only the device.
        /// </summary>
        internal void OnDeviceLost(object sender, EventArgs dc)
        {
            lock (this)
            {
                lock (device)
                {
                    if (deviceLost != null)
                    {
                        deviceLost();
                    }
                }
            }
        }

        internal void OnDeviceDisposing(object sender, EventArgs dc)
        {
            isReady = false;
        }

        /// <summary>
        /// Calls from other threads are redirected synchronously onto the control's thread. Tiling
        /// happens only in partitioned mode, when the client area exceeds the back buffer in either
        /// dimension; otherwise one scene covers the client rectangle.
        /// </summary>
        internal void DrawChart(Chart chart, SpriteRenderer drawingStrategy)
        {
            if (embeddingControl.InvokeRequired)
            {
                embeddingControl.Invoke(new MethodInvoker(() => this.DrawChart(chart, drawingStrategy)));
                return;
            }

            Rectangle cliRect = drawingStrategy.GetBounds();
            bool needsPartition = false;
            int backBufferW = embeddingControl.Size.Width;
            int backBufferH = embeddingControl.Size.Height;
            Size cliRectSize = cliRect.Size;
            if (partitioned)
            {
                if (backBufferW < cliRectSize.Width ||
                    backBufferH < cliRectSize.Height)
                {
                    needsPartition = true;
                }
            }

            if (needsPartition)
            {
                // Ceiling division. A 900x500 client on a 400x300 buffer gives (899/400)+1 = 3
                // columns and (499/300)+1 = 2 rows, so six tiles starting at X 0, 400 and 800 and
                // Y 0 and 300.
                int subW = (cliRectSize.Width - 1) / backBufferW + 1;
                int subH = (cliRectSize.Height - 1) / backBufferH + 1;

                viewport = new Rectangle(0, 0, backBufferW, backBufferH);
                for (int iSubH = 0; iSubH < subH; ++iSubH)
                {
                    viewport.X = 0;
                    viewport.Y = iSubH * backBufferH;

                    for (int iSubW = 0; iSubW < subW; ++iSubW)
                    {
                        if (!BeginScene(chart, drawingStrategy))
                        {
                            // A failed BeginScene ends the whole draw, leaving remaining tiles
                            // undrawn.
                            return;
                        }
                        drawingStrategy.SetOffset(viewport);
                        chart.RenderCurves(drawingStrategy);
                        EndScene(chart);

                        viewport.X += backBufferW;
                    }
                }
            }
            else
            {
                viewport = cliRect;
                if (!BeginScene(chart, drawingStrategy))
                {
                    return;
                }
                drawingStrategy.SetOffset(cliRect);
                chart.RenderCurves(drawingStrategy);
                EndScene(chart);
            }
        }

        /// <summary>
        /// Shrinks the control back to the last size that presented successfully (200x200 before
        /// any present) and makes tiling permanent, then attempts recovery and raises Initialized.
        /// </summary>
        internal void HandleOutOfMemory()
        {
            embeddingControl.Size = lastSize;
            partitioned = true;
            resetPending = false;
            TryRecoverDevice();
            OnInitialized();
        }

        /// <summary>
        /// Converts chart coordinates into coordinates relative to the current tile.
        /// </summary>
        internal void OffsetToClip(ref Rectangle rect)
        {
            rect.X -= viewport.X;
            rect.Y -= viewport.Y;
        }

        /// <summary>
        /// The transform is set from the current viewport before the render target, so DrawChart
        /// must assign viewport first. Returns true only after device.BeginScene succeeded, and the
        /// caller must then call EndScene. A disposed swap chain is recreated here.
        /// </summary>
        private bool BeginScene(Chart chart, SpriteRenderer drawingStrategy)
        {
            Device renderDevice = device;
            lock (renderDevice)
            {
                SetTransformMatrix();
                try
                {
                    if (swapChain.Disposed)
                    {
                        swapChain = new SwapChain(device, BufferOptions.CreatePresentParameters());
                    }
                    Surface surfBack = swapChain.GetBackBuffer(0, BackBufferType.Mono);
                    device.SetRenderTarget(0, surfBack);
                }
                catch (OutOfVideoMemoryException)
                {
                    resetPending = true;
                    HandleOutOfMemory();
                    return false;
                }
                catch (DirectXException)
                {
                    ResetPending = true;
                    return false;
                }

                device.Clear(ClearFlags.Target, chart.BackColor, 1.0f, 0);
                // Clipping is turned off only when the scene covers exactly the chart's client
                // rectangle; tiles and partial bounds keep the scissor test on.
                if (this.viewport == chart.ClientRectangle)
                {
                    if (device.RenderState.ScissorTestEnable)
                    {
                        device.RenderState.ScissorTestEnable = false;
                    }
                }
                else if (!device.RenderState.ScissorTestEnable)
                {
                    device.RenderState.ScissorTestEnable = true;
                }

                try
                {
                    device.BeginScene();
                    return true;
                }
                catch (DirectXException)
                {
                    ResetPending = true;
                    HandleOutOfMemory();
                    return false;
                }
            }
        }

        /// <summary>
        /// Ends the scene begun by BeginScene and copies the rendered area to the chart.
        /// </summary>
        private void EndScene(Control chart)
        {
            Device renderDevice = device;
            lock (renderDevice)
            {
                device.EndScene();

                try
                {
                    // Source starts at the back buffer origin with the viewport's size. The
                    // destination's Width and Height are changed to hold the right and bottom edge
                    // coordinates: viewport (400,300,400,300) gives rs (0,0,400,300) and rd
                    // (400,300,800,600).
                    Rectangle rs = this.viewport;
                    rs.X = 0;
                    rs.Y = 0;
                    Rectangle rd = this.viewport;
                    rd.Width += rd.X;
                    rd.Height += rd.Y;
                    swapChain.Present(rs, rd, chart);
                    lastSize = embeddingControl.Size;
                }
                catch (DeviceLostException)
                {
                    // A lost device drops this frame and only attempts recovery.
                    TryRecoverDevice();
                }
            }
        }

        /// <summary>
        /// Maps chart pixels to clip space over the back buffer, shifted by the viewport. With
        /// width 400 and viewport.X 400, xScale is 0.005 and xOffset is -3, so x=400 maps to -1 and
        /// x=800 to 1. With height 300 and viewport.Y 0, y=0 maps to 1 and y=300 to -1. Scaling is
        /// applied before translation, and world and projection stay identity.
        /// </summary>
        private void SetTransformMatrix()
        {
            float xScale = 2.0f / embeddingControl.Width;
            float yScale = -2.0f / embeddingControl.Height;
            float xOffset = -1 - 2.0f * viewport.X / embeddingControl.Width;
            float yOffset = 1 + 2.0f * viewport.Y / embeddingControl.Height;

            Microsoft.DirectX.Direct3D.Transforms t = device.Transform;
            t.World = Matrix.Identity;
            t.View = Matrix.Multiply(Matrix.Scaling(new Microsoft.DirectX.Vector3(xScale, yScale, 2)), Matrix.Translation(new Microsoft.DirectX.Vector3(xOffset, yOffset, 0)));
            t.Projection = Matrix.Identity;
        }

        /// <summary>
        /// The sprite is null when device creation failed.
        /// </summary>
        internal DrawingStrategy CreateDrawingStrategy()
        {
            return new SpriteRenderer(this, sprite);
        }

        /// <summary>
        /// Raised when a reset is flagged through ResetPending and after HandleOutOfMemory.
        /// </summary>
        private void OnInitialized()
        {
            if (Initialized != null)
            {
                Initialized();
            }
        }
        #endregion
    }
}
