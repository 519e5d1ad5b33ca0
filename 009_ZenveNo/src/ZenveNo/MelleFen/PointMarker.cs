using System;
using System.Drawing;
using Microsoft.DirectX;
using ZenveNo.MelleFen;
using ChartRendering;
using Rendering2;
using System.Windows.Forms;
using System.Drawing.Text;
using System.Runtime.CompilerServices;

namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Marker showing specified types of points with their location specifed with
    /// PositionX and PositionY properties.
    /// </summary>
    public class PointMarker : Marker
    {
        // Direct stuff
        // Stores the point locations.
        // (Actually they are closer to size than real location, 
        // because the location is specifed with Marker.PositionX and Marker.PositionY)
        Vector3[] points;

        // stores the outline of the point icon
        Vector3 sizingPoint = new Vector3();

        // Line used for drawing.
        MarkerRenderer ls;

        // Shape used for drawing filled icons.
        MarkerShapes shape;

        // Values of the different property fields. 
        int symbolSize = 5;
        PointType symbolType = PointType.FilledCircle;



        #region Public stuff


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
                // Only the field is set. HitTest uses the new size at once, but the drawn symbol
                // changes at the next UpdateGeometry.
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
                // The shape is only chosen in UpdateGeometry, so a new type shows once geometry is
                // rebuilt.
                uiChanged = true;
            }
        }


        #endregion

        #region Internal stuff


        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal PointMarker(Chart parent, bool xPositionMoveable, bool yPositionMoveable, ContentAlignment alignment)
            : base(parent, xPositionMoveable, yPositionMoveable)
        {
            // Default value. 
            symbolSize = 5;

            // The marker is a single point, so one slot is enough; UpdateGeometry overwrites index
            // 0 each time.
            points = new Vector3[1];

            // This creates the renderer ls, which UpdateGeometry and Draw need. It is a virtual
            // call made from the constructor.
            AttachToChart(parent);
            // setting the  symbol's positioning
            SetSymbolPositioning(alignment);
        }



        /// <summary>
        /// Prepares the symbol standing for the point.
        /// </summary>
        /// <param name="drawingStrategy"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal override void UpdateGeometry(DrawingStrategy drawingStrategy)
        {
            ls.SetStipplePattern(color);

            // This is the same lock HitTest takes while reading ScreenPosition.
            lock (this)
            {
                Point symPos = ScreenPosition;
                points[0] = new Vector3(symPos.X, symPos.Y, 0);
            }

            // Depending on the type to be drawn, we use the 
            // according shape.
            _ = parent.GetDeviceHost().GraphicsDevice;
            shape = null;
            // There is no default branch here, unlike PointsCurve. A value outside these cases
            // reaches Polyline with shape still null.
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
            }
            // Half the size is passed, so the default 5 gives 2.5f, where PointsCurve passes the
            // full size. sizingPoint carries the alignment set in the constructor.
            ls.Polyline(shape, ((float)symbolSize / 2.0f), points, sizingPoint);
        }

        /// <summary>
        /// Draws the point's symbol.
        /// </summary>
        /// <param name="drawingStrategy"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal override void Draw(DrawingStrategy drawingStrategy)
        {
            // The base class draws first, then the symbol.
            base.Draw(drawingStrategy);
            ls.Draw(drawingStrategy);
        }

        /// <summary>
        /// Checks whether a given point is near this marker (Which generally
        /// means that it is within this maker).
        /// </summary>
        /// <param name="Location"></param>
        /// <returns></returns>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal override bool HitTest(Point Location)
        {
            lock (this)
            {
                int horOffset;
                int verOffset;

                // sizingPoint components are only -1, 0 or 1, so the offset is 0, -size/2 or
                // -size. With size 5, integer division truncates toward zero. Left gives 0, centre
                // gives -5/2 = -2 and right gives -10/2 = -5.
                horOffset = ((int)sizingPoint.X - 1) * symbolSize / 2;
                verOffset = ((int)sizingPoint.Y - 1) * symbolSize / 2;
                Point p = ScreenPosition;
                p.Offset(horOffset, verOffset);
                // This builds a symbolSize square whose left, centre or right edge sits on the
                // marker. Vertically, top alignment puts the box below the position and bottom
                // puts it above. Contains excludes the right and bottom edges.
                Rectangle r = new Rectangle(p.X, p.Y, symbolSize, symbolSize);
                return r.Contains(Location);
            }
        }

        /// <summary>
        /// Sets the symbolPositioning vector correct.
        /// </summary>
        /// <param name="e"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void SetSymbolPositioning(ContentAlignment e)
        {
            // First the horizontal position.
            switch (e)
            {
                // Left alignment maps to 1 and right to -1. HitTest turns these into offsets 0 and
                // -symbolSize.
                case ContentAlignment.TopLeft:
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.BottomLeft:
                    sizingPoint.X = 1;
                    break;

                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    sizingPoint.X = 0;
                    break;

                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    sizingPoint.X = -1;
                    break;
            }

            // Then the vertical position.
            switch (e)
            {
                // Top maps to 1 and bottom to -1. Each switch lists all nine ContentAlignment
                // values, so both components are always set.
                case ContentAlignment.TopLeft:
                case ContentAlignment.TopCenter:
                case ContentAlignment.TopRight:
                    sizingPoint.Y = 1;
                    break;

                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    sizingPoint.Y = 0;
                    break;

                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    sizingPoint.Y = -1;
                    break;
            }
            // Done!
        }



        /// <summary>
        /// This stuff needs to be done, when this marker is removed from the GraphControl!
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void DoDispose()
        {
            // Base cleanup runs before this class drops its own renderer.
            base.DoDispose();

            RemoveDisposable(ls);
            ls = null;

            points = null;
        }

        /// <summary>
        /// This stuff needs to be done, when this marker is moved from one GraphControl
        /// to another.
        /// </summary>
        /// <param name="parent"></param>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal override void AttachToChart(Chart parent)
        {
            // The device is taken from the new parent before the base class reattaches.
            ChartRenderer sdm = parent.GetDeviceHost();

            base.AttachToChart(parent);

            // On the first call, from the constructor, ls is still null. Later calls unregister
            // the renderer built for the previous device before making one for the new device.
            RemoveDisposable(ls);
            ls = new MarkerRenderer(sdm.GraphicsDevice);
            AddDisposable(ls);
        }

        #endregion
    }
}
