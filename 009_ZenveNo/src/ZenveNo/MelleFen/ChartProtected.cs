/*
 * Hooks the chart into WinForms painting and resizing. Both paths first pick a usable drawing
 * strategy, falling back to the GDI renderer when the device one has no graphics, then run
 * ComputeLayout. Paint draws through DoPaint, while resize only records the layout. Direct3D
 * errors set ResetPending on the shared device host instead of escaping.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using uj953BkXsCePgwIoar;
using DrawingStrategy = Rendering2.DrawingStrategy;

namespace ZenveNo.MelleFen
{
    public partial class Chart
    {
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            //removes flicker
        }
        /// <summary>
        /// Switches to the GDI strategy with WinForms double buffering whenever the current
        /// strategy has no graphics.
        /// </summary>
        private void InitSecondaryRenderer()
        {
            if (!renderer.HasGraphics && renderer != GDIRENDER)
            {
                renderer = GDIRENDER;
                DoubleBuffered = true;
                Invalidate();
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            InitSecondaryRenderer();
            bool returnToOriginal = !renderer.HasGraphics;
            DrawingStrategy backup = renderer;

            // A strategy without graphics is replaced for this paint by a SoftwareRenderer over
            // the paint Graphics, which is disposed afterwards. If the chart was on the device
            // strategy, it returns to the GDI one instead.
            if (returnToOriginal)
            {
                renderer = new SoftwareRenderer(e.Graphics);
                if (backup == IRENDER)
                    backup = GDIRENDER;
            }

            this.renderer.Bounds = ClientRectangle;
            renderer.OuterBounds = this.coordinateRectangle;
                                   
            if (!renderer.HasGraphics)
            {
                return;
            }
            try
            {
                base.OnPaint(e);
                // Unlike GPaint, this path runs layout only when uiChanged is set; otherwise the
                // previous layout is drawn.
                while (uiChanged)
                {
                    ComputeLayout(renderer);
                }
                // The graph rectangle is kept for CoordinateRectangle and for the next paint's
                // OuterBounds.
                coordinateRectangle = renderer.OuterBounds;

                forcePaint = true;
                DoPaint(renderer);
                                                
            }
            catch (Direct3DXException)
            {
                DeviceHost.ResetPending = true;
            }
            if (returnToOriginal)
            {
                renderer.Dispose();
            }
            renderer = backup;
        }


        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            InitSecondaryRenderer();
            // Solve Resizing Form
            renderer.Bounds = ClientRectangle;
            // A zero width or height sets invalidRectangle, which stops DoPaint from drawing.
            if (this.Size.Width == 0 || this.Size.Height == 0)
            {
                invalidRectangle = true;
            }
            else
                invalidRectangle = false;
            // Actual drawing
            try
            {
                ComputeLayout(renderer);
                coordinateRectangle = this.renderer.OuterBounds;
                if (GraphIdleEvent != null) GraphIdleEvent();
            }
            catch (Microsoft.DirectX.Direct3D.OutOfVideoMemoryException)
            {
                DeviceHost.ResetPending = true;
            }
            catch (Microsoft.DirectX.DirectXException)
            {
                DeviceHost.ResetPending = true;
            }
        }
    }
}
