/*
 * Draws a series of axis-aligned boxes, one per index, whose opposite corners come from the same
 * index of two point lists. Assigning either list through DataList or DataList2 rebuilds a
 * six-point polyline per box in data coordinates. UpdateGeometry then maps those polylines through
 * the coordinate system into vectors, and Draw passes each one to the drawing strategy with the
 * line adapter chosen in AttachToChart. The needed order is list assignment, then UpdateGeometry,
 * then Draw, since each step only reads what the step before stored. Most access to the lists
 * takes lock(this).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using ChartRendering;
using ZenveNo.GeneralSuiteAndModuleInterface;
using LineAdapters;
using Rendering2;

namespace ZenveNo.MelleFen
{
    public class BoxCurve : Curve
    {
        /// <summary>
        /// Starts with empty box and vector lists so UpdateGeometry and Draw find nothing to draw
        /// before data arrives; newList2 stays null until DataList2 is first read or assigned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal BoxCurve(Chart parent) : base(parent, CurveType.Boxes)
        {
            lineWidth = 1.0f;
            LineStyle = LineStyle.Continuous;
            lines = new Microsoft.DirectX.Vector3[0];
            newBoxesList = new List<XYPoint[]>();
            itsVectors = new List<Microsoft.DirectX.Vector3[]>();
        }

        /// <summary>
        /// Setting the width reattaches to the parent chart, which fetches a new line adapter for
        /// that width from the renderer.
        /// </summary>
        public float LineWidth
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return lineWidth;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                lineWidth = value;
                AttachToChart(parent);
            }
        }

        /// <summary>
        /// A color change sets uiChanged; the LineStyle setter does not.
        /// </summary>
        public override Color Color
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return color;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                color = value;
                uiChanged = true;
            }
        }

        public LineStyle LineStyle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return lineStyle;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                lineStyle = value;
            }
        }
        
        /// <summary>
        /// Maps directly onto the inherited Hidden flag.
        /// </summary>
        public bool HideLine
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return Hidden;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                Hidden = value;
            }
        }

        /// <summary>
        /// Holds the first corner of each box. The getter creates an empty list on first use and
        /// sets uiChanged because the caller may fill it, but it does not rebuild the boxes. Only
        /// assigning a list calls prepareToDrawList2, so points added through the getter appear
        /// after the next assignment of either list.
        /// </summary>
        public IList<XYPoint> DataList
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                lock (this)
                {
                    if (dataPoints == null)
                    {
                        dataPoints = new List<XYPoint>(256);
                    }
                }

                uiChanged = true;
                return dataPoints;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                lock (this)
                {
                    dataPoints = value;
                    prepareToDrawList2();
                    uiChanged = true;
                }
            }
        }

        /// <summary>
        /// Holds the opposite corner for the box at the same index in DataList; the same lazy
        /// creation and rebuild-on-assign rules apply.
        /// </summary>
        public IList<XYPoint> DataList2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                lock (this)
                {
                    if (newList2 == null)
                    {
                        newList2 = new List<XYPoint>(256);
                    }
                }

                uiChanged = true;
                return newList2;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                lock (this)
                {
                    newList2 = value;
                    prepareToDrawList2();
                    uiChanged = true;
                }
            }
        }

       /// <summary>
       /// Only stored here; UpdateGeometry reads it, so a new coordinate system takes effect at the
       /// next geometry update.
       /// </summary>
       public override CoordinateSystem CoordinateSystem 
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return coordinateSystem;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                coordinateSystem = value;
            }
        }

        /// <summary>
        /// Rebuilds newBoxesList from scratch, taking box i from dataPoints[i] and newList2[i]. A
        /// null list or unequal counts leave it empty, so nothing is drawn: 3 first corners with 2
        /// second corners give no boxes at all. The edge tests treat y1 as the lower and y2 as the
        /// upper Y of each box. Both callers hold lock(this).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void prepareToDrawList2()
        {
            newBoxesList.Clear();
          
            if (dataPoints == null || newList2 == null)
                return;


            if (dataPoints.Count != newList2.Count)
                return;

            for (int i = 0; i < dataPoints.Count; ++i)
            {

                double x1 = 0;
                double y1 = 0;
                double x2 = 0;
                double y2 = 0;

                //main line
                x1 = dataPoints[i].X;
                y1 = dataPoints[i].Y;
                x2 = newList2[i].X;
                y2 = newList2[i].Y;

                //if previous line was on the same x-coordinate, optimize output
                bool previousXRepeats = false;
                bool nextXRepeats = false;
                bool previousXExists = true;
                // These starting values are replaced in every branch before they reach the output
                // points, either by the previous box's Ys or by the collapse below.
                double previousYTemp = 0.0;
                double nextYTemp = 150.0;
                // A box shares its left edge with the previous box only when its first X exactly
                // equals the previous box's second X; this is exact double equality, so 2.0 and
                // 2.0000001 count as separate.
                if (i > 0 && dataPoints[i].X == newList2[i - 1].X)
                {
                    previousYTemp = dataPoints[i - 1].Y;
                    nextYTemp = newList2[i - 1].Y;

                    // If the Y ranges do not overlap, for example previous 5..8 against this 1..3
                    // since 5 > 3, the edge is not shared and the full rectangle is drawn.
                    if (previousYTemp > y2 || nextYTemp < y1)
                    {
                        previousXExists = false;
                    }

                    // The previous box's top lies below this box's top, so the upper part of the
                    // left edge, from y2 down to that top, still needs drawing.
                    if (nextYTemp < y2)
                    {
                        nextXRepeats = true;
                        
                    }
                    // The previous box's bottom lies above this box's bottom, so the lower part of
                    // the left edge, from y1 up to that bottom, still needs drawing.
                    if (previousYTemp > y1)
                    {
                        previousXRepeats = true;
                    }
                }
                else
                {
                    previousXExists = false;
                }

                //end of the middle line
                XYPoint lineStartTop = new XYPoint(x1, previousYTemp);
                XYPoint lineStartBottom = new XYPoint(x1, y1);
                XYPoint lineEnd = new XYPoint(x2, y1);

                //end line
                XYPoint lineEnd2 = new XYPoint(x2, y2);
               
                //start line
                XYPoint lineStart = new XYPoint(x1, y2);
                
                //bottom middle line
                XYPoint lineBottomStart = new XYPoint(x1, nextYTemp);

                // Without a shared edge, both end points collapse onto (x1,y1), giving a closed
                // outline: corners (0,0) and (2,1) yield (0,0),(0,0),(2,0),(2,1),(0,1),(0,0),
                // where the zero-length first segment draws nothing extra.
                if (!previousXExists)
                {
                    lineStartTop = lineStartBottom;
                    lineBottomStart = lineStartBottom;
                }
                else
                {
                    // A part of the left edge already covered by the previous box becomes a
                    // zero-length segment by pointing its end at the adjacent corner, so the
                    // shared edge is not drawn twice.
                    if (!nextXRepeats)
                    {
                        lineBottomStart = lineStart;
                    }

                    if (!previousXRepeats)
                    {
                        lineStartTop = lineStartBottom;
                    }
                }
                // Six points in this order: previous left Y, then the corners (x1,y1), (x2,y1),
                // (x2,y2), (x1,y2), then previous right Y. Example: previous box (0,2)-(2,5) and
                // this box (2,1)-(4,3) give (2,2),(2,1),(4,1),(4,3),(2,3),(2,3).
                XYPoint[] mainLine = new XYPoint[6];
                mainLine[0] = lineStartTop;
                mainLine[1] = lineStartBottom;
                mainLine[2] = lineEnd;
                mainLine[3] = lineEnd2;
                mainLine[4] = lineStart;
                mainLine[5] = lineBottomStart;

                newBoxesList.Add(mainLine);

            }
        }

        /// <summary>
        /// Replaces itsVectors with one Vector3 array per box polyline, converted through the
        /// current coordinate system at z = 0. It takes the same lock as the list setters, so it
        /// does not read newBoxesList while a setter is rebuilding it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override void UpdateGeometry(DrawingStrategy drawingStrategy)
        {
            lock (this)
            {
                itsVectors.Clear();
                foreach (XYPoint[] line in newBoxesList)
                {
                    Microsoft.DirectX.Vector3[] temp = new Microsoft.DirectX.Vector3[line.Length];
                    coordinateSystem.ToVector3Points(line, 0f, ref temp);
                    itsVectors.Add(temp);
                }
            }
        }

        /// <summary>
        /// Draws only what the last UpdateGeometry stored, one polyline per box, all with the same
        /// color, line style and width adapter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override void Draw(DrawingStrategy drawingStrategy)
        {
            if (itsVectors.Count > 0)
            {
                lock (this)
                {
                    foreach (Microsoft.DirectX.Vector3[] line in itsVectors)
                    {
                        drawingStrategy.DrawPolyline(StyleLine, line, color, lineStyle);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the renderer from the chart, runs the base attach, then asks the renderer for the
        /// line adapter matching lineWidth; the LineWidth setter reuses this to refresh the
        /// adapter.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override void AttachToChart(Chart parent)
        {
            ChartRenderer textUtilities = parent.GetDeviceHost();
            base.AttachToChart(parent);
            lock (this)
            {
                StyleLine = textUtilities.GetScaleEntry(lineWidth);
            }
        }
        
        /// <summary>
        /// Releases the base resources first, then drops this curve's own arrays and lists.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void DoDispose()
        {
            base.DoDispose();
            lines = null;
            newBoxesList = null;
            itsVectors = null;
        }

        private float lineWidth = 1.0f;
        LineStyle lineStyle = LineStyle.Continuous;
        protected internal Microsoft.DirectX.Vector3[] lines;
        /// <summary>
        /// Line adapter for the current width, set in AttachToChart and passed to every
        /// DrawPolyline call.
        /// </summary>
        D3DLineAdapter StyleLine;

        /// <summary>
        /// Second-corner points, paired by index with dataPoints.
        /// </summary>
        private IList<XYPoint> newList2;
        /// <summary>
        /// Six-point polylines in data coordinates, one per box, rebuilt by prepareToDrawList2.
        /// </summary>
        private List<XYPoint[]> newBoxesList;
        /// <summary>
        /// Vector3 copies of newBoxesList produced by UpdateGeometry and read by Draw.
        /// </summary>
        private List<Microsoft.DirectX.Vector3[]> itsVectors;
    }
}
