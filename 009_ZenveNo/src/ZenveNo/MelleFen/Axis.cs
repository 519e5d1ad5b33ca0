using System;
using System.Windows.Forms;

using System.Drawing;
using Microsoft.DirectX;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Device = Microsoft.DirectX.Direct3D.Device;
using GeometryStream = Microsoft.DirectX.Direct3D.GraphicsStream;
using Line = Microsoft.DirectX.Direct3D.Line;

using ScaleMapping;
using Rendering2;
using Rendering.Text;
using LineAdapters;
using ChartRendering;
using Messages;
using AxisLabel = AxisLabels.AxisLabel;
using CustomAxisLabel = App.Labels.AxisLabel;


namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Defines an axis for use in a <see cref="Chart"/>
    /// </summary>
    public class Axis : IComparable<Axis>
    {
        /// <summary>
        /// Alpha 50 of 255 draws default gridlines semi-transparent over the plot.
        /// </summary>
        private static Color DefaultGridColor = Color.FromArgb(50, Color.Gray);

        private readonly Chart chart;
        
        private double minimum;
        private double maximum;
        private bool logarithmic;

        private string unitsText;
        private double unitsScale = 1;

        //These support the auto label generation process
        private readonly List<double> gridPositions = new List<double>();

        //This is used by the axis to draw itself and the graph contents includes the scaling values
        private readonly AxisTransform transform = new AxisTransform();
        //This is used by the axis to decide if it's x or y.
        private readonly bool isXAxis = true;
        private bool usePadding = true;
        private List<AxisLabel> labels = new List<AxisLabel>();
        private string labelFormat = StringResources.X3awVl9Iki(0);
        //Fonts used for drawing the axes, various colors for drawing the grids

        private TextMeasure normalText;
        private TextMeasure markedText;
        private Font normalFont = new Font(FontFamily.GenericSansSerif, 10.0f, FontStyle.Regular);
        private Font markedFont = new Font(FontFamily.GenericSansSerif, 10.0f, FontStyle.Bold);
        private int orderIndex;
        private bool marked;
        private Placement axisPlacement;
        private Placement textPlacement;
        private Placement textPlacementSide;
        private UnitTextPlacement unitTextPosition = UnitTextPlacement.OutsideCoordinate;
        /// <summary>
        /// labelOffset is overwritten by AllocateSpace, so 5 applies only before the first layout.
        /// </summary>
        private int labelOffset = 5, labelPadding = 5;
        private double floatingAxisLocation;
        private int axisPosition, textPosition;
        private List<GridLineInfo> gridLineInfos = new List<GridLineInfo>();
        private Vector3[] gridVertices = new Vector3[0];
        private readonly List<int> gridPixelPositions = new List<int>();
        private Color gridColor = DefaultGridColor;
        private readonly Vector3[] axisVertices = new Vector3[2];
        private D3DLineAdapter gridLine;
        private D3DLineAdapter axisLine;
        private UnitTextCorner unitTextCorner;

        // This value is used to enable or disable overlap compensation
        // for X axis and labels/unit text.
        private bool dirty = false;
        private Rectangle unitTextLocation = new Rectangle();
        private int staggerHeight = 0;
        private int[] labelStagger;

        #region Exposed properties
        /// <summary>
        /// Gets or sets whether overlapping labels on an x axis are staggered vertically.
        /// </summary>
        public bool UsePadding
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.usePadding; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.usePadding = value; }
        }

        /// <summary>
        /// Determines where the last unit text should be placed.
        /// Default is on the last label (UnitTextPlacement.OutsideCoordinate)
        /// </summary>
        public UnitTextPlacement UnitTextPosition
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.unitTextPosition; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.unitTextPosition = value; }
        }

        /// <summary>
        /// Gets the unit text location.
        /// </summary>
        public Rectangle UnitTextLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return unitTextLocation; }
        }

        /// <summary>
        /// This is the minimum number that will be shown by the axis.
        /// </summary>
        public double Min
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.minimum; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                // Only the stored value changes here. The pixel mapping uses it at the next
                // SetScaleRange.
                this.minimum = value;
                dirty = true;
                chart.SetUiChanged(true);
            }
        }

        /// <summary>
        /// This is the maximum number that will be shown by the axis.
        /// </summary>
        public double Max
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.maximum; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                this.maximum = value;
                dirty = true;
                chart.SetUiChanged(true);
            }
        }

        /// <summary>
        /// This flag controls whether the axis shows the specified range as linear scale (false) or as a logarithmic scale (true).  In the case of a logarithmic scale the .Min and .Max should still be expressed as regular numbers.
        /// </summary>
        public bool Logarithmic
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.logarithmic; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // When the kind actually changes, the transform is reset to the constructor's
                // neutral range 0..1 over 1 px at offset 0. This stops a range mapped under the
                // old kind being reused under the new one until SetScaleRange reconfigures it.
                if (value != logarithmic)
                    this.transform.Configure(0, 1, 1, 0);
                this.logarithmic = value;
                this.transform.Kind(this.logarithmic ? ScaleKind.Logarithmic : ScaleKind.Linear);
            }
        }

        /// <summary>
        /// This integer value is used to control where in the layout process this axis is handled.  It is used as a sorting value.
        /// </summary>
        public int OrderIndex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.orderIndex; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The dirty flag and the chart notification are set only on a real change.
                if (this.orderIndex != value)
                {
                    this.orderIndex = value;
                    dirty = true;
                    chart.SetUiChanged(true);
                }
            }
        }

        /// <summary>
        /// This string should contain a normal .NET format string for converting numbers into strings for display.
        /// </summary>
        public string LabelFormat
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.labelFormat; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.labelFormat = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsXAxis()
        {
            return isXAxis;
        }

        /// <summary>
        /// This flag controls whether the normal or marked versions of the sizing and drawing properties are to be used.
        /// </summary>
        public bool Marked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.marked; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (this.marked != value)
                {
                    this.marked = value;
                    dirty = true;
                    chart.SetUiChanged(true);
                }
            }
        }

        /// <summary>
        /// This is the font used to draw the text on the axis if <see cref="Marked"/> is false.
        /// </summary>
        public Font NormalFont
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.normalFont; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.normalFont = value;
                // The matching text entry is refreshed with the font, so measuring and drawing use
                // the new font.
                this.normalText = Chart.DeviceHost.GetFontEntry(value);
                dirty = true;
                chart.SetUiChanged(true);
            }
        }

        /// <summary>
        /// This is the font used to draw the text on the axis if <see cref="Marked"/> is true.
        /// </summary>
        public Font MarkedFont
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.markedFont; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.markedFont = value;
                this.markedText = Chart.DeviceHost.GetFontEntry(value);
                dirty = true;
                chart.SetUiChanged(true);
            }
        }

        /// <summary>
        /// This enumeration defines where the axis line should be placed by the chart.
        /// </summary>
        public Placement AxisPlacement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.axisPlacement; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.axisPlacement = value; }
        }

        /// <summary>
        /// Gets or sets the floating axis location.
        /// </summary>
        public double FloatingAxisLocation
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return floatingAxisLocation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { floatingAxisLocation = value; }
        }

        /// <summary>
        /// This enumeration defines where the axis text and ticmarks should be placed relative to the axis.
        /// </summary>
        public Placement TextPlacement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.textPlacement; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.textPlacement = value; }
        }

        /// <summary>
        /// This enumeration defines where the axis text and ticmarks should be placed relative to the axis, at the opposite side of the chart.
        /// </summary>
        public Placement TextPlacementSide
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.textPlacementSide; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.textPlacementSide = value; }
        }

        /// <summary>
        /// Corner for unit display.
        /// </summary>
        public UnitTextCorner UnitTextCorner
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.unitTextCorner; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.unitTextCorner = value; }
        }
        #endregion Exposed properties

        #region Exposed methods
        /// <summary>
        /// Sets the units string to be displayed after the last visible numeric label on the axis.
        /// </summary>
        /// <param name="unitsText">string to display as the units text</param>
        /// <param name="unitsScale">the scale factor to apply when placing the unit text relative to the nominal position of the end of the axis.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetUnits(string unitsText, double unitsScale)
        {
            this.unitsText = unitsText;
            this.unitsScale = unitsScale;
        }

        /// <summary>
        /// Sets up a gridline to appear every given number of divisions. Does not effect axis labels. Gridlines appear during <see cref="Chart.Draw">rendering</see>.
        /// </summary>
        /// <param name="min">
        /// The value corresponding to the beginning of the gridline range.
        /// </param>
        /// <param name="max">
        /// The value corresponding to the end of the gridline range.
        /// </param>
        /// <param name="intervals">
        /// For linear scales, this value represents the number of distance-equal intervals between <paramref name="min"/> and <paramref name="max"/>. For logarithmic scales it represents the number of gridlines within each order of magnitude.
        /// </param>
        /// <param name="lineStyle">Sets the type of lines to use in drawing.</param>
        /// <param name="width">Sets the relative width in pixels for the gridline width.</param>
        /// <param name="color">Sets the drawing hue for the gridline. </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAutoGrid(double min, double max, int intervals, LineStyle lineStyle, float width, Color color)
        {
            this.gridColor = color;
            if (!logarithmic)
            {
                // non-logarithmic; linear scale
                double x = min;
                // There are intervals+1 lines, and the last one is set to exactly max instead of
                // the accumulated sum, so rounding cannot leave it short. For example, 0..10 with
                // 4 intervals gives 0, 2.5, 5, 7.5, 10. With intervals <= 0 the loop does not run
                // and only max is added.
                double ticIncrement = (max - min) / intervals;
                for (int line = 0; line < intervals; line++)
                {
                    // Lines are appended, never replaced, so repeated calls accumulate.
                    // gridPositions and gridLineInfos are parallel lists, and index i of each must
                    // describe the same line.
                    gridPositions.Add(x);
                    this.gridLineInfos.Add(new GridLineInfo(color, width, lineStyle));
                    x += ticIncrement;
                }
                gridPositions.Add(max);
                this.gridLineInfos.Add(new GridLineInfo(color, width, lineStyle));
            }
            else
            {
                // logarithmic
                if (intervals > 9)
                    intervals = 9; //can't have more than 9 intervals, that's a matter of display really...
                // Log10 is undefined for zero or negative values, so the range is rejected before
                // any lines are added.
                if (min<=0)
                    throw new OverflowException();
                // Decades run from the first power of ten at or above min. For example, min 2 and
                // max 500 give rangeMin 1 and two decades, 10 and 100. Values between min and the
                // first decade get no gridlines.
                int rangeMin = (int)Math.Ceiling(Math.Log10(min));
                int rangeMax = (int)Math.Floor(Math.Log10(max)) - rangeMin + 1;
                for (int n = 0; n < rangeMax; n++)
                {
                    double nBase = Math.Pow(10, rangeMin + n);
                    double tick = nBase; //first gridline in every order of magnitude
                    if (min <= tick && tick <= max)
                    {
                        gridPositions.Add(tick);
                        this.gridLineInfos.Add(new GridLineInfo(color, width, lineStyle));
                    }
                    for (int line = 1; line < intervals; line++)
                    {
                        // Sublines are whole multiples of the decade base. With intervals 9 and
                        // base 10 they are 20..90, and they are clipped to [min, max].
                        tick = nBase + line * nBase; //subgridlines
                        if (min <= tick && tick <= max)
                        {
                            gridPositions.Add(tick);
                            this.gridLineInfos.Add(new GridLineInfo(color, width, lineStyle));
                        }
                    }
                }
            }
            // A new line entry is only fetched when the width differs from the current one.
            if (gridLine.GetWidth() != width)
                this.gridLine = Chart.DeviceHost.GetScaleEntry(width);
        }

        /// <summary>
        /// Sets up a gridline to appear every given number of divisions. Does not effect axis labels. Gridlines appear during <see cref="Chart.Draw">rendering</see>.
        /// </summary>
        /// <param name="min">
        /// The value corresponding to the beginning of the gridline range.
        /// </param>
        /// <param name="max">
        /// The value corresponding to the end of the gridline range.
        /// </param>
        /// <param name="intervals">
        /// For linear scales, this value represents the number of distance-equal intervals between <paramref name="min"/> and <paramref name="max"/>. For logarithmic scales it represents the number of gridlines within each order of magnitude.
        /// </param>
        /// <param name="lineStyle">Sets the type of lines to use in drawing.</param>
        /// <param name="width">Sets the relative width in pixels for the gridline width.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAutoGrid(double min, double max, int intervals, LineStyle lineStyle, float width)
        {
            SetAutoGrid(min, max, intervals, lineStyle, width, DefaultGridColor);
        }

        /// <summary>
        /// Sets up a gridline to appear every given number of divisions. Does not effect axis labels. Gridlines appear during <see cref="Chart.Draw">rendering</see>.
        /// </summary>
        /// <param name="min">
        /// The value corresponding to the beginning of the gridline range.
        /// </param>
        /// <param name="max">
        /// The value corresponding to the end of the gridline range.
        /// </param>
        /// <param name="intervals">
        /// For linear scales, this value represents the number of distance-equal intervals between <paramref name="min"/> and <paramref name="max"/>. For logarithmic scales it represents the number of gridlines within each order of magnitude.
        /// </param>
        /// <param name="lineStyle">Sets the type of lines to use in drawing.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAutoGrid(double min, double max, int intervals, LineStyle lineStyle)
        {
            // This overload reuses gridLine's current width. DrawGridLines reassigns gridLine per
            // group, so after a draw that is the width of the last group drawn.
            SetAutoGrid(min, max, intervals, lineStyle, this.gridLine.GetWidth(), this.gridColor);
        }

        /// <summary>
        /// Computes the intervals according to the Axis.Min and Axis.Max extents. Sets up a gridline to appear every given number of divisions. Does not effect axis labels. Gridlines appear during <see cref="Chart.Draw">rendering</see>.
        /// </summary>
        /// <param name="intervals">Defines the number of subdivided intervals of the Axis.Min, Axis.Max range of values.</param>
        /// <param name="lineStyle">Defines the type of lines to use in drawing.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAutoGrid(int intervals, LineStyle lineStyle)
        {
            SetAutoGrid(this.minimum, this.maximum, intervals, lineStyle, 1, this.gridColor);
        }

        /// <summary>
        /// Computes the intervals according to the Axis.Min and Axis.Max extents. Sets up a gridline to appear every given number of divisions. Does not effect axis labels. Gridlines appear during <see cref="Chart.Draw">rendering</see>.
        /// </summary>
        /// <param name="intervals">Defines the number of subdivided intervals of the Axis.Min, Axis.Max range of values.</param>
        /// <param name="lineStyle">sets the type of lines to use in drawing.</param>
        /// <param name="width">sets the relative width in pixels for the gridline width.</param>
        /// <param name="color">Sets the drawing hue for the gridline. </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAutoGrid(int intervals, LineStyle lineStyle, float width, Color color)
        {
            SetAutoGrid(this.minimum, this.maximum, intervals, lineStyle, width, color);
        }

        /// <summary>
        /// Computes the intervals according to the Axis.Min and Axis.Max extents. Sets up a gridline to appear every given number of divisions. Does not effect axis labels. Gridlines appear during <see cref="Chart.Draw">rendering</see>.
        /// </summary>
        /// <param name="intervals">Defines the number of subdivided intervals of the Axis.Min, Axis.Max range of values.</param>
        /// <param name="lineStyle">sets the type of lines to use in drawing.</param>
        /// <param name="width">sets the relative width in pixels for the gridline width.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetAutoGrid(int intervals, LineStyle lineStyle, float width)
        {
            SetAutoGrid(this.minimum, this.maximum, intervals, lineStyle, width, DefaultGridColor);
        }

        /// <summary>
        /// Clears a particular Gridline for this axis.
        /// </summary>
        /// <param name="position">Takes a double numeric value corresponding to a value on this axis. The gridline at the value of this parameter will be removed.</param>
        /// <example>
        /// This example clears a gridline at position 2.5.
        /// <code>this.ticChart.yAxes.First().ClearGridLine(2.5);</code>
        /// </example>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearGridLine(double position)
        {
            // The match is exact double equality, and only the first matching line is removed.
            for (int i = 0; i < gridPositions.Count; i++)
                if (gridPositions[i] == position)
                {
                    // Pixel positions are removed only when they were mapped for the current list.
                    // Otherwise they and gridVertices stay stale until the next UpdateGridVertices
                    // remaps them.
                    if (gridPixelPositions.Count == gridPositions.Count)
                        gridPixelPositions.RemoveAt(i);
                    gridPositions.Remove(gridPositions[i]);
                    gridLineInfos.Remove(gridLineInfos[i]);
                    break;
                }
        }

        /// <summary>
        /// Clears all gridlines on this axis.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearGridLines()
        {
            gridPositions.Clear();
            gridLineInfos.Clear();
            gridPixelPositions.Clear();
        }

        /// <summary>
        /// This adds generic gridlines where the individual start or stop values may not be integer fractions of each other.
        /// </summary>
        /// <param name="lineStyle">The line style for the gridline.</param>
        /// <param name="color">The color for the gridline.</param>
        /// <param name="positions">The positions to draw the gridlines specified as doubles in the axis units.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddGridLines(LineStyle lineStyle, Color color, params double[] positions)
        {
            AddGridLines(1, lineStyle, color, positions);
        }

        /// <summary>
        /// This adds generic gridlines where the individual start or stop values may not be integer fractions of each other.
        /// </summary>
        /// <param name="width">The pen width of the gridline.</param>
        /// <param name="lineStyle">The line style for the gridline.</param>
        /// <param name="color">The color for the gridline.</param>
        /// <param name="positions">The positions to draw the gridlines specified as doubles in the axis units.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddGridLines(float width, LineStyle lineStyle, Color color, params double[] positions)
        {
            this.gridColor = color;
            foreach (double x in positions)
            {
                this.gridPositions.Add(x);
                this.gridLineInfos.Add(new GridLineInfo(color, width, lineStyle));
            }
        }

        /// <summary>
        /// This adds generic gridlines where the individual start or stop values may not be integer fractions of each other.
        /// </summary>
        /// <param name="width">The pen width of the gridline.</param>
        /// <param name="lineStyle">The line style for the gridline.</param>
        /// <param name="positions">The positions to draw the gridlines specified as doubles in the axis units.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddGridLines(float width, LineStyle lineStyle, params double[] positions)
        {
            AddGridLines(width, lineStyle, DefaultGridColor, positions);
        }

        /// <summary>
        /// This adds generic gridlines where the individual start or stop values may not be integer fractions of each other.
        /// </summary>
        /// <param name="lineStyle">The line style for the gridline.</param>
        /// <param name="positions">The positions to draw the gridlines specified as doubles in the axis units.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddGridLines(LineStyle lineStyle, params double[] positions)
        {
            AddGridLines(1, lineStyle, gridColor, positions);
        }

        /// <summary>
        /// Tics are no longer supported; this method does nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("Tics are no longer supported")]
        public void ClearTics()
        {
        }

        /// <summary>
        /// Tics are no longer supported; this method does nothing.
        /// </summary>
        /// <param name="ticSize">Ignored.</param>
        /// <param name="positions">Ignored.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("Tics are no longer supported")]
        public void AddMultipleTicks(int ticSize, params double[] positions)
        {
        }

        /// <summary>
        /// Tics are no longer supported; this method does nothing.
        /// </summary>
        /// <param name="min">Ignored.</param>
        /// <param name="max">Ignored.</param>
        /// <param name="intervals">Ignored.</param>
        /// <param name="ticSize">Ignored.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("Tics are no longer supported")]
        public void AddTicks(double min, double max, int intervals, int ticSize)
        {
        }

        /// <summary>
        /// Tics are no longer supported; this method does nothing.
        /// </summary>
        /// <param name="intervals">Ignored.</param>
        /// <param name="ticSize">Ignored.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("Tics are no longer supported")]
        public void AddTicks(int intervals, int ticSize)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DrawGridLines(DrawingStrategy strategy)
        {
            // Lines are grouped by GridLineInfo so each width, colour and style combination is
            // drawn in one call. SortedDictionary with the default comparer requires GridLineInfo
            // to be comparable, and groups are drawn in key order.
            SortedDictionary<GridLineInfo, List<Vector3>> groups = new SortedDictionary<GridLineInfo, List<Vector3>>();
            // Every grid line occupies three consecutive vertices, and vertex triple x pairs with
            // gridLineInfos[x]. gridVertices and gridLineInfos must therefore be kept in step by
            // UpdateGridVertices.
            for (int x = 0; x < gridVertices.GetLength(0) / 3; x++)
            {
                GridLineInfo info = gridLineInfos[x];
                List<Vector3> vertices;
                if (!groups.TryGetValue(info, out vertices))
                {
                    vertices = new List<Vector3>();
                    groups.Add(info, vertices);
                }
                vertices.Add(gridVertices[3 * x]);
                vertices.Add(gridVertices[3 * x + 1]);
                vertices.Add(gridVertices[3 * x + 2]);
            }
            foreach (KeyValuePair<GridLineInfo, List<Vector3>> group in groups)
            {
                GridLineInfo lineInfo = group.Key;
                // Each group can have its own width, so the line entry is fetched per group, and
                // the last one is left in gridLine.
                this.gridLine = Chart.DeviceHost.GetScaleEntry(group.Key.width);
                Vector3[] points = group.Value.ToArray();
                strategy.DrawPolyline(this.gridLine, points, lineInfo.color, lineInfo.lineStyle);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DrawAxis(DrawingStrategy strategy)
        {
            // Marked selects which font entry draws the labels.
            TextMeasure textMeasure = this.marked ? this.markedText : this.normalText;
            strategy.BeginFrame();
            if (isXAxis)
            {
                this.DrawHorizontalAxis(strategy, textMeasure);
            }
            else
            {
                DrawVerticalAxis(strategy, textMeasure);
            }
            return;
        }

        /// <summary>
        /// Adds non-axis text labels on ticmarks on the axis at given positions.
        /// </summary>
        /// <param name="ticSize">WILL BE REMOVED IN NEXT RELEASE Don't use this parameter at all!</param>
        /// <param name="positions">The data coordinates at which to place the labels.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddMultipleLabels(int ticSize, params double[] positions)
        {
            foreach (double position in positions)
            {
                labels.Add(new AxisLabel(this, position));
            }
        }

        /// <summary>
        /// Adds a label at the given <paramref name="position"/> with a given <paramref name="text"/> string.
        /// </summary>
        /// <param name="position">data coordinate to position label</param>
        /// <param name="text">text to use in the label</param>
        /// <param name="ticSize">don't worry about it now</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("Tics are no longer supported, use AddCustomLabel(double, string) instead.")]
        public void AddCustomLabel(double position, string text, int ticSize)
        {
            labels.Add(new CustomAxisLabel(this, position, text));
        }

        /// <summary>
        /// Adds a label at the given <paramref name="position"/> with a given <paramref name="text"/> string.
        /// </summary>
        /// <param name="position">data coordinate to position label</param>
        /// <param name="text">text to use in the label</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddCustomLabel(double position, string text)
        {
            labels.Add(new CustomAxisLabel(this, position, text));
        }

        /// <summary>
        /// Adds tic marks and text labels at evenly spaced positions on a given ticmark distance.
        /// </summary>
        /// <param name="min">starting position</param>
        /// <param name="max">maximum position</param>
        /// <param name="intervals">number of intervals between <paramref name="min"/> and <paramref name="max"/></param>
        /// <param name="ticSize">WILL BE REMOVED IN NEXT VERSION. Don't worry about this parameter.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("Tics are no longer supported, use AddLabels(double, double, int) instead.")]
        public void AddLabels(double min, double max, int intervals, int ticSize)
        {
            AddLabels(min, max, intervals);
        }

        /// <summary>
        /// Adds tic marks and text labels at evenly spaced positions on a given ticmark distance.
        /// </summary>
        /// <param name="min">starting position</param>
        /// <param name="max">maximum position</param>
        /// <param name="intervals">number of intervals between <paramref name="min"/> and <paramref name="max"/></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddLabels(double min, double max, int intervals)
        {
            if (!logarithmic)
            {
                // linear case
                double x = min;
                // There are intervals+1 labels including both ends. Each value is the accumulated
                // sum, so the last one can differ from max by rounding. Labels are appended, not
                // replaced.
                double ticIncrement = (max - min) / intervals;
                for (int n = 0; n <= intervals; n++)
                {
                    labels.Add(new AxisLabel(this, x));
                    x += ticIncrement;
                }
            }
            else
            {
                // logarithmic
                if (intervals>10)
                    intervals=10; //can't have more than 10 labels...
                // Subtracting one makes the per-decade labels nBase..intervals x nBase. With the
                // cap this stops at 9 x nBase, so the next decade's own label is never duplicated.
                // For example, intervals 3 gives 10, 20, 100, 200.
                --intervals; //make believe the user originally wanted one less - to account for a full decade starting
                //a full decade always starts end with a label. Avoid label overlap (concatenation on 10^7 of "10000" and "5" looks very off)
                if (min <= 0)
                    throw new OverflowException();
                // Decade bounds are worked out as in SetAutoGrid, so log labels and log gridlines
                // line up on the same decades.
                int rangeMin = (int)Math.Ceiling(Math.Log10(min));
                int rangeMax = (int)Math.Floor(Math.Log10(max))-rangeMin+1;
                for (int n = 0; n < rangeMax; n++)
                {
                    double nBase = Math.Pow(10, rangeMin + n);
                    double tick = nBase; //determiner label that always appears
                    if (min <= tick && tick <= max)
                    {
                        labels.Add(new AxisLabel(this, tick));
                    }
                    for (int line = 1; line < intervals; line++)
                    {
                        tick = nBase + line * nBase;
                        if (min <= tick && tick <= max)
                        {
                            labels.Add(new AxisLabel(this, tick));
                        }
                    }
                }
            }
            // Labels change the space needed, so the layout is flagged for recomputation.
            dirty = true;
            chart.SetUiChanged(true);
        }

        /// <summary>
        /// Adds tic marks and text labels at evenly spaced positions on a given ticmark distance.
        /// </summary>
        /// <param name="intervals">number of intervals to break between the minimum and maximum.</param>
        /// <param name="ticSize">WILL BE REMOVED IN NEXT VERSION.</param>
        /// <remarks>
        /// min and max must be set before calling this method.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete("Tics are no longer supported")]
        public void AddLabels(int intervals, int ticSize)
        {
            AddLabels(this.minimum, this.maximum, intervals);
        }

        /// <summary>
        /// Adds tic marks and text labels automatically between the minimum and maximum axes.
        /// </summary>
        /// <param name="intervals">number of intervals to break between the minimum and maximum.</param>
        /// <remarks>
        /// min and max must be set before calling this method.
        /// </remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddLabels(int intervals)
        {
            AddLabels(this.minimum, this.maximum, intervals);
        }

        /// <summary>
        /// Removes all labels added by AddLabels, AddMultipleLabels and AddCustomLabel.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearLabels()
        {
            this.labels.Clear();
            // A fresh list replaces the cleared one, so labels added later start from an empty
            // list.
            this.labels = new List<AxisLabel>();
        }

        /// <summary>
        /// Implements <see cref="ZenveNo.MelleFen.Axis.CompareTo">comparing</see> function.
        /// </summary>
        /// <param name="other"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CompareTo(Axis other)
        {
            // This orders axes for layout by OrderIndex. other must be non-null.
            return this.orderIndex.CompareTo(other.orderIndex);
        }

        #endregion Exposed methods

        #region Axis implementation

        /// <summary>
        /// Creates an axis optionally as an xAxis in a <see cref="Chart"/>.
        /// </summary>
        /// <param name="parent">Chart containing this axis.</param>
        /// <param name="isXAxis">If true, axis is for the X dimension of a graph.  Y otherwise.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal Axis(Chart parent, bool isXAxis)
        {
            this.chart = parent;
            this.isXAxis = isXAxis;
            this.transform.Kind(ScaleKind.Linear);
            this.transform.Configure(0, 1, 1, 0);
            this.axisVertices[0] = new Vector3();
            this.axisVertices[1] = new Vector3();
            this.axisPlacement = isXAxis ? Placement.Bottom : Placement.Left;
            // Floating here means the effective placement falls back to axisPlacement.
            this.textPlacementSide = Placement.Floating;
            // Styles need the chart's renderer, so the constructor requires a non-null parent.
            this.InitializeStyles(parent.GetDeviceHost());

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool IsDirty()
        {
            return dirty;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetDirty(bool value)
        {
            dirty = value;
        }

        //returns the size in pixels needed for the labels

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetMaxLabelExtent()
        {
            int x = 0;
            if (isXAxis)
            {
                foreach (AxisLabel label in labels)
                {
                    // Labels sit below or above an x axis, so their height sets the space needed.
                    // An empty list gives 0.
                    x = Math.Max(x, label.GetBounds().Height);
                }
                
                return x;                
            }

            foreach (AxisLabel label in labels)
            {
                x = Math.Max(x, label.GetBounds().Width);
            }
            if (unitTextPosition == UnitTextPlacement.OutsideCoordinate)
            {
                // With OutsideCoordinate the y-axis units share the label column, so their width
                // counts toward the column.
                Rectangle r = this.MeasureUnitsText(unitsText);
                x = Math.Max(x, r.Width);
            }
            return x;
            
        }

        //this function computes the widest text - used by the text placement to the right of the chart
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetMaxLabelWidth()
        {
            int x = 0;
            foreach (AxisLabel label in labels)
            {
                x = Math.Max(x, label.GetBounds().Width);
            }

            Rectangle r = this.MeasureUnitsText(unitsText);
            x = Math.Max(x, r.Width);

            return x;
        }

        //this is the size required to fit the text labels on the axis
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetTitleExtent()
        {
            int textchecksize;
            Rectangle units_rect = this.MeasureUnitsText(unitsText);

            if (isXAxis)
            {
                //x axes need to compute the right xtravel amount to fit the last axis name, and the greatest y height
                textchecksize = units_rect.Width + 5;

                // The units text sits past the last label, which is centred on its tick, so half
                // the widest label also extends past the end. For example, units width 30 and
                // widest label 40 give 30 + 5 + 20 = 55.
                return textchecksize + GetMaxLabelWidth() / 2;
            }
            else
            {
                //y axes need to compute the right ytravel amount to fit the last axis name and the greatest x width
                textchecksize = units_rect.Height + 5;

                return textchecksize;
            }
        }

        /// <summary>
        /// Gets the scale transform.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal AxisTransform GetScale()
        {
            return transform;
        }

        /// <summary>
        /// Gets scale.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal double GetUnitsScale()
        {
            return unitsScale;
        }



        /// <summary>
        /// Sets the bounds.
        /// </summary>
        /// <param name="value">The value.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetScaleRange(Rectangle value)
        {
            if (isXAxis)
            {
                transform.Configure(minimum, maximum, value.Width, value.Left);
            }
            else
            {
                // The y mapping is reversed so that maximum lands on value.Top and minimum at the
                // bottom, because screen y grows downward. Draw code relies on ToPixel(maximum) <
                // ToPixel(minimum).
                transform.Configure(maximum, minimum, value.Height, value.Top);
            }
        }

        /// <summary>
        /// Updates the grids and labels.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UpdateGridVertices(Rectangle bounds)
        {
            if (isXAxis)
            {
                foreach (AxisLabel label in labels)
                {
                    // Labels take the axis line position as their cross coordinate, so AlignToAxis
                    // must have set axisPosition first.
                    label.SetVerticalPosition(this.axisPosition);
                }

                // Stagger is computed after labels are repositioned because it reads their X
                // positions.
                ComputeLabelStagger();
            }
            else
            {
                foreach (AxisLabel label in labels)
                {
                    label.SetHorizontalPosition(this.axisPosition);
                }
            }

            // This must run after SetScaleRange so grid values map through the current range.
            this.transform.MapValues(gridPositions, this.gridPixelPositions);

            // The array is only reallocated when the line count changes; otherwise it is
            // overwritten in place.
            if (gridVertices.Length != gridPixelPositions.Count * 3)
                this.gridVertices = new Vector3[gridPixelPositions.Count * 3];
            if (isXAxis)
            {
                int i = 0;
                int bottom = bounds.Bottom;
                foreach (int position in this.gridPixelPositions)
                {
                    // Each line is stored as zero edge, far edge, then zero edge again, which
                    // gives the three vertices per line that DrawGridLines counts on. Vertical
                    // x-axis lines run from y=0 to bounds.Bottom.
                    gridVertices[i] = new Vector3(position, 0, 0);
                    ++i;
                    gridVertices[i] = new Vector3(position, bottom, 0);
                    ++i;
                    gridVertices[i] = new Vector3(position, 0, 0);
                    ++i;
                }
            }
            else
            {
                int i = 0;
                int right = bounds.Right;
                foreach (int position in this.gridPixelPositions)
                {
                    gridVertices[i] = new Vector3(0, position, 0);
                    ++i;
                    gridVertices[i] = new Vector3(right, position, 0);
                    ++i;
                    gridVertices[i] = new Vector3(0, position, 0);
                    ++i;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        internal Placement GetEffectivePlacement()
        {
            // Precedence is textPlacementSide, then axisPlacement, then Bottom for an x axis and
            // Left for a y axis. The draw methods throw unless this gives Top or Bottom for an x
            // axis and Left or Right for a y axis.
            if (this.textPlacementSide != Placement.Floating)
                return this.textPlacementSide;
            if (this.axisPlacement != Placement.Floating)
                return this.axisPlacement;
            return this.isXAxis ? Placement.Bottom : Placement.Left;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int GetScreenPosition()
        {
            return axisPosition;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AllocateSpace(ref int top, ref int bottom, int pad)
        {
            // Text follows the axis unless placed explicitly. Space is reserved only when this
            // matches the effective placement, so a label column is not counted twice.
            Placement placement = (textPlacement == Placement.Floating ? axisPlacement : textPlacement);
            // This runs before reserving space so staggerHeight reflects the current labels.
            ComputeLabelStagger();
            if (GetEffectivePlacement() == placement)
            {
                switch (placement)
                {
                    case Placement.Top:
                    case Placement.Left:
                        // labelOffset records the running edge before this axis, which stacks
                        // successive axes. For example, top=10, extent 14, pad 5 and stagger 12
                        // give labelOffset 10 and a new top of 41.
                        labelOffset = top;
                        top += GetMaxLabelExtent() + pad + staggerHeight;
                        break;
                    case Placement.Right:
                    case Placement.Bottom:
                        labelOffset = bottom;
                        bottom += GetMaxLabelExtent() + pad + staggerHeight;
                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AlignToAxis(Axis sibling, int left, int right)
        {
            Placement axisSide;
            axisSide = axisPlacement;
            // left is the low-coordinate edge and right the high-coordinate edge of the cross
            // dimension. That is why Bottom takes right and Top takes left.
            switch (axisSide)
            {
                case Placement.Floating:
                    // A floating axis sits at floatingAxisLocation on the sibling's scale. The
                    // sibling's transform must already be configured by SetScaleRange.
                    double location = MathHelper.Clamp(floatingAxisLocation, sibling.minimum, sibling.maximum);
                    axisPosition = sibling.GetScale().ToPixel(location);
                    break;
                case Placement.Left:  
                    axisPosition = left;
                    break;
                case Placement.Right: 
                    axisPosition = right;
                    break;
                case Placement.Bottom: 
                    axisPosition = right;
                    break;
                case Placement.Top: 
                    axisPosition = left;
                    break;
            }
            Placement textSide = textPlacement;
            switch (textSide)
            {
                // Body leaves textPosition at its previous value.
                case Placement.Body: 
                    break;
                case Placement.Left: 
                    textPosition = left;
                    break;
                case Placement.Right: 
                    textPosition = right;
                    break;
                case Placement.Bottom: 
                    textPosition = right;
                    break;
                case Placement.Top: 
                    textPosition = left;
                    break;
                case Placement.Floating:
                    textPosition = axisPosition;
                    break;

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Rectangle MeasureUnitsText(string text)
        {
            // Units text is always measured with the marked font, whatever the value of Marked.
            return chart.GetActiveRenderer().MeasureTextBounds(markedText, text, ContentAlignment.TopLeft);
        }

        #endregion Axis implementation
        

        #region Style initialization

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitializeStyles(ChartRenderer renderer)
        {
            // The lock guards the four style entries being replaced together.
            lock (this)
            {
                // Both lines start at width 1, and SetAutoGrid compares against this width later.
                gridLine = renderer.GetScaleEntry(1);
                axisLine = renderer.GetScaleEntry(1);
                normalText = renderer.GetFontEntry(normalFont);
                markedText = renderer.GetFontEntry(markedFont);                
            }
        }

        #endregion Style initialization

        private void DrawHorizontalAxis(DrawingStrategy strategy, TextMeasure textMeasure)
        {
            int start = this.transform.ToPixel(minimum);
            int end = this.transform.ToPixel(maximum);
            int offset;
            ContentAlignment alignment;
            switch (GetEffectivePlacement())
            {
                case Placement.Top:
                    // Negative offset moves Top labels above the axis row, and BottomCenter
                    // anchors them from below.
                    offset = -labelOffset;
                    alignment = ContentAlignment.BottomCenter;
                    
                    break;
                case Placement.Bottom:
                    offset = labelOffset;
                    alignment = ContentAlignment.TopCenter;
                    break;
                default:
                    throw new ArgumentException(StringResources.X3awVl9Iki(6));
            }
            Rectangle r = new Rectangle();
            int i = 0;
            foreach (AxisLabel label in labels)
            {
                // Labels outside the drawn span are skipped, but i still advances so it keeps
                // indexing labelStagger in list order.
                if (label.GetPosition().X < start || label.GetPosition().X > end)
                {
                    i++;
                    continue;
                }

                string text = label.FormatText();
                r = strategy.MeasureTextBounds(textMeasure, text, alignment);
                //coordinates in internal chart are integers so cast is safe
                r.X = r.X + (int)label.GetPosition().X;
                // labelStagger is null until ComputeLabelStagger has allocated it; the null check
                // gives no offset in that case.
                r.Y = r.Y + (textPosition + offset + (labelStagger != null ? labelStagger[i] : 0));
                strategy.DrawText(textMeasure, text, alignment, r, Color.Black);
                i++;
                // Units text is placed only when the last label in the list is itself in range,
                // since i counts skipped labels too.
                if (labels.Count <= i)
                {
                    if (unitTextPosition == UnitTextPlacement.OutsideCoordinate)
                    {
                        r = strategy.MeasureTextBounds(textMeasure, unitsText, alignment);
                        // OutsideCoordinate puts the units 16 px to the right of the last label's
                        // tick, on the unstaggered row.
                        r.X = (int)label.GetPosition().X + 16;
                        r.Y = r.Y + (textPosition + offset);
                        strategy.DrawText(textMeasure, unitsText, ContentAlignment.TopLeft, r, Color.Black);
                        unitTextLocation = r;
                    }
                    else if (UnitTextPosition == UnitTextPlacement.LastLabel)
                    {
                        r = strategy.MeasureTextBounds(textMeasure, unitsText, alignment);
                        switch (this.UnitTextCorner)
                        {
                            case UnitTextCorner.TopRight:
                                // The corner margins are fixed pixel values. TopRight puts the
                                // text below the axis line and BottomRight puts it above.
                                r.X = end - r.Width - 5;
                                r.Y = axisPosition + 4;
                                break;
                            case UnitTextCorner.BottomRight:
                                r.X = end - r.Width - 7;
                                r.Y = axisPosition - r.Height - 4;
                                break;
                            default:
                                r.X = end - r.Width - 5;
                                r.Y = axisPosition - r.Height - offset;
                                break;
                        }

                        strategy.DrawText(textMeasure, unitsText, ContentAlignment.TopLeft, r, Color.Black);
                        unitTextLocation = r;
                    }
                }
            }
            strategy.EndFrame();
            axisVertices[0].X = start;
            axisVertices[1].X = end;
            axisVertices[0].Y = axisVertices[1].Y = axisPosition;
            strategy.DrawPolyline(this.axisLine, axisVertices, Color.Black, LineStyle.Continuous);
        }

        private void DrawVerticalAxis(DrawingStrategy strategy, TextMeasure textMeasure)
        {
            // top is ToPixel(maximum) because the y transform is reversed in SetScaleRange.
            int top = this.transform.ToPixel(maximum);
            int bottom = this.transform.ToPixel(minimum);
            int offset;
            ContentAlignment alignment;
            switch (GetEffectivePlacement())
            {
                case Placement.Left:
                    // For Left, the positive offset is subtracted from textPosition, putting
                    // MiddleRight-aligned text to the left of the axis.
                    offset = labelOffset;
                    alignment = ContentAlignment.MiddleRight;
                    break;
                case Placement.Right:
                    offset = -labelOffset;
                    alignment = ContentAlignment.MiddleLeft;
                    break;
                default:
                    throw new ArgumentException(StringResources.X3awVl9Iki(122));
            }
            if (labels.Count > 0)
            {
                Rectangle r = new Rectangle();
                int index = 0;
                foreach (AxisLabel label in labels)
                {
                    if (label.GetPosition().Y < top || label.GetPosition().Y > bottom)
                    {
                        continue;
                    }

                    string text = label.FormatText();
                    r = strategy.MeasureTextBounds(textMeasure, text, alignment);
                    r.X = r.X + (textPosition - offset);
                    //coordinates in internal chart are integers, so cast is safe
                    r.Y = r.Y + (int)label.GetPosition().Y;
                    strategy.DrawText(textMeasure, text, alignment, r, Color.Black);
                    // index counts only drawn labels, so the units text appears here only when
                    // every label was in range.
                    index++;
                    if (labels.Count <= index)
                    {
                        if (unitTextPosition == UnitTextPlacement.OutsideCoordinate)
                        {
                            r = strategy.MeasureTextBounds(textMeasure, unitsText, alignment);
                            r.X = r.X + (textPosition - offset);
                            // OutsideCoordinate lifts the units text fully above the top end of
                            // the axis.
                            r.Y = (r.Y + top) - r.Height;
                            strategy.DrawText(textMeasure, unitsText, ContentAlignment.TopLeft, r, Color.Black);
                            this.unitTextLocation = r;
                        }
                        else if (UnitTextPosition == UnitTextPlacement.LastLabel)
                        {
                            r = strategy.MeasureTextBounds(textMeasure, unitsText, alignment);
                            switch (this.UnitTextCorner)
                            {
                                case UnitTextCorner.BottomLeft:
                                    r.X += textPosition - offset + r.Width + labelOffset + 6;
                                    r.Y += bottom - r.Height + 4;
                                    break;
                                case UnitTextCorner.TopLeft:
                                    r.X += textPosition - offset + r.Width + labelOffset + 7;
                                    r.Y += top + r.Height - 5;
                                    break;
                                case UnitTextCorner.TopRight:
                                    r.X += textPosition - offset - r.Width - labelOffset - 6;
                                    r.Y += top + r.Height - 5;
                                    break;
                                default:
                                    // Left-side axes push the units text right by its width plus
                                    // labelOffset and labelPadding; right-side axes pull it left.
                                    if (GetEffectivePlacement() == Placement.Left)
                                        r.X += textPosition - offset + r.Width + labelOffset + labelPadding;
                                    else
                                        r.X += textPosition - offset - r.Width - labelOffset;
                                    r.Y += top + r.Height;
                                    break;
                            }

                            strategy.DrawText(textMeasure, unitsText, ContentAlignment.BottomRight, r, Color.Black);
                            unitTextLocation = r;
                        }
                    }
                }
            }
            // The axis line is drawn even when there are no labels.
            strategy.EndFrame();
            axisVertices[0].X = axisPosition;
            axisVertices[1].X = axisPosition;
            axisVertices[0].Y = top;
            axisVertices[1].Y = bottom;
            strategy.DrawPolyline(this.axisLine, axisVertices, Color.Black, LineStyle.Continuous);
        }

        public IList<int> TicXScreenPositions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                IList<int> positions = new List<int>();
                // Y axes always return an empty list.
                if (isXAxis)
                {
                    foreach (AxisLabel label in labels)
                    {
                        positions.Add(label.GetX());
                    }
                }
                return positions;
            }
        }

        public IList<double> TicXPositions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                IList<double> positions = new List<double>();
                if (isXAxis)
                {
                    foreach (AxisLabel label in labels)
                    {
                        positions.Add(label.GetValue());
                    }
                }
                return positions;
            }
        }

        /// <summary>
        /// Staggers overlapping x-axis labels. Only the first overlapping adjacent pair in list
        /// order is found, so the list is assumed to run in ascending X. From the label after that
        /// pair onward, every other label is pushed down 12 px. For example, an overlap at index 2
        /// shifts labels 3, 5, 7 and so on, and labels 0 to 2 stay on the base row. On a y axis all
        /// offsets are zero and staggerHeight is reset to 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ComputeLabelStagger()
        {
            // With padding off, no stagger array is kept and staggerHeight is 0.
            if (!UsePadding)
            {
                labelStagger = null;
                staggerHeight = 0;
                return;
            }

            // With fewer than two labels nothing can overlap, and labelStagger is not allocated
            // here.
            if (labels.Count<2)
                return;

            labelStagger = new int[labels.Count];
            for(int i=0; i < labelStagger.Length; i++)
            {
                labelStagger[i] = 0;
            }

            if (!IsXAxis())
            {
                staggerHeight = 0;
                return;
            }

            bool overlap = false;
            int overlapIndex = 0;
            for (int i = 0; i < labels.Count-1; i++)
            {
                // A label at X <= 0 is taken as not yet positioned. The scan stops there, leaving
                // all offsets at zero.
                if (labels[i].GetPosition().X <= 0)
                    return;

                int w = labels[i].GetBounds().Width;
                int currentWidth = labels[i+1].GetBounds().Width;                
                int x1 = (int)labels[i].GetPosition().X;
                int x2 = (int)labels[i+1].GetPosition().X;

                // Labels are centred on their ticks, so this compares the right edge of label i
                // with the left edge of label i+1. For example, x1=100 and w=40 give a right edge
                // of 120, while x2=115 and width 30 give a left edge of 100, so they overlap.
                if ((x1 + w / 2) > (x2 - currentWidth / 2))
                {
                    overlap = true;
                    overlapIndex = i;                    
                    // Once the extra row is used, AllocateSpace reserves it through staggerHeight.
                    staggerHeight = 12;                    
                    break;
                }
            }

            if (overlap)
            {                
                bool shift = true;
                for (int i = overlapIndex + 1; i < labelStagger.Length; i++)
                {                    
                    if (shift)
                    {                        
                        shift = false;
                        labelStagger[i] = 12;
                    }
                    else
                    {
                        shift = true;
                    }
                }
            }
        }

        //This function computes the number of axis-units per pixel
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal double GetUnitsPerPixel(double axisSize)
        {
            if (axisSize == 0.0)
                return 0.0;
            double axisRange;
            if (logarithmic)
                axisRange = Math.Abs(Math.Log10(maximum / minimum));
            else
                axisRange = Math.Abs(maximum - minimum);
            return axisRange / axisSize;
        }
    }
}
