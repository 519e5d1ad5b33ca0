using System;
using System.Drawing;
using Microsoft.DirectX;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ChartRendering;
using LineAdapters;
using Rendering2;
using TriangleMeshes;

namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Draws a straight line across the plot rectangle, either vertical at the marker's X value or
    /// horizontal at its Y value, and can shade the area on each side with its own colour.
    /// UpdateGeometry turns the position into pixels inside coordRect (which RefreshLayout copies
    /// from the drawing bounds) and fills the two-point `lines` array and the fill meshes. Draw
    /// renders them, and HitTest uses the same pixels to tell whether a pointer is on the line.
    /// AttachToChart rebuilds the meshes and the line adapter for the chart's device. These methods
    /// share `lock (this)`.
    /// </summary>
    public class LineMarker : Marker
    {
        private float lineWidth;
        private Color higherFillColor = Color.Empty;
        private Color lowerFillColor = Color.Empty;
        private readonly LineMarkerType lineMarkerType;

        private D3DLineAdapter line;

        protected internal XYPoint[] points;

        private LineStyle lineStyle;

        protected Vector3[] lines;

        private TriangleMesh higherRect;
        private TriangleMesh lowerRect;

        public float LineWidth
        {
            get { return lineWidth; }
            set
            {
                if (lineWidth != value)
                {
                    lineWidth = value;
                    UpdateLine(Chart.DeviceHost);
                }
            }
        }

        public LineStyle LineStyle
        {
            get { return lineStyle; }
            set { lineStyle = value; }
        }

        public Color HigherFillColor
        {
            get { return higherFillColor; }
            set
            {
                // Transparent is stored as Empty, so both mean "no fill", and UpdateGeometry and
                // Draw then skip this mesh.
                higherFillColor = value == Color.Transparent ? Color.Empty : value;
                uiChanged = true;
            }
        }

        public Color LowerFillColor
        {
            get { return lowerFillColor; }
            set
            {
                lowerFillColor = value == Color.Transparent ? Color.Empty : value;
                uiChanged = true;
            }
        }

        internal LineMarker(Chart parent, LineMarkerType lineMakerType, bool xPositionMoveable, bool yPositionMoveable)
            : base(parent, xPositionMoveable, yPositionMoveable)
        {
            // Set before the AttachToChart call below, so the adapter that UpdateLine fetches
            // matches width 1.
            lineWidth = 1;
            points = new XYPoint[2];
            lineStyle = LineStyle.Continuous;
            lineMarkerType = lineMakerType;
            lines = new Vector3[2];
            AttachToChart(parent);
        }

        internal override void UpdateGeometry(DrawingStrategy drawingStrategy)
        {
            lock (this)
            {
                // Screen Y grows downward, so Top is the smaller pixel value. For example,
                // coordRect from (0,10) to (100,90) gives leftBottom (0,90) and leftTop (0,10).
                Vector3 leftBottom = new Vector3(coordRect.Left, coordRect.Bottom, 0);
                Vector3 rightBottom = new Vector3(coordRect.Right, coordRect.Bottom, 0);
                Vector3 leftTop = new Vector3(coordRect.Left, coordRect.Top, 0);
                if (lineMarkerType == LineMarkerType.Position)
                {
                    // For a vertical line at xPos 40 in that rectangle, the line runs from (40,10)
                    // to (40,90).
                    int xPos = coordinateSystem.XAxis.GetScale().ToPixel(position.X);
                    lines[0].X = xPos;
                    lines[0].Y = coordRect.Top;

                    lines[1].X = xPos;
                    lines[1].Y = coordRect.Bottom;

                    Vector3 xPosTop = new Vector3(xPos, coordRect.Top, 0);

                    if (higherFillColor != Color.Empty)
                    {
                        higherRect.fillColor = higherFillColor;
                        // The higher fill spans from the line to the right edge, (40,10) to
                        // (100,90), and the lower fill spans to the left edge, (40,10) to (0,90).
                        higherRect.AddRectangle(xPosTop, rightBottom);
                    }
                    if (lowerFillColor != Color.Empty)
                    {
                        lowerRect.fillColor = lowerFillColor;
                        lowerRect.AddRectangle(xPosTop, leftBottom);
                    }
                }
                else
                {
                    // For a horizontal line, the higher fill covers the part above the line, from
                    // Top down to yPos, and the lower fill covers the part from yPos down to
                    // Bottom.
                    int yPos = coordinateSystem.YAxis.GetScale().ToPixel(position.Y);
                    lines[0].X = coordRect.Left;
                    lines[0].Y = yPos;

                    lines[1].X = coordRect.Right;
                    lines[1].Y = yPos;

                    if (higherFillColor != Color.Empty)
                    {
                        Vector3 rightYPos = new Vector3(coordRect.Right, yPos, 0);
                        higherRect.fillColor = higherFillColor;
                        higherRect.AddRectangle(leftTop, rightYPos);
                    }
                    if (lowerFillColor != Color.Empty)
                    {
                        Vector3 leftYPos = new Vector3(coordRect.Left, yPos, 0);
                        lowerRect.fillColor = lowerFillColor;
                        lowerRect.AddRectangle(leftYPos, rightBottom);
                    }
                }
            }
        }

        internal override void Draw(DrawingStrategy drawingStrategy)
        {
            base.Draw(drawingStrategy);
            if (lines != null && lines.Length > 1)
            {
                lock (this)
                {
                    // The adapter stays null until UpdateLine has run.
                    if (line != null)
                        drawingStrategy.DrawPolyline(line, lines, color, lineStyle);
                    if (higherFillColor != Color.Empty)
                        higherRect.Render(drawingStrategy);
                    if (lowerFillColor != Color.Empty)
                        lowerRect.Render(drawingStrategy);
                }
            }
        }

        internal override bool HitTest(Point Location)
        {
            lock (this)
            {
                if (lines == null)
                    return false;
                // X movement takes precedence. A vertical line at x=40 is hit by a pointer at x=42
                // (2 < 3) but not by one at x=43.
                if (xPositionMoveable)
                    return Math.Abs(lines[0].X - Location.X) < 3;
                else if (yPositionMoveable)
                    return Math.Abs(lines[0].Y - Location.Y) < 3;
                else
                    return false;              
            }
        }
        
        internal override void AttachToChart(Chart parent)
        {
            ChartRenderer cs = parent.GetDeviceHost();
            base.AttachToChart(parent);
            // Disposes and unregisters the meshes built for an earlier device. On the first call
            // the fields are still null and RemoveDisposable ignores them.
            RemoveDisposable(higherRect);
            RemoveDisposable(lowerRect);
            higherRect = new TriangleMesh(cs.GraphicsDevice);
            lowerRect = new TriangleMesh(cs.GraphicsDevice);
            // Registered so that GuiElement.DoDispose disposes these meshes with the marker.
            AddDisposable(higherRect);
            AddDisposable(lowerRect);
            UpdateLine(parent.GetDeviceHost());
        }

        protected override void DoDispose()
        {
            base.DoDispose();
            line = null;
            points = null;
        }

        private void UpdateLine(ChartRenderer cs)
        {
            lock (this)
            {
                line = cs.GetScaleEntry(lineWidth);
            }
            // Forces RefreshLayout to rebuild the geometry on the next pass.
            uiChanged = true;
        }
    }
}
