/*
 * Holds the chart's public surface and shared state: the curve and marker lists keyed by a double
 * sorting key, appearance properties, factory methods and margin math. Property setters and
 * add/remove methods mostly set uiChanged and call Invalidate, which leads the paint path to
 * repeat ComputeLayout. RebuildAxesAndSystems derives the coordinate system counts and the x and y
 * axis lists from the curves and markers. CalculateGraphRectangle subtracts the margins that
 * ComputeLayout computed from a client rectangle.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Drawing.Text;

using ZenveNo.GeneralSuiteAndModuleInterface;
using Microsoft.DirectX;
using ChartRendering;
using GdiRendering;
using DrawingStrategy = Rendering2.DrawingStrategy;
using TextRenderer2 = ZenveNo.MelleFen.TextRenderer2;

namespace ZenveNo.MelleFen
{
    public partial class Chart : UserControl
    {
        /// <summary>
        /// Sorted by key in ascending order, which is also the drawing order; AddCurve keeps the
        /// keys unique.
        /// </summary>
        private SortedList<double, Curve> curves = new SortedList<double, Curve>();
        private SortedList<double, Marker> markers = new SortedList<double, Marker>();
        private Curve cs_Curve; // the default curve where the coordinate system lies
        Rectangle coordinateRectangle;
        private Rectangle graphRectangle;
        private bool invalidRectangle;
        /// <summary>
        /// Each caller shown sets this just before DoPaint, and DoPaint draws only while it is
        /// true.
        /// </summary>
        private bool forcePaint;
        DrawingStrategy renderer;
        string Textmarker = "";
        /// <summary>
        /// Maps each coordinate system in use to the number of curves and markers that use it.
        /// RebuildAxesAndSystems rebuilds it from scratch.
        /// </summary>
        protected Dictionary<CoordinateSystem, int> coordSystems = new Dictionary<CoordinateSystem, int>();
        private List<Axis> xAxis = new List<Axis>();
        private List<Axis> yAxis = new List<Axis>();
        /// <summary>
        /// Volatile so that writes from any thread are seen by the paint path. It is cleared at the
        /// start of ComputeLayout and set by anything that needs a new layout.
        /// </summary>
        protected volatile bool uiChanged;


        /// <summary>
        /// The renderer must be set before CoordinateSystemsInit, which reads its OuterBounds
        /// through NewCoordinateSystem, and InitSecondaryRenderer may already swap it for GDI. The
        /// title is created last, and ComputeLayout returns early while title is null.
        /// </summary>
        public Chart()
        {            
            renderer = IRENDER;
            lock (this)
            {
                InitializeComponent();

                this.MouseClick +=new MouseEventHandler(m_Chart_MouseClicked);
                this.ResizeRedraw = true;
            }
            InitSecondaryRenderer();    
            CoordinateSystemsInit();
	        InitializeTitleLabel();
            Disposed += new EventHandler(Chart_Disposed);
            uiChanged = true;
        }

        public Rectangle CoordinateRectangle
        {
            get { return coordinateRectangle; }
        }

        [Browsable(true)]
        [Category("Appearance")]
        public Image TitlePicture
        {
            // Write-only; the next G3Paint shows and positions the picture.
            set { titleImg.Image = value; }
        }
  
        [Description("Title text")]
        [Category("Appearance")]
        public string TitleText
        {
            get  { return Textmarker; }
            set  
            {
                Textmarker = value;  
                uiChanged = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Padding(-1) sets all four sides to -1, which layout reads as "compute this side
        /// automatically".
        /// </summary>
        private Padding m_CustomMargin = new Padding(-1);
        [Description("Custom Margin")]
        [Category("Appearance")]
        public Padding CustomMargin
        {
            get { return m_CustomMargin; }
            set
            {
                m_CustomMargin = value; Invalidate();
            }
        }
        [Description("Title text color")]
        [Category("Appearance")]
        public Color TitleTextColor
        {
            get  { return title.GetStyle().TextColor; }
            set 
            {
                title.GetStyle().TextColor = value;
                uiChanged = true;
                Invalidate();
            }
        }

        private Font m_TitleFnt = new Font("Arial", 14, FontStyle.Regular);

        [Description("Title font")]
        [Category("Appearance")]
        public Font TitleTextFont
        {
            get { return m_TitleFnt; }
            set
            {
                m_TitleFnt = value;
                title.GetStyle().Font = m_TitleFnt;
                uiChanged = true;
                Invalidate();
            }
        }

        private bool showCoordSys = true;
        [Description("Display coordinate system")]
        [Category("Appearance")]
        public bool ShowCoordinateSystems
        {
            get { return showCoordSys; }
            set 
            { 
                showCoordSys = value;
                // Turning coordinate systems on or off also sets grid lines to the same value.
                showGridLines = value;
                UpdateUi();
            }
        }

        private bool showGridLines = true;
        [Category("Appearance")]
        [Description("Display grid lines")]
        public bool ShowGridLines
        {
            get { return showGridLines; }
            set
            {
                showGridLines = value;
                UpdateUi();
            }
        }

        private bool curvesInFront;
        [Category("Appearance")]
        [Description("Display curves in front")]
        public bool CurvesInFront
        {
            get { return curvesInFront; }
            set
            {
                curvesInFront = value;
                UpdateUi();
            }
        }

        private  bool lockMarkerToMouse;
        public Marker LockMarkerToMouse
        {
            // Returns the dragged marker only while it is locked.
            get { return lockMarkerToMouse ? draggingMarker : null; }
            set
            {
                // Any assignment first releases the current marker. Only a marker already added to
                // the chart becomes locked, so null or an unknown marker just unlocks.
                draggingMarker = null; // remove marker from mouse
                lockMarkerToMouse = false;
                if (markers.ContainsValue(value))
                {
                    lockMarkerToMouse = true;
                    draggingMarker = value;
                }
            }
        }

        public bool MarkerExist(Marker marker)
        {
            return markers.ContainsValue(marker);
        }

        public bool CurveExist(Curve curve)
        {
            foreach (Curve existing in curves.Values)
            {
                // The cast to object forces a reference comparison, ignoring any equality operator
                // defined on curve types.
                if ((object)existing == curve)
                    return true;
            }
            return false;
        }
 
        public Rectangle GraphRectangle
        {
            get { return graphRectangle; }
        }

        /// <summary>
        /// Switches between the device renderer and the GDI fallback renderer.
        /// </summary>
        public bool ForceGdiDrawing
        {
            // True for any strategy other than the device one, including the GDI fallback chosen
            // automatically.
            get { return renderer != IRENDER; }
            set
            {
                lock (this)
                {
                    if (value)
                    {
                        // Switching to GDI happens only from the device strategy, and switching
                        // back happens only when the device strategy has graphics. DoubleBuffered
                        // is on for GDI and off for the device strategy.
                        if (renderer == IRENDER && renderer != GDIRENDER)
                        {
                            renderer = GDIRENDER;

                            DoubleBuffered = true;
                            uiChanged = true;
                            Invalidate();
                        }
                    }
                    else
                    {
                        if ((IRENDER.HasGraphics) && renderer != IRENDER)
                        {
                            renderer = IRENDER;

                            DoubleBuffered = false;
                            uiChanged = true;
                            Invalidate();
                        }
                    }
                }
            }
        }

        //-------------------------Curve management---------------------------//
        /// <summary>
        /// Adds a curve to the curve list, with a sorting number just
        /// above the current maximum. 
        /// The sorting number determines the order of curves vertically,
        /// in case they overlap.
        /// </summary>
        public void AddCurve(Curve curve)
        {
            lock (curves)
            {
                // The default key is the count plus one. Keys 1 and 3 (after removing 2) give 3,
                // which collides and becomes 3.00001.
                AddCurve(curves.Count + 1, curve);               
            }
        }

        /// <summary>
        /// Adds a curve to the curve list, with the specified sorting number.
        /// The sorting number determines the order of curves vertically,
        /// in case they overlap.
        /// A very small number is added to the sorting number until there
        /// remains no collision.
        /// </summary>
        public void AddCurve(double sortingKey, Curve curve)
        {
            lock (curves)
            {
                // Each collision adds 0.00001 until the key is free, so equal requests end up in
                // insertion order.
                while (curves.ContainsKey(sortingKey))
                    sortingKey += 0.00001;
                curves.Add(sortingKey, curve);

                // A curve of exactly type LineCurve that shows a text marker gets that marker
                // registered once in markers.
                if (curve.GetType() == typeof(LineCurve))
                {
                    var lc = (LineCurve)curve;

                    if (lc.TextMarkerVisible && !MarkerExist(lc.CurveTextMarker))
                        AddMarker(lc.CurveTextMarker);
                }
            }

            uiChanged = true;

            // Auto flip is switched off for every visible line text marker; RenderTextMarkerCurves
            // turns it back on as it places each one.
            HideTextMarkers();
        }

        private void HideTextMarkers()
        {           
            foreach (Curve cur in curves.Values)
            {
                if (cur is LineCurve && ((LineCurve)cur).TextMarkerVisible)
                    ((LineCurve)cur).CurveTextMarker.SetAutoFlip(false);
            }
        }

        public void RemoveCurve(Curve curve)
        {
            if (curve != null)
            {
                lock (curves)
                {
                    // OnCurveChanged runs before removal, including for a curve that is not in the
                    // list.
                    curve.OnCurveChanged();
                    int index = curves.IndexOfValue(curve);
                    if (index >= 0)
                        curves.RemoveAt(index);
                }

                uiChanged = true;
            }
        }

        public void AddMarker(Marker marker)
        {
            // Uses the count plus one as the key, with the same collision handling as curves.
            AddMarker(markers.Count + 1, marker);            
        }

        public void AddMarker(double sortingKey, Marker marker)
        {         
            lock (markers)
            {
                while (markers.ContainsKey(sortingKey))
                    sortingKey += 0.00001;
                markers.Add(sortingKey, marker);
            }

            uiChanged = true;           

            // Text markers are placed again right away with the current renderer, not at the next
            // layout.
            RenderTextMarkerCurves(renderer);            
        }

        public void RemoveMarker(Marker marker)
        {           
            lock (markers) 
            {
                // Removing the dragged marker also releases any lock, so mouse events stop
                // reaching it.
                if (marker == draggingMarker)
                {
                    draggingMarker = null;
                    lockMarkerToMouse = false;
                }

                int index = markers.IndexOfValue(marker);
                if (index >= 0)
                    markers.RemoveAt(index);
            }

            uiChanged = true;
        }

        public void ClearAll()
        {
            // Empties both lists without disposing curves; ClearChart is the path that disposes
            // them.
            lock (curves) curves.Clear();
            lock (markers) markers.Clear();
        }

        public T NewCurve<T>()
            where T : Curve
        {
            // Matches the exact type. Each branch casts through Curve because a concrete type
            // cannot be cast straight to T. The new curve is not added to the chart.
            Type T_LineCurve = typeof(T);
            if (T_LineCurve == typeof(LineCurve))
                return (T)(Curve)new LineCurve(this);
            if (T_LineCurve == typeof(BarCurve))
                return (T)(Curve)new BarCurve(this);
            if (T_LineCurve == typeof(FilledCurve))
                return (T)(Curve)new FilledCurve(this);
            if (T_LineCurve == typeof(PointsCurve))
                return (T)(Curve)new PointsCurve(this);
            if (T_LineCurve == typeof(TextCurve))
                return (T)(Curve)new TextCurve(this);
            if (T_LineCurve == typeof(FilledCurveExtended))
                return (T)(Curve)new FilledCurveExtended(this);
            if (T_LineCurve == typeof(BoxCurve))
                return (T)(Curve)new BoxCurve(this);            
            throw new NotImplementedException("new curve type has been added but not implemented in Chart.NewCurve()");
        }

        public LineMarker NewLineMarker(bool positionMoveable, LineMarkerType lineMarkerType)
        {
            // positionMoveable becomes X moveability for MoveableX and Y moveability for
            // MoveableY; any other type throws ArgumentException.
            switch (lineMarkerType)
            {
                case LineMarkerType.MoveableX: return new LineMarker(this, lineMarkerType, positionMoveable, false);
                case LineMarkerType.MoveableY: return new LineMarker(this, lineMarkerType, false, positionMoveable);
                default: throw new ArgumentException("If you want a fixed line marker, then use a fixed marker instead.");
            }
        }

        public PointMarker NewPointMarker(bool xMovable, bool yMoveable, ContentAlignment alignment)
        {
            return new PointMarker(this, xMovable, yMoveable, alignment);
        }

        public BitmapMarker NewBitmapMarker(Bitmap bitmap, bool xMovable, bool yMoveable, ContentAlignment alignment)
        {
            return new BitmapMarker(this, bitmap, xMovable, yMoveable, alignment);
        }

        public TextMarker NewTextMarker(bool xMovable, bool yMoveable, ContentAlignment alignment)
        {
            return new TextMarker(this, xMovable, yMoveable, alignment);
        }

        public CoordinateSystem NewCoordinateSystem()
        {
            CoordinateSystem coordSys = new CoordinateSystem(this);
          
            // The new system starts with the graph rectangle from the last layout, or whatever
            // OuterBounds the current renderer holds.
            coordSys.ApplyBounds(renderer.OuterBounds);

            return coordSys;
        }

        public Axis NewAxis(bool isXAxis)
        {
            return new Axis(this, isXAxis);
        }

        public CoordinateSystem[] CoordinateSystems
        {
            get
            {
                // Returns a new array of the keys in dictionary order; the usage counts are
                // dropped.
                CoordinateSystem[] cs = new CoordinateSystem[coordSystems.Values.Count];
                coordSystems.Keys.CopyTo(cs, 0);
                return cs;
            }
        }

        public void UpdateUi()
        {
            uiChanged = true;
            Invalidate();
            // ChartUpdated fires here at once, and again after the next G3Paint.
            if (ChartUpdated != null) ChartUpdated();
        }

        /// <summary>
        /// Places the Y axes of all curves alternately on the left or right side of the chart.
        /// </summary>
        public void AutoPlaceYAxes()
        {
            // Example: take y axes A with an axis placement, B with neither axis nor text
            // placement, and C with only text placement. A goes left, B is left alone and does not
            // flip the side, and C's text goes right. Axes are taken in the order
            // RebuildAxesAndSystems sorted them.
            RebuildAxesAndSystems();

            bool left = true;
            foreach (Axis axis in yAxis)
            {
                if (axis.AxisPlacement != Placement.None)
                {
                    if (left)
                    {
                        axis.AxisPlacement = Placement.Left;
                        axis.TextPlacementSide = Placement.Left;
                    }
                    else
                    {
                        axis.AxisPlacement = Placement.Right;
                        axis.TextPlacementSide = Placement.Right;
                    }
                    axis.TextPlacement = Placement.Floating;
                    left = !left;
                }
                else if (axis.TextPlacement != Placement.None)
                {
                    if (left)
                    {
                        axis.TextPlacement = Placement.Left;
                        axis.TextPlacementSide = Placement.Left;
                    }
                    else
                    {
                        axis.TextPlacement = Placement.Right;
                        axis.TextPlacementSide = Placement.Right;
                    }
                    left = !left;
                }
            }
          
        }

        /// <summary>
        /// Runs G3Paint directly, reusing the margins from the last ComputeLayout, and does not
        /// draw. GraphIdleEvent is raised after a successful pass.
        /// </summary>
        public void InvalidateAll()
        {
            // Solve adapt new window size
            renderer.Bounds = this.ClientRectangle;
            if (this.Size.Width == 0 || this.Size.Height == 0)
            {
                invalidRectangle = true;
            }
            else
                invalidRectangle = false;

            // Actual drawing
            try
            {
                G3Paint(renderer);                                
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
        
        public void GetXAxisTicLocation(out IList<int> points)
        {
            // Requires exactly one coordinate system, as found by the last RebuildAxesAndSystems;
            // otherwise an Exception is thrown.
            if (coordSystems == null || coordSystems.Keys.Count == 0)
                throw new Exception("Cannot get x axis location if curveGraph has no coordinate system");
            if (coordSystems.Keys.Count > 1)
                throw new Exception("Cannot get x axis location if curveGraph has more than one coordinate system");
            CoordinateSystem cs = CoordinateSystems[0];
            points = cs.XAxis.TicXScreenPositions;
          
        }

        public void RenderForPrint(Graphics content, Rectangle clientRectangle)
        {
            DrawingStrategy save = renderer;

            // Prints through a temporary GDI renderer over the given Graphics, repeating layout
            // until it is stable. uiChanged is then set so the screen layout is recomputed for the
            // control's own size, and the saved renderer is restored.
            renderer = new GdiTriangleRenderer(content);  
            renderer.Bounds = clientRectangle;
            do
            {
                ComputeLayout(renderer);
            } while (uiChanged);
            forcePaint = true;
            DoPaint(renderer);
            uiChanged = true;
            renderer.Dispose();
            renderer = save;
        }

        /// <summary>
        /// Returns how much width and height the margins take from a rectangle. A 600 by 400
        /// rectangle whose graph area comes out 500 by 320 gives (100, 80).
        /// </summary>
        public Size CalculateCoordinateSpace(Rectangle initialRectangle)
        {
            ComputeLayout(renderer);
            Rectangle graphRectangle = initialRectangle;

            graphRectangle = CalculateGraphRectangle(initialRectangle);
            
            int width = initialRectangle.Width - graphRectangle.Width;
            int height = initialRectangle.Height - graphRectangle.Height;

            return new Size(width, height);
        }
        
        /// <summary>
        /// Worked example without custom margins, with one coordinate system with unit text and no
        /// top axis. A 546 by 353 client, a 20-pixel title, left 30, right 50, bottom 10 and top
        /// axis height 10 give title space max(30, 10) = 30. The graph rectangle is then at (30,
        /// 30), 466 by 303.
        /// </summary>
        private Rectangle CalculateGraphRectangle(Rectangle cRect)
        {
            RebuildAxesAndSystems();

            Rectangle gRect = cRect;           

            int titleHeight = 0;

            if (title.GetText() != null && title.GetText() != "")
            {
                if (m_CustomMargin.Top == -1)
                    titleHeight = title.GetHeight() + 5 + 5; /* spaces */
                else
                    titleHeight = m_CustomMargin.Top;
            }            
            // restrict rect by axes
            if (showCoordSys) 
            {                
                // Title space and top axis space overlap, so only the larger of the two is
                // reserved here.
                titleHeight = Math.Max(titleHeight, topAxisHeightMax);

                // find bottom label height
                if (m_CustomMargin.Bottom == -1)
                    gRect.Height -= bottomAxisHeightMax + 10;
                else
                    gRect.Height -= m_CustomMargin.Bottom;

                // find left label height                
                if (m_CustomMargin.Left == -1)
                    gRect.X += leftAxisWidthMax;
                else
                    gRect.X += m_CustomMargin.Left;

                // The right side also subtracts the left margin width, so both margins come off
                // the width. With several coordinate systems, only half the right margin is used.
                int rightBorderlength = rightAxisWidthMax;
                int rightEarWidth = leftAxisWidthMax;
                
                if (m_CustomMargin.Left != -1) rightEarWidth = m_CustomMargin.Left;
                if (m_CustomMargin.Right != -1) rightBorderlength = m_CustomMargin.Right;
                // find right label height
                if (coordSystems.Count > 1)
                    gRect.Width -= rightBorderlength / 2 + rightEarWidth;
                else if (xAxis.Count > 0 && xAxis[0].UnitTextPosition == UnitTextPlacement.None)
                {
                    // Without unit text on the first x axis, an automatic right margin gets 5
                    // extra pixels, and the left width is subtracted only for a custom left
                    // margin.
                    if (m_CustomMargin.Right == -1)
                        rightBorderlength += 5;
                    gRect.Width -= rightBorderlength;
                    if (m_CustomMargin.Left != -1)
                        gRect.Width -= rightEarWidth;
                }
                else
                    gRect.Width -= rightBorderlength + rightEarWidth;
            }

            // find top label height
            int xAxisLeagendHeight = 0;
            // A top axis adds its height again, below the title space.
            if (HasTopAxis())
                xAxisLeagendHeight = topAxisHeightMax;

            gRect.Y += titleHeight + xAxisLeagendHeight;
            gRect.Height -= titleHeight + xAxisLeagendHeight;
            
            return gRect;
        }

        protected int CalculateElementSize()
        {
            return CalculateElementSize(6);
        }

        protected int CalculateElementSize(int min)
        {
            return CalculateElementSize(min, 13);
        }

        protected int CalculateElementSize(int min, int max)
        {
            // The division is done on ints before widening. A 466 by 303 graph gives 303 / 80 = 3,
            // plus a min of 6, for 9. A 1200-pixel short side gives 15 + 6 = 21, capped at 13.
            double width = Math.Min(GraphRectangle.Width, GraphRectangle.Height) / 80 + min;
            if (width < min) return min;
            if (width > max) return max;
            return (int)width;
        }
       
        public event ChartMouseClickedDelegate ChartMouseClickedEvent;
        public event ChartUpdatedEvent ChartUpdated;

        public event GraphIdleDelegate GraphIdleEvent;

        internal ChartRenderer GetDeviceHost()
        {
            return DeviceHost;
        }

        internal bool HasMultipleCurves()
        {
            return curves.Count > 1;
        }

        internal bool IsUiChanged()
        {
            return uiChanged;
        }

        internal void SetUiChanged(bool value)
        {
            // Only true has an effect; uiChanged is cleared solely by ComputeLayout.
            if (value)
            {
                uiChanged = true;
                Invalidate();
            }
        }

        internal DrawingStrategy GetActiveRenderer()
        {
            return renderer;
        }

        internal bool HasTopAxis()
        {
            // Looks at the x axes from the last RebuildAxesAndSystems.
            foreach (Axis axis in xAxis)
            {
                if (axis.AxisPlacement == Placement.Top)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Detects which coordinate systems and axes are in use.
        /// </summary>
        internal void RebuildAxesAndSystems()
        {
            // The lists are rebuilt from scratch on every call. With no curves, only the
            // placeholder system and its axes are used, and markers are not counted.
            coordSystems.Clear();
            xAxis.Clear();
            yAxis.Clear();
            if (curves.Count == 0)
            {
                CoordinateSystem coordSys = cs_Curve.CoordinateSystem;
                coordSystems.Add(coordSys, 1);
                xAxis.Add(coordSys.XAxis);
                yAxis.Add(coordSys.YAxis);
                return;
            }

            lock (curves)
            {
                foreach (Curve curve in curves.Values)
                {
                    CoordinateSystem coordSys = curve.CoordinateSystem;
                    // Any curve on a system with a dirty axis is asked to redraw.
                    if (coordSys.XAxis.IsDirty() || coordSys.YAxis.IsDirty())
                    {
                        curve.RequestRedraw(true);
                    }

                    if (coordSystems.ContainsKey(coordSys))
                        coordSystems[coordSys]++;
                    else
                        coordSystems.Add(coordSys, 1);
                    // Axes shared by several systems are listed once.
                    if (!xAxis.Contains(coordSys.XAxis))
                       xAxis.Add(coordSys.XAxis);
                    if(!yAxis.Contains(coordSys.YAxis))
                        yAxis.Add(coordSys.YAxis);
                }
            }

            // markers
            lock (markers)
            {
                foreach (Marker marker in markers.Values)
                {
                    CoordinateSystem coordSys = marker.CoordinateSystem;
                    if (coordSys.XAxis.IsDirty() || coordSys.YAxis.IsDirty())
                    {
                        marker.RequestRedraw(true);
                    }

                    if (coordSystems.ContainsKey(coordSys))
                        coordSystems[coordSys]++;
                    else
                        coordSystems.Add(coordSys, 1);
                    if (!xAxis.Contains(coordSys.XAxis))
                       xAxis.Add(coordSys.XAxis);
                    if(!yAxis.Contains(coordSys.YAxis))
                        yAxis.Add(coordSys.YAxis);
                }
            }
            // Sorted with the default comparer for Axis, which sets the order that AutoPlaceYAxes
            // and the margin loops in ComputeLayout walk through.
            xAxis.Sort();
            yAxis.Sort();
        }

        internal void InitializeTitleLabel()
        {
            // The constructor calls this after its other setup steps; until then title is null and
            // layout returns early.
            title = new TextRenderer2(this, null);
            title.GetStyle().Font = m_TitleFnt;
            title.GetStyle().Alignment = ContentAlignment.BottomCenter;
            title.GetStyle().TextColor = Color.Black;
            title.GetStyle().FrameColor = Color.Empty;
            title.GetStyle().FillColor = Color.Empty;
            title.GetStyle().ShadowColor = Color.Empty;
        }

        EarSide earSide;
        /// <summary>
        /// Selects on which side of the title G3Paint places the title picture.
        /// </summary>
        public EarSide Earside
        {
            get { return earSide; }
            set { earSide = value; }
        }
    }
}
