/*
 * Runs the control's visual side: it keeps the control subscribed to the shared device host, turns
 * mouse events into hover, drag and click calls on markers, computes layout and drives drawing.
 * Layout runs from ComputeLayout, which sizes the axis margins into four fields, to G3Paint.
 * G3Paint derives the graph rectangle from those margins, fits axes and coordinate systems to it,
 * and lays out text markers, markers, curves and the title. RenderCurves later draws the same
 * elements in the front-to-back order chosen by curvesInFront. The curves and markers sorted lists
 * are shared with the rest of the class and are locked while iterated, and the mouse handlers also
 * lock the control itself around draggingMarker.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ChartRendering;
using uj953BkXsCePgwIoar;
using DrawingStrategy = Rendering2.DrawingStrategy;
using TextRenderer2 = ZenveNo.MelleFen.TextRenderer2;
using DeviceResetHandler = ChartRendering.DeviceResetHandler;

namespace ZenveNo.MelleFen
{
    public partial class Chart : UserControl
    {
        /// <summary>
        /// One static host is shared by every Chart. Each instance creates its own device drawing
        /// strategy from it and subscribes to its Initialized event in order to repaint.
        /// </summary>
        internal static readonly ChartRenderer DeviceHost = new ChartRenderer();

        private TextRenderer2 title;
        /// <summary>
        /// The four margin fields are written by ComputeLayout and read by G3Paint and
        /// CalculateGraphRectangle, so layout must run before the graph rectangle is computed.
        /// </summary>
        private int topAxisHeightMax;
        private int bottomAxisHeightMax;
        private int rightAxisWidthMax;
        private int leftAxisWidthMax;
        /// <summary>
        /// Marker under the cursor as tracked by m_Chart_MouseMove; it is used to raise enter and
        /// leave once per transition.
        /// </summary>
        private Marker HoveredOverMarker;
        /// <summary>
        /// Marker that receives mouse down, move, up and click. It stays set between clicks while
        /// lockMarkerToMouse is true.
        /// </summary>
        private Marker draggingMarker;
        /// <summary>
        /// Fallback strategy created without a Graphics. OnPaint wraps the paint Graphics in a
        /// temporary SoftwareRenderer when the current strategy has none.
        /// </summary>
        private readonly DrawingStrategy GDIRENDER = new SoftwareRenderer(null);
        private readonly DrawingStrategy IRENDER = DeviceHost.CreateDrawingStrategy();
        private System.ComponentModel.IContainer components;
        private PictureBox titleImg;

        /// <summary>
        /// Detaches from the static DeviceHost, whose Initialized event would otherwise keep a
        /// reference to this chart, and releases the current renderer.
        /// </summary>
        private void Chart_Disposed(object sender, EventArgs e)
        {
            Disposed -= new EventHandler(Chart_Disposed);            
            DeviceHost.Initialized -= new DeviceResetHandler(OnInvalidating);
            MouseClick -= new MouseEventHandler(m_Chart_MouseClicked);
            renderer.Dispose();
        }
        /// <summary>
        /// Handler for DeviceHost.Initialized; it repaints the whole control when the shared device
        /// becomes available again.
        /// </summary>
        private void OnInvalidating()
        {
            Invalidate();
        }
        /// <summary>
        /// Subscribing only while the control has a parent keeps detached charts from being
        /// repainted by the shared host.
        /// </summary>
        private void Chart_ParentChanged(object sender, EventArgs e)
        {
            // Invalidate the whole chart after switching view from grid to splitter
            if (Parent == null)
                DeviceHost.Initialized -= new DeviceResetHandler(OnInvalidating);
            else
                DeviceHost.Initialized += new DeviceResetHandler(OnInvalidating);
        }

        /// <summary>
        /// Components are disposed on any thread, but base disposal and ClearChart run only on a
        /// single-threaded apartment thread. Any exception raised here is swallowed, so disposal
        /// does not throw to the caller.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing && (components != null))
                    components.Dispose();
                if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                {
                    base.Dispose(disposing);
                    ClearChart();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Disposes the title and every non-null curve, empties the coordinate system, curve,
        /// marker and axis collections, and removes all subscribers of the two public events.
        /// Because title becomes null, later ComputeLayout and G3Paint calls return at once.
        /// </summary>
        private void ClearChart()
        {
            if (title != null)
            {
                title.Dispose();
                title = null;
            }
            if (coordSystems != null)
            {
                coordSystems.Clear();
            }
            if (curves != null)
            {
                for (int index = 0; index < curves.Count; index++)
                {
                    if (curves.Values[index] != null)
                        curves.Values[index].Dispose();
                }
                curves.Clear();
            }
            if (markers != null)
                markers.Clear();
            if (xAxis != null)
                xAxis.Clear();
            if (yAxis != null)
                yAxis.Clear();

            // GetInvocationList returns a snapshot array, so removing each delegate while looping
            // over that array is allowed.
            if (GraphIdleEvent != null && GraphIdleEvent.GetInvocationList().Length > 0)
            {
                foreach (Delegate curDelegate in GraphIdleEvent.GetInvocationList())
                {
                    GraphIdleEvent -= (GraphIdleDelegate)curDelegate;
                }
            }
            if (ChartMouseClickedEvent != null && ChartMouseClickedEvent.GetInvocationList().Length > 0)
            {
                foreach (Delegate curDelegate in ChartMouseClickedEvent.GetInvocationList())
                {
                    ChartMouseClickedEvent -= (ChartMouseClickedDelegate)curDelegate;
                }
            }
        }
        /// <summary>
        /// The title picture starts hidden at 24 by 24 pixels; G3Paint shows and positions it once
        /// an image is set. MouseClick is wired in the constructor rather than here.
        /// </summary>
        private void InitializeComponent()
        {
            titleImg = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)(titleImg)).BeginInit();
            this.SuspendLayout();
           
            this.titleImg.BackColor = System.Drawing.Color.White;
            this.titleImg.Location = new System.Drawing.Point(0, 0);
            this.titleImg.Name = "titleImg";
            this.titleImg.Size = new System.Drawing.Size(24, 24);
            this.titleImg.TabIndex = 0;
            this.titleImg.TabStop = false;
            this.titleImg.Visible = false;

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.titleImg);
            this.Name = "Chart";
            this.Size = new System.Drawing.Size(546, 353);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_Chart_MouseMove);
            ParentChanged += new EventHandler(Chart_ParentChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Chart_MouseDown);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Chart_MouseUp);
            ((System.ComponentModel.ISupportInitialize)(titleImg)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Returns the first marker, in ascending sorting-key order, whose HitTest accepts the
        /// point, so where markers overlap the one with the lower key wins. Returns null when no
        /// marker is hit.
        /// </summary>
        private Marker GetMarkerAt(Point p)
        {
            lock (markers)
            {
                foreach (Marker marker in markers.Values)
                {
                    if (marker.HitTest(p))
                    {
                        return marker;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// If the parameter isn't null and it isn't fixed,
        /// it sets the cursor appropriately.
        /// </summary>
        private void OnMarkerMouseOver(Marker marker)
        {
            if (marker != null)
            {
                // While a marker is locked to the mouse, the cursor is left as it is.
                if (lockMarkerToMouse)
                    return;
                bool hmoveable = marker.XPositionMoveable;
                bool vmoveable = marker.YPositionMoveable;
                // Both axes moveable gives the four-way cursor, one axis gives the matching
                // two-way cursor, and a fixed marker leaves the cursor unchanged.
                if (hmoveable && vmoveable)
                    System.Windows.Forms.Cursor.Current = Cursors.SizeAll;
                else if (hmoveable || vmoveable)
                    System.Windows.Forms.Cursor.Current = hmoveable ? Cursors.SizeWE : Cursors.SizeNS;
            }
        }

        /// <summary>
        /// Hover tracking compares the marker under the cursor with HoveredOverMarker. Moving from
        /// marker A straight onto marker B raises leave on A during this event and enter on B on
        /// the next move, because one call handles only one transition.
        /// </summary>
        private void m_Chart_MouseMove(object sender, MouseEventArgs e)
        {
            lock (this)
            {
                lock (markers)
                {
                    // With no markers registered, mouse moves change nothing.
                    if (markers.Count > 0)
                    {
                        if (HoveredOverMarker == null) 
                        {
                            HoveredOverMarker = GetMarkerAt(e.Location);
                            if (HoveredOverMarker != null)
                            {                                
                                HoveredOverMarker.OnMouseEnter(HoveredOverMarker, new EventArgs());
                            }
                        }
                        else 
                        {
                            if (GetMarkerAt(e.Location) != HoveredOverMarker)
                            {
                                HoveredOverMarker.OnMouseLeave(HoveredOverMarker, new EventArgs());                              
                                HoveredOverMarker = null;
                            }
                        }

                        // A dragged marker follows the cursor position exactly and the control is
                        // repainted. Otherwise only the cursor shape is updated for whatever
                        // marker is under the pointer.
                        if (draggingMarker != null)
                        {
                            draggingMarker.ScreenPosition = e.Location;
                            OnMarkerMouseOver(draggingMarker);
                            Invalidate();
                        }
                        else
                            OnMarkerMouseOver(GetMarkerAt(e.Location));
                    }
                }
            }
        }       

        /// <summary>
        /// A marker still held in draggingMarker, such as one locked to the mouse, receives the
        /// click. Otherwise a hit test picks one, and a click on empty chart area raises
        /// ChartMouseClickedEvent instead.
        /// </summary>
        private void m_Chart_MouseClicked(object sender, MouseEventArgs e)
        {
            lock (this)
            {
                if (draggingMarker == null)
                    draggingMarker = GetMarkerAt(e.Location); // for if there only is a click.
                if (draggingMarker != null)
                    draggingMarker.OnMouseClicked(draggingMarker, e);
                else
                {
                    if (ChartMouseClickedEvent != null)
                        ChartMouseClickedEvent(this, e);
                }

                // Unless the marker is locked, the selection is released after the click, so the
                // next event starts with a fresh hit test.
                if (lockMarkerToMouse == false)
                    draggingMarker = null;
            }
        }

        /// <summary>
        /// Only the left button selects a marker, and only when none is locked. The mouse-down
        /// itself is forwarded, for any button, to whatever marker is current.
        /// </summary>
        private void Chart_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                lock (this)
                {
                    if (lockMarkerToMouse == false)
                        draggingMarker = GetMarkerAt(e.Location);
                    if (draggingMarker != null)
                        OnMarkerMouseOver(draggingMarker);
                }
            }

            lock (this)
            {
                if (draggingMarker != null)
                {
                    draggingMarker.OnMouseDown(draggingMarker, e);
                }
            }
        }

        /// <summary>
        /// Releasing the left button drops an unlocked marker before forwarding, so in that case no
        /// OnMouseUp reaches it. Other buttons, or a locked marker, still receive OnMouseUp.
        /// </summary>
        private void Chart_MouseUp(object sender, MouseEventArgs e)
        {

            if (e.Button == MouseButtons.Left)
            {
                lock (this)
                {
                    if(lockMarkerToMouse == false)
                        draggingMarker = null;
                }
            }

            lock (this)
            {
                if (draggingMarker != null)
                    draggingMarker.OnMouseUp(draggingMarker, e);
            }

        }

        /// <summary>
        /// Clears uiChanged before working, so GPaint and RenderForPrint repeat layout only if
        /// something sets the flag again during this pass. Margins start from fixed defaults (side
        /// 50, top border 10, left border 30), and a custom margin side of -1 means that side is
        /// computed.
        /// </summary>
        internal void ComputeLayout(DrawingStrategy renderer)
        {
            if (title == null)
                return;
            uiChanged = false;
            title.SetText(Textmarker);

            RebuildAxesAndSystems();
            if (showCoordSys)
            {
                int sideMargin = 50;                

                if (m_CustomMargin.Right != -1)
                    sideMargin = m_CustomMargin.Right;

                bool bottomBlank = false;

                int topBorderLength = 10;

                bottomAxisHeightMax = 5;
                topAxisHeightMax = 5;
                // With an automatic top margin, the border grows to the widest y-axis title
                // extent. A title picture taller than 10 pixels replaces that value with the
                // picture height.
                if (m_CustomMargin.Top == -1)
                {
                    foreach (Axis a in yAxis)
                    {
                        topBorderLength = Math.Max(topBorderLength, a.GetTitleExtent());
                        if (titleImg != null && 10 < titleImg.Height)
                            topBorderLength = titleImg.Height;
                    }
                }
                else
                    topBorderLength = m_CustomMargin.Top;
                // calculate maximum axis height
                foreach (Axis axis in xAxis)
                {
                    // Each x axis adjusts the running top and bottom maxima through ref
                    // parameters, starting from 5 each.
                    axis.AllocateSpace(
                    ref topAxisHeightMax, ref bottomAxisHeightMax, 5);
                    // An x axis without unit text marks the bottom as blank, which later sets the
                    // right margin to exactly sideMargin.
                    if (axis.UnitTextPosition != UnitTextPlacement.None)
                    {
                        if (m_CustomMargin.Right == -1)
                            sideMargin = Math.Max(sideMargin, axis.GetTitleExtent());
                    }
                    else
                        bottomBlank = true;
                }
                // fix the spacing
                if (bottomAxisHeightMax <= 10)
                    bottomAxisHeightMax = 10;
                else
                    bottomAxisHeightMax -= 5;

                // Together with the bottom step above: a bottom maximum of 25 becomes 20, and one
                // of 8 is raised to 10. Here a top maximum at or below topBorderLength is raised
                // to it; otherwise it is reduced by 5.
                if (topAxisHeightMax <= topBorderLength)
                    topAxisHeightMax = topBorderLength;
                else
                    topAxisHeightMax -= 5;

                // Left and right margins are settled the same way from the y axes, with the left
                // margin raised to at least leftBorderLength.
                int leftBorderLength = 30;
                if (m_CustomMargin.Left != -1)
                    leftBorderLength = m_CustomMargin.Left;

                leftAxisWidthMax = 5;
                rightAxisWidthMax = 5;

                // calculate maximum axis width
                foreach (Axis axis in yAxis)
                {
                    axis.AllocateSpace(
                    ref leftAxisWidthMax, ref rightAxisWidthMax, 5);
                }

                // fix the spacing
                if (leftAxisWidthMax <= leftBorderLength)
                    leftAxisWidthMax = leftBorderLength;
                else
                    leftAxisWidthMax -= 5;

                // Example with sideMargin 50: a right maximum of 40 becomes 50 and one of 70
                // becomes 65. If the bottom is blank, the result is 50 either way.
                if (!bottomBlank)
                {
                    if (rightAxisWidthMax <= sideMargin)
                        rightAxisWidthMax = sideMargin;
                    else
                        rightAxisWidthMax -= 5;
                }
                else
                    rightAxisWidthMax = sideMargin;
            }
            else
            {
                // With coordinate systems hidden, all margins are zero and the graph uses the
                // whole area apart from the title.
                leftAxisWidthMax = 0;
                rightAxisWidthMax = 0;
                topAxisHeightMax = 0;
                bottomAxisHeightMax = 0;
            }
            // Layout continues straight into G3Paint, which needs the margins just computed.
            G3Paint(renderer);
        }

        /// <summary>
        /// Calculates the graph rectangle and lays out the curves, markers and the title on it.
        /// </summary>
        private void G3Paint(DrawingStrategy renderer)
        {
            Rectangle cRect = renderer.Bounds;
            if (title == null)
                return;

            // The result is also stored in graphRectangle, which feeds the GraphRectangle property
            // and CalculateElementSize.
            Rectangle gRect = graphRectangle = CalculateGraphRectangle(cRect);

            // Each coordinate system with a locked aspect ratio shrinks the rectangle to its
            // aspect. A second such system is accepted only if it leaves the already adjusted
            // rectangle unchanged; otherwise an ArgumentException is thrown.
            bool hasFixedAspectRatio = false;
            foreach (var pair in coordSystems)
            {
                if (!pair.Key.AspectRatioLocked) continue;
                Rectangle newRect = pair.Key.AdjustRectToAspect(gRect);
                if (hasFixedAspectRatio && newRect != gRect)
                    throw new ArgumentException("Can't have two curves with locked aspect ratios");
                gRect = newRect;
                hasFixedAspectRatio = true;
            }

            // Axes and coordinate systems are all fitted to the final rectangle after aspect
            // adjustment, so every curve shares one plotting area.
            foreach (Axis axis in xAxis)
            {
                axis.SetScaleRange(gRect);
            }

            foreach (Axis axis in yAxis)
            {

                axis.SetScaleRange(gRect);
            }

            foreach (var pair in coordSystems)
            {
                pair.Key.ApplyBounds(gRect);
            }

            // OuterBounds now holds the graph rectangle. OverlappingMarkers uses it as the
            // viewport, and NewCoordinateSystem uses it as initial bounds.
            renderer.OuterBounds = gRect;
            // Without curves, only the placeholder curve created in CoordinateSystemsInit is laid
            // out.
            if (curves.Count == 0)
            {
                cs_Curve.RefreshLayout(renderer);
            }
            else
            {
                // Text markers and markers are laid out before the curves when curvesInFront is
                // set and after them otherwise, matching the drawing order in RenderCurves.
                if (curvesInFront)
                { 
                    RenderTextMarkerCurves(renderer);
                    lock (markers)
                    {
                        foreach (Marker marker in markers.Values)
                            marker.RefreshLayout(renderer);
                    }
                }
                lock (curves)
                {
                    foreach (Curve curve in curves.Values)
                    {
                        curve.RefreshLayout(renderer);
                    }
                }
                if (!curvesInFront) 
                { 
                    RenderTextMarkerCurves(renderer);
                    lock (markers)
                    {
                        foreach (Marker marker in markers.Values)
                            marker.RefreshLayout(renderer);
                    } 
                }
            }

            // The title is centered over the graph, with its point 5 pixels above the graph top.
            // When a top axis exists, the point moves further up by the top axis height.
            if (title.GetText() != "")
            {
                int offset = 0;
                if (HasTopAxis())
                    offset = topAxisHeightMax;

                title.SetPosition(new Point(((gRect.Left + gRect.Right) / 2), (gRect.Top - 5 - offset)));

                if (titleImg.Image != null)
                {
                    // The picture sits beside the title on the Earside side. With a header X of
                    // 200 and a title width of 81, a right ear puts the picture's left edge at 200
                    // + 81 - 40 = 241, and a left ear puts a 24-pixel picture at 200 - 40 - 24 =
                    // 136.
                    int imageX = title.GetWidth();
                    titleImg.Visible = true;
                    if (Earside == EarSide.Right)
                        titleImg.Location = new Point(title.GetHeaderPoint().X + imageX - imageX/2, gRect.Top - 5 - titleImg.Height);
                    else
                        titleImg.Location = new Point(title.GetHeaderPoint().X  - imageX/2 - titleImg.Width, gRect.Top - 5 - titleImg.Height);
                    titleImg.Update();
                    
                }
            }
            // The picture is hidden whenever no image is set, including when the title is empty.
            if (titleImg.Image == null)
                titleImg.Visible=false;
            // DoUpdateUi runs as a hook for subclasses, then ChartUpdated listeners are told that
            // a layout pass finished.
            DoUpdateUi();
           
            if (ChartUpdated != null) ChartUpdated();
        }
        /// <summary>
        /// Places the text marker of each LineCurve and BarCurve that shows one. It skips line
        /// curves without data and line curves whose marker reports it was already updated.
        /// Placement sets the marker's position in data coordinates and its target point on screen
        /// via EndXTM. It also re-enables the auto flip that HideTextMarkers turned off.
        /// </summary>
        private void RenderTextMarkerCurves(DrawingStrategy renderer)
        {
            foreach (Curve cur in curves.Values)
            {
                if (cur is LineCurve)
                {
                    if (((LineCurve)cur).TextMarkerVisible == true && !((LineCurve)cur).CurveTextMarker.GetWasUpdated() && cur.DataList.Count > 0)
                    {
                        // A marker with a fixed start keeps its target at MarkerStartPosition,
                        // converted to screen coordinates.
                        if (((LineCurve)cur).CurveTextMarker.AutoMarkerStartPosition == false)
                        {
                            CurveTextMarker textMarker = ((LineCurve)cur).CurveTextMarker;
                            Point position = cur.coordinateSystem.ToScreen(textMarker.MarkerStartPosition);
                            ((LineCurve)cur).textMarker.SetTargetPoint(position);
                            ((LineCurve)cur).CurveTextMarker.SetAutoFlip(true);
                        }
                        // With an automatic, horizontally moveable start, the label goes at the
                        // curve's first point, moved left by half the text width. If the data
                        // begins at or left of the x-axis minimum, the first tick position at the
                        // first point's Y is used instead, without the shift.
                        if (((LineCurve)cur).CurveTextMarker.AutoMarkerStartPosition == true && ((LineCurve)cur).CurveTextMarker.XPositionMoveable == true)
                        {
                            Vector3[] vertexArray = GetVertexArray(cur);
                            ((LineCurve)cur).CurveTextMarker.SetDrawPointer(false);

                            Point PosOffStartPosition;
                            Size TextDim = TextRenderer.MeasureText(((LineCurve)cur).textMarker.Text, ((LineCurve)cur).textMarker.Font);

                            if (((LineCurve)cur).DataList[0].X <= ((LineCurve)cur).CoordinateSystem.XAxis.Min)
                                PosOffStartPosition = ((LineCurve)cur).CoordinateSystem.ToScreen(new XYPoint(((LineCurve)cur).CoordinateSystem.XAxis.TicXPositions[0], ((LineCurve)cur).DataList[0].Y));
                            else
                            {
                                PosOffStartPosition = ((LineCurve)cur).CoordinateSystem.ToScreen(((LineCurve)cur).DataList[0]);
                                PosOffStartPosition.Offset(-(TextDim.Width / 2), 0);
                            }
                            // The chosen screen point is converted back to data coordinates before
                            // it is stored as the marker position.
                            XYPoint PosOffEndPoint = cur.coordinateSystem.FromScreen(PosOffStartPosition);
                            
                            ((LineCurve)cur).CurveTextMarker.RequestRedraw(true);
                            
                           if (((LineCurve)cur).CurveTextMarker.AutoMarkerPosition)
                                ((LineCurve)cur).textMarker.position = PosOffEndPoint;
                           if (((LineCurve)cur).CurveTextMarker.AutoMarkerStartPosition)
                                ((LineCurve)cur).textMarker.SetTargetPoint(EndXTM(vertexArray, PosOffStartPosition.X));
                            
                            ((LineCurve)cur).CurveTextMarker.SetAutoFlip(true);
                        }
                        else
                        {
                            // Otherwise the label searches outward from the vertex nearest the
                            // middle of the x range. It looks for a spot where a text-sized
                            // rectangle anchored at that vertex stays inside the graph and clear
                            // of other curve text markers.
                            Vector3[] vertexArray = GetVertexArray(cur);
                            bool startPointStrictFit = false;
                            ((LineCurve)cur).CurveTextMarker.SetDrawPointer(false);

                            int midIndex = MidIndex(cur);
                            int startIndex = midIndex;
                            int endIndex = midIndex;
                            int TraceIndex = midIndex;
                            
                            // The parity of the index just tried picks the direction. From a mid
                            // index of 4, the tries are 4, then 5, 3, 2, 6, 7 and 1. The search
                            // stops at the first fit, when the next index is 0 or below, or when
                            // either end of the data is reached, so a mid index of 0 places
                            // nothing.
                            while (startPointStrictFit == false)
                            {                                                                
                                if (TraceIndex <= 0)
                                    break;
                                Point PosOffset = new Point((int)vertexArray[TraceIndex].X, (int)vertexArray[TraceIndex].Y);
                                Rectangle GraphRect = new Rectangle(PosOffset, new Size( ((LineCurve)cur).CurveTextMarker.GetTextWidth(), ((LineCurve)cur).CurveTextMarker.GetTextHeight() ));
                                
                                if (!OverlappingMarkers(GraphRect,cur, renderer))
                                {
                                    XYPoint PosOff = cur.coordinateSystem.FromScreen(PosOffset);
                                    ((LineCurve)cur).CurveTextMarker.RequestRedraw(true);
                                    if (((LineCurve)cur).CurveTextMarker.AutoMarkerPosition)
                                        ((LineCurve)cur).textMarker.position = PosOff;
                                    if (((LineCurve)cur).CurveTextMarker.AutoMarkerStartPosition)
                                        ((LineCurve)cur).textMarker.SetTargetPoint(EndXTM(vertexArray, PosOffset.X));
                                    ((LineCurve)cur).CurveTextMarker.SetAutoFlip(true);
                                    startPointStrictFit = true;
                                }
                                if (TraceIndex % 2 == 0)
                                {
                                    if (startIndex == cur.DataList.Count - 1)
                                        break;
                                    startIndex += 1;
                                    TraceIndex = startIndex;
                                }
                                else
                                {
                                    if (endIndex == 0)
                                        break;
                                    endIndex -= 1;
                                    TraceIndex = endIndex;                                    
                                }
                            }
                        }

                    }
                }
                else if (cur is BarCurve && ((BarCurve)cur).TextMarkerVisible && cur.DataList.Count > 0 && cur.CoordinateSystem.XAxis.Min <= cur.dataPoints[0].X)
                {
                    // Bar curves are handled only when their first point lies at or right of the
                    // x-axis minimum. Their label starts at the first bar's X, halfway up the y
                    // axis.
                    if (((BarCurve)cur).CurveTextMarker.AutoMarkerStartPosition == false)
                    {
                        CurveTextMarker textMarker = ((BarCurve)cur).CurveTextMarker;
                        Point position = cur.coordinateSystem.ToScreen(textMarker.MarkerStartPosition);
                        ((BarCurve)cur).textMarker.SetTargetPoint(position);
                        ((BarCurve)cur).CurveTextMarker.SetAutoFlip(true);
                    }

                    Vector3[] vertexArray = GetVertexArray(cur);
                    ((BarCurve)cur).CurveTextMarker.SetDrawPointer(false);

                    Point PosOffStartPoint = StartPosBM(cur);

                    XYPoint PosOffEndPoint = cur.coordinateSystem.FromScreen(PosOffStartPoint);
                    if (((BarCurve)cur).CurveTextMarker.AutoMarkerPosition)
                        ((BarCurve)cur).textMarker.position = PosOffEndPoint;
                    if (((BarCurve)cur).CurveTextMarker.AutoMarkerStartPosition)
                        ((BarCurve)cur).textMarker.SetTargetPoint(EndXTM(vertexArray, PosOffStartPoint.X));


                    ((BarCurve)cur).CurveTextMarker.SetAutoFlip(true);
                }
            }

        }
        /// <summary>
        /// Returns the screen point at the first bar's X and at the middle of the y-axis range; for
        /// example, Y from 0 to 100 gives 50. Any type other than exactly BarCurve gets (0, 0).
        /// </summary>
        private static Point StartPosBM(Curve curve)
        {
            if (curve.GetType() != typeof(BarCurve))
                return new Point(0, 0);

            BarCurve barcurve = (BarCurve)curve;
            
            double YMin = barcurve.coordinateSystem.YAxis.Min;
            double YMax = barcurve.coordinateSystem.YAxis.Max;
            double YMidValue = (YMin + YMax) / 2;

            XYPoint inPoint = new XYPoint(barcurve.dataPoints[0].X, YMidValue);
            return curve.coordinateSystem.ToScreen(inPoint);
        }
        /// <summary>
        /// Converts the text marker's pixel size into a data-space size. It takes the difference
        /// between the data points at screen (0, 0) and at (width, height), and truncates the
        /// result to int.
        /// </summary>
        Size getTextSizeTM(LineCurve lcurve)
        {
            Size TextSize = TextRenderer.MeasureText(lcurve.textMarker.Text, lcurve.textMarker.Font);
            XYPoint p = lcurve.CoordinateSystem.FromScreen(new Point(0, 0));
            XYPoint np = lcurve.CoordinateSystem.FromScreen(new Point(TextSize.Width, TextSize.Height));
            return new Size((int)(np.X-p.X), (int)(np.Y-p.Y));
        }
        /// <summary>
        /// For bars, the array interleaves the two data lists as DataList[0], DataList2[0],
        /// DataList[1] and so on, up to the shorter list, so vertex 2i belongs to DataList[i].
        /// Other curves map DataList one to one.
        /// </summary>
        private static Vector3[] GetVertexArray(Curve cur)
        {
            if (cur is BarCurve)
            {
                BarCurve bar = (BarCurve)cur;
                Vector3[] vert = new Vector3[0];
                List<XYPoint> xy = new List<XYPoint>();
                int dataCount = Math.Min(cur.DataList.Count, bar.DataList2.Count);
                for (int i = 0; i < dataCount; i++)
                {
                    xy.Add(cur.DataList[i]);
                    xy.Add(bar.DataList2[i]);
                }
                cur.CoordinateSystem.ToVector3Points(xy, 0, ref vert);
                return vert;
            }
            else
            {
                Vector3[] vert = new Vector3[0];
                cur.CoordinateSystem.ToVector3Points(cur.DataList, 0, ref vert);
                return vert;
            }
        }

        /// <summary>
        /// Maps a screen X to a data point. Left of the first screen point or right of the last, it
        /// returns that end point converted back from screen coordinates. Inside, it returns the
        /// point that starts the segment containing x. With screen Xs 10, 20, 30, x = 25 gives
        /// dataPoints[1], and x = 20 gives dataPoints[0] because the segment test includes its
        /// right end. If no segment matches, a default XYPoint is returned.
        /// </summary>
        public XYPoint GetCurvePosition(Curve curve, int x)
        {
            Point[] screenArray = new Point[0];
            curve.CoordinateSystem.ToScreenPoints(curve.dataPoints, ref screenArray);

            if (x < screenArray[0].X)
                return curve.CoordinateSystem.FromScreen(screenArray[0]);

            int last = screenArray.Length - 1;
            if (x > screenArray[last].X)
                return curve.CoordinateSystem.FromScreen(screenArray[last]);

            for (int i = 0; i < screenArray.Length; i++)
            {
                if (x == screenArray[i].X)
                    return curve.dataPoints[i];
                if (screenArray.Length > (i + 1) && x > screenArray[i].X && x <= screenArray[i + 1].X)
                    return curve.dataPoints[i];
            }
          
            return new XYPoint();
        }

        /// <summary>
        /// Returns the index of the first vertex pair that brackets the middle of the curve's x
        /// range, or -1 for anything other than exactly LineCurve. On a logarithmic axis the middle
        /// is the geometric mean, so a first and last X of 100 and 10000 give 1000; on a linear
        /// axis it is the average. With vertex Xs 10, 50, 90, 130 and a middle at screen X 70, the
        /// result is 1.
        /// </summary>
        private static int MidIndex(Curve cur)
        {
            if (((cur.GetType()) != typeof(LineCurve))) return -1;
            Vector3[] vertexArray = GetVertexArray(cur);
            Point PosMidPoint;
            if (((LineCurve)cur).coordinateSystem.XAxis.Logarithmic)
            {
                if (!cur.dataPoints.Any())
                    Thread.Sleep(2);
                double startLoge = Math.Log10(cur.dataPoints[0].X); ;
                double endLoge = Math.Log10(cur.dataPoints[cur.DataList.Count - 1].X); ;
                double midLoge = Math.Pow(10, (startLoge + endLoge) / 2);

                var filteredXValues = new List<double>();
                var filteredYValues = new List<double>();

                try
                {
                    // another thread may be manipulating dataList right now.
                    lock (cur.dataPoints)
                    {
                        foreach (XYPoint point in cur.dataPoints)
                        {
                            filteredXValues.Add(point.X);
                            filteredYValues.Add(point.Y);
                        }
                    };
                }
                catch
                {
                    Trace.WriteLine("The data list changed while it was being read.");
                }
                XYPoint PosMid = new XYPoint(midLoge, 0);
                PosMidPoint = cur.coordinateSystem.ToScreen(PosMid);
            }
            else
            {
                if (!cur.dataPoints.Any())
                    Thread.Sleep(2);
                double startX = cur.dataPoints[0].X;
                double endX = cur.dataPoints[cur.DataList.Count - 1].X;
                double midX = (startX + endX) / 2;

                var filteredXValues = new List<double>();
                var filteredYValues = new List<double>();

                foreach (XYPoint point in cur.dataPoints)
                {
                    filteredXValues.Add(point.X);
                    filteredYValues.Add(point.Y);
                }

                XYPoint PosMid = new XYPoint(midX, 0);
                PosMidPoint = cur.coordinateSystem.ToScreen(PosMid);
            }

            // Fewer than two vertices, or no bracketing pair, gives 0.
            int subtractIndex = 0;
            foreach (Vector3 digits in vertexArray)
            {
                if (vertexArray.Length > subtractIndex + 1)
                {
                    if (digits.X <= PosMidPoint.X && vertexArray[subtractIndex + 1].X >= PosMidPoint.X)
                        return subtractIndex;
                    subtractIndex += 1;
                }
                else
                    return 0;
            }
            return 0;
        }

        /// <summary>
        /// Returns true when the candidate rectangle leaves the graph rectangle stored in
        /// OuterBounds, or when it overlaps another curve text marker. The bounds tests sit inside
        /// the marker loop, so with no markers registered the result is false.
        /// </summary>
        bool OverlappingMarkers(Rectangle TextMarkerPos, Curve curve, DrawingStrategy renderer)
       {
            Rectangle viewPort = renderer.OuterBounds;
            foreach (Marker mark in markers.Values)
            {
                if (TextMarkerPos.X < viewPort.X)
                    return true;
                else if ((TextMarkerPos.X + TextMarkerPos.Width) > (viewPort.X + viewPort.Width))
                    return true;
                else if (TextMarkerPos.Y < viewPort.Y)
                    return true;
                else if ((TextMarkerPos.Y + TextMarkerPos.Height) > (viewPort.Y + viewPort.Height))
                    return true;
                else if (mark is CurveTextMarker && mark != ((LineCurve)curve).CurveTextMarker)
                {
                    // Both rectangles are treated as centered on their points: the other marker on
                    // its screen position, and the candidate on its X and Y. Edges that only touch
                    // still count as an overlap.
                    int MarkerX = mark.CoordinateSystem.ToScreen(mark.Position).X;
                    int MarkerY = mark.CoordinateSystem.ToScreen(mark.Position).Y;
                    int MarkerWidth = mark.GetWidth();
                    int MarkerHeight = mark.GetHeight();

                    int targetLeft = MarkerX - (MarkerWidth / 2);
                    int targetTop = MarkerY - (MarkerHeight / 2);
                    int curRight = TextMarkerPos.X - (TextMarkerPos.Width / 2);
                    int curBottom = TextMarkerPos.Y - (TextMarkerPos.Height / 2);

                    if (curRight <= targetLeft + MarkerWidth && curRight + TextMarkerPos.Width >= targetLeft && curBottom <= targetTop + MarkerHeight && curBottom + TextMarkerPos.Height >= targetTop)
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns, as a screen point, the left vertex of the first pair whose X range contains
        /// TMposX. When no earlier pair matches, the last vertex is returned. So with vertex Xs 10,
        /// 50, 90, a value of 60 gives the vertex at 50 and a value of 5 gives the one at 90. An
        /// empty array gives (int.MaxValue, 0).
        /// </summary>
        private static Point EndXTM(Vector3[] vertexArray, float TMposX)
        {
            int index = 0;
            foreach (Vector3 pos in vertexArray)
            {
                if (vertexArray.GetLength(0) <= index + 1)
                    return new Point((int)pos.X, (int)pos.Y);
                else if (TMposX >= vertexArray[index].X && TMposX <= vertexArray[index + 1].X)
                    return new Point((int)(pos.X), (int)pos.Y);
                else if (index < vertexArray.GetLength(0) - 1 && TMposX > vertexArray[index].X && TMposX < vertexArray[index + 1].X)
                    return new Point((int)pos.X, (int)pos.Y);
                index++;
            }
            return new Point(int.MaxValue, 0);
        }

        /// <summary>
        /// Draws only when the renderer has a Graphics, the control has nonzero size, forcePaint
        /// has been set and the control is visible. Each caller shown sets forcePaint just before
        /// calling.
        /// </summary>
        private void DoPaint(DrawingStrategy renderer)
        {
            if (!renderer.HasGraphics)
                return;
            if (invalidRectangle || !forcePaint)
                return;
            if (!Visible)
                return;
            renderer.RenderChart(this);
        }

        /// <summary>
        /// With no curves, it draws the placeholder axes and curve clipped, prepares the axes
        /// unclipped, and draws the title. Otherwise markers are drawn first when curvesInFront is
        /// set, so curves paint over them, and last otherwise.
        /// </summary>
        internal void RenderCurves(DrawingStrategy renderer)
        {
            if (curves.Count == 0)
            {
                if (showCoordSys)
                {
                    renderer.SetClipMode = true;
                    cs_Curve.CoordinateSystem.PaintAxes(renderer);
                    renderer.SetClipMode = false;
                    cs_Curve.CoordinateSystem.PrepareAxes(renderer);
                }
                renderer.SetClipMode = true;
                cs_Curve.Draw(renderer);
                renderer.SetClipMode = false;
                title.Render(renderer);
                return;
            }
            if (curvesInFront)
            {
                lock (markers)
                {
                    foreach (Marker marker in markers.Values)
                    {
                        if (!marker.Hidden)
                            marker.Draw(renderer);
                    }
                }
            }

            renderer.SetClipMode = true;
            lock (curves)           
            {
                bool doneScale = false;

                // Curves are drawn in ascending key order, and the grid is painted just before the
                // first curve with a key of 0 or more. Keys -1, 2 and 3 draw curve -1, then the
                // grid, then curves 2 and 3. If every key is negative, the grid comes after all
                // curves.
                foreach (KeyValuePair<double, Curve> pair in curves)
                {
                    double curveZ = pair.Key;
                    Curve curve = pair.Value;

                    if (!doneScale && curveZ >= 0)
                    {
                        WhenBoxesGo(renderer);
                        doneScale = true;
                    }

                    // Hidden curves and curves without a data list are skipped, but they still
                    // count when placing the grid.
                    if (curve.DataList != null && !curve.Hidden)
                    {
                        curve.Draw(renderer);
                    }
                }
                if (!doneScale)
                {
                    WhenBoxesGo(renderer);
                }                                
            }
            if (!curvesInFront)
            {
                lock (markers)
                {
                    foreach (Marker marker in markers.Values)
                    {                       
                        if (!marker.Hidden)
                            marker.Draw(renderer);                            
                    }                               
                }
            }

            renderer.SetClipMode = false;

            // Axes are prepared after clipping is turned off, once per coordinate system.
            if (showCoordSys)
            {
                foreach (var pair in coordSystems)
                {
                    pair.Key.PrepareAxes(renderer);
                }
            }

            if (title.GetText() != "")
                title.Render(renderer);
        }

        /// <summary>
        /// Paints the axes of every coordinate system, and does so only while grid lines are
        /// switched on.
        /// </summary>
        private void WhenBoxesGo(DrawingStrategy renderer)
        { 
             if(showGridLines)
             foreach (var pair in coordSystems)
                pair.Key.PaintAxes(renderer);
        }

        /// <summary>
        /// Empty hook that G3Paint calls after each layout pass, before ChartUpdated.
        /// </summary>
        protected virtual void DoUpdateUi()
        {
        }
    }
}
