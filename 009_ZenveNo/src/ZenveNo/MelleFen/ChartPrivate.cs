/*
 * Creates the placeholder curve that carries a coordinate system while no curves are added, and
 * runs layout and painting for a given renderer and rectangle.
 */
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

using System.Runtime.Serialization.Formatters.Soap;
using System.Windows.Forms;
using ZenveNo.GeneralSuiteAndModuleInterface;
using DrawingStrategy = Rendering2.DrawingStrategy;

namespace ZenveNo.MelleFen
{
    public partial class Chart
    {
        /// <summary>
        /// cs_Curve is a LineCurve with zero-range axes and a single point at (0, 0). It is not put
        /// into curves; RebuildAxesAndSystems and RenderCurves fall back to it when curves is
        /// empty.
        /// </summary>
        private void CoordinateSystemsInit()
        {
            cs_Curve = NewCurve<LineCurve>();
            cs_Curve.CoordinateSystem = NewCoordinateSystem();
            Axis xAxis = cs_Curve.CoordinateSystem.XAxis;
            xAxis.Min = 0.0;
            xAxis.Max = 0.0;
            xAxis.Logarithmic = false;
            Axis yAxis = cs_Curve.CoordinateSystem.YAxis;
            yAxis.Min = 0.0;
            yAxis.Max = 0.0;
            yAxis.LabelFormat = "#0.0";
            cs_Curve.DataList.Add(new XYPoint(0.0, 0.0));
            RebuildAxesAndSystems();
        }

        private void GPaint(DrawingStrategy ren, Rectangle rect)
        {
            ren.Bounds = rect;
            // do all that layout stuff, again
            if (!ren.HasGraphics)
            {
                return;
            }
            try
            {
                // ComputeLayout clears uiChanged, so the loop repeats only if layout sets the flag
                // again.
                do
                {
                    ComputeLayout(ren);
                }
                while (uiChanged);
                forcePaint = true;
                DoPaint(ren);
            }
            catch (Direct3DXException)
            {
                DeviceHost.ResetPending = true;
            }
            // Setting uiChanged afterwards, on success or after a device error, makes the next
            // paint recompute layout.
            uiChanged = true;
        }
    }
}
