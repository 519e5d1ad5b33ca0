using System.Collections.Generic;
using System.Drawing;
using Microsoft.DirectX;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ChartRendering;
using Rendering2;
using TriangleMeshes;

namespace ZenveNo.MelleFen
{
    /// <summary>
    ///     FilledCurve represents a curve on the Chart, who's y-axis doesn't start at 0.
    ///     The area of the hole diagram is filled.
    /// </summary>
    public class FilledCurve : Curve
    {
        private Vector3[] points;
        private Vector3[] low;

        private TriangleMesh polygon;

        /// <summary>
        ///     List of points that are stored as a collection.
        ///     If there is a need for speed, this property is not supposed to be used!
        ///     Please use the Query methods for faster speed.
        /// </summary>
        /// <value>The data list.</value>
        private IList<XYPoint> dataList2;

        private Color color2;

        private bool hideLine;

        private object objLock;

        public bool HideLine
        {
            get { return hideLine; }
            set { hideLine = value; }
        }

        /// <summary>
        ///     Underside of the DiagramFilled.
        /// </summary>
        /// <value>The data list2.</value>
        public IList<XYPoint> DataList2
        {
            get
            {
                lock (objLock)
                {
                    if (dataList2 == null)
                        dataList2 = new List<XYPoint>(256);
                }
                // The caller may edit the returned list, so every read counts as a change. The
                // list is created on first access even if it is never filled.
                uiChanged = true;
                return dataList2;
            }
            set
            {
                lock (objLock)
                {
                    dataList2 = value;
                    uiChanged = true;
                }
            }
        }

        /// <summary>
        ///     Color of the diagram filling.
        /// </summary>
        /// <value>The color2.</value>
        public Color Color2
        {
            get { return color2; }
            set
            {
                color2 = value;
                uiChanged = true;
            }
        }

        internal FilledCurve(Chart parent) : base(parent, CurveType.Filled)
        {
            points = new Vector3[0];
            low = new Vector3[0];
            color2 = Color.Empty;
            objLock = new object();
        }

        internal override void UpdateGeometry(DrawingStrategy drawingStrategy)
        {
            // The mesh exists only after AttachToChart has run; until then there is nothing to
            // fill.
            if (polygon == null)
                return;
            polygon.fillColor = color;

            lock (objLock)
            {
                coordinateSystem.ToVector3Points(dataPoints, 0, ref points);
                // With no lower series, the area is closed against the view's bottom edge. Each
                // upper point is paired with one at the same X and Y equal to the view height. For
                // example, (120, 40) pairs with (120, 400) in a view 400 pixels high.
                if (dataList2 == null)
                {
                    float y = drawingStrategy.Bounds.Height;
                    // The array is reallocated only when the point count changes, so it is reused
                    // across redraws of the same size.
                    if (low.Length != points.Length)
                        low = new Vector3[points.Length];
                    int i = 0;
                    foreach (Vector3 limit in points)
                        low[i++] = new Vector3(limit.X, y, 0);
                }
                else
                {
                    coordinateSystem.ToVector3Points(dataList2, 0, ref low);
                }
            }

            // Both arrays were filled under the lock above; the fill uses them after it is
            // released.
            polygon.AddNormalStrip(points, low, color2);
        }

        internal override void Draw(DrawingStrategy drawingStrategy)
        {
            // Only the filled mesh is drawn here, so HideLine hides the whole area.
            if (hideLine) return;

            polygon.Render(drawingStrategy);
        }

        internal override void AttachToChart(Chart parent)
        {
            ChartRenderer cs = parent.GetDeviceHost();
            base.AttachToChart(parent);
            CreateNewDisposable(new TriangleMesh(cs.GraphicsDevice), ref polygon);
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            points = null;
            low = null;
            polygon.Dispose();
        }
    }
}
