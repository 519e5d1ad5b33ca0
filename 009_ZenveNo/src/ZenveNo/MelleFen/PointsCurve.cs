using System;
using Microsoft.DirectX;
using ChartRendering;
using Rendering2;
using LineAdapters;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Curve displaying points for its values, which can be connected by lines.
    /// </summary>
    public class PointsCurve : Curve
    {
        // Direct stuff
        // line width
        float lineWidth = 1;
        // line style
        LineStyle lineStyle = LineStyle.Continuous;
        // Stores the line points.
        protected internal Vector3[] lines = new Vector3[0];

        // Line color
        Color lineColor = Color.Black;
        // Stores the point locations.
        Vector3[] points = new Vector3[0];

        // Linestrip used for drawing.
        MarkerRenderer ls;


        // Shape used for drawing filled dots.
        MarkerShapes shape;
        // Curve properties
        bool lineVisible = false;

        // Stores the symbol type
        PointType symbolType = PointType.FilledCircle;
        int symbolSize = 5;

        /// <summary>
        /// This is obtained through GetScaleEntry for the current lineWidth and replaced whenever
        /// the width changes.
        /// </summary>
        D3DLineAdapter lineRenderer;




        /// <summary>
        /// Size of the point's symbol.
        /// </summary>
        public int PointSize
        {
            get
            {
                return symbolSize;
            }
            set
            {
                symbolSize = value;
            }
        }

        /// <summary>
        /// Specifies the shape of the point's symbol.
        /// </summary>
        public PointType PointType
        {
            get
            {
                return symbolType;
            }
            set
            {
                symbolType = value;
                uiChanged = true;
            }
        }

        /// <summary>
        /// true if there's a line connecting the points.
        /// </summary>
        public bool LineVisible
        {
            get
            {
                return lineVisible;
            }
            set
            {
                // UpdateGeometry refreshes lines only while this is true. Draw uses whatever lines
                // holds at that moment.
                lineVisible = value;
            }

        }
        /// <summary>
        /// The style the line is drawn in.
        /// </summary>
        public LineStyle LineStyle
        {
            get
            {
                return lineStyle;
            }
            set
            {
                lineStyle = value;
            }
        }
        /// <summary>
        /// The color the line is drawn in.
        /// </summary>
        public Color LineColor
        {
            get
            {
                return lineColor;
            }

            set
            {
                lineColor = value;
            }
        }

        /// <summary>
        /// The width the line is drawn in.
        /// </summary>
        public float LineWidth
        {
            get
            {
                return lineWidth;
            }

            set
            {
                lineWidth = value;
                // This rebuilds both ls and lineRenderer, because the line adapter is fetched per
                // width from the device host.
                AttachToChart(parent);
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal PointsCurve(Chart parent)
            : base(parent, CurveType.Points)
        {
            symbolSize = 5;
            AttachToChart(parent);
        }

        /// <summary>
        /// Computes the screen positions of the points and of the connecting line.
        /// </summary>
        /// <param name="drawingStrategy"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal override void UpdateGeometry(DrawingStrategy drawingStrategy)
        {
            ls.SetStipplePattern(color);

            lock (this)
            {
                // Passed by ref so the transform can replace the array when the number of data
                // points changes.
                coordinateSystem.ToVector3Points(dataPoints, 0f, ref points);
            }

            shape = null;
            switch (symbolType)
            {
                case PointType.FilledCircle:
                    shape = MarkerShapes.CirclePolygon(10);
                    break;
                case PointType.FilledSquare:
                    shape = MarkerShapes.RectanglePolygon();
                    break;
                case PointType.FilledTriangleUp:
                    shape = MarkerShapes.TriangleUpPolygon();
                    break;
                case PointType.FilledTriangleDown:
                    shape = MarkerShapes.TriangleDownPolygon();
                    break;
                case PointType.LineCircle:
                    shape = MarkerShapes.CircleStrip(10);
                    break;
                case PointType.LineSquare:
                    shape = MarkerShapes.RectangleStrip();
                    break;
                case PointType.LineTriangleUp:
                    shape = MarkerShapes.TriangleUpStrip();
                    break;
                case PointType.LineTriangleDown:
                    shape = MarkerShapes.TriangleDownStrip();
                    break;
                case PointType.Cross:
                    shape = MarkerShapes.CrossStrip();
                    break;
                // Unlike PointMarker, an unknown type fails here instead of leaving shape null.
                default:
                    throw new InvalidOperationException("Unknown point type.");
            }

            // With no data points, Polyline is not called. The zero vector is the value
            // PointMarker uses for centre alignment.
            if (points.Length > 0)
                ls.Polyline(shape, (symbolSize), points, new Vector3());

            // This is the same transform as for points, run again into lines only when the line is
            // shown.
            if (lineVisible)
            {
                lock (this)
                {
                    coordinateSystem.ToVector3Points(dataPoints, 0f, ref lines);
                }
            }
        }

        /// <summary>
        /// Draws the connecting line and the points.
        /// </summary>
        /// <param name="drawingStrategy"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal override void Draw(DrawingStrategy drawingStrategy)
        {
            // A line string needs at least two vertices. lines is null after DoDispose.
            if (lineVisible && lines != null && lines.Length > 1)
                lock (this)
                    drawingStrategy.DrawPolyline(lineRenderer, lines, lineColor, lineStyle);
            
            // Symbols are drawn after the line, and outside the lock, only while there are points.
            if (points != null && points.Length > 0)
                ls.Draw(drawingStrategy);
        }

        /// <summary>
        /// This stuff needs to be done, when this curve is moved from one GraphControl
        /// to another.
        /// </summary>
        /// <param name="parent"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal override void AttachToChart(Chart parent)
        {
            ChartRenderer sdm = parent.GetDeviceHost();

            base.AttachToChart(parent);

            // ls and lineRenderer are swapped under the same lock Draw holds while it uses
            // lineRenderer.
            lock (this)
            {
                RemoveDisposable(ls);
                ls = new MarkerRenderer(sdm.GraphicsDevice);
                AddDisposable(ls);
                lineRenderer = sdm.GetScaleEntry(lineWidth);
            }
        }



        /// <summary>
        /// This stuff needs to be done, when this marker is removed from the GraphControl!
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void DoDispose()
        {
            base.DoDispose();
            RemoveDisposable(ls);
            // Draw treats null lines as nothing to draw.
            points = null;
            lines = null;
        }
    }
}
