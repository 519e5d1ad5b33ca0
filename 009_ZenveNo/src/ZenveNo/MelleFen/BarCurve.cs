/*
 * Draws a curve as vertical bars. Each data point is converted to screen pixels and becomes a
 * rectangle. Its top is the point's Y, and its other end is either the X axis baseline or the
 * matching point of the DataList2 list. UpdateGeometry feeds the rectangles to a triangle mesh as
 * two corner arrays of a ribbon, and Draw renders that mesh. The mesh is created in AttachToChart,
 * which the constructor calls, and it is recreated whenever the curve attaches to a chart. The
 * curve also owns a text marker that can be shown pointing at the middle data point.
 */
using System.Collections.Generic;
using System.Text;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Drawing;
using ZenveNo.GeneralSuiteAndModuleInterface;


namespace ZenveNo.MelleFen
{
	/// <summary>
	/// Bar Curves.
	/// </summary>
	public class BarCurve : Curve
	{
        /// <summary>
        /// Screen positions of dataPoints, refilled by ToVector2Points on each geometry update.
        /// </summary>
        private Vector2[] PointArray;
        /// <summary>
        /// Screen positions of DataList2, or zero heights at each point's X when DataList2 is
        /// empty.
        /// </summary>
        private Vector2[] YArray;
        private TriangleMeshes.TriangleMesh lines;
        private int barWidth;
        private int barOffset;
		/// <summary>
		/// Corner arrays passed to the ribbon: yArray holds each bar's left edge at the point's Y,
		/// and barArray holds the right edge at the bar's other end.
		/// </summary>
		private Vector3[] yArray, barArray;
		internal CurveTextMarker textMarker;
        private bool textMarkerVisible;
        public CurveTextMarker CurveTextMarker
        {
            get { return textMarker; }
        }
        public bool TextMarkerVisible
        {
            get { return textMarkerVisible; }
            set
            {
                // Only a real change adds or removes the marker, so a repeated set never adds it
                // to the parent twice.
                if (textMarkerVisible != value)
                {
                    textMarkerVisible = value;
                    if (textMarkerVisible)
                    {
                        textMarker.SetAutoFlip(false);
                        parent.AddMarker(textMarker);
                    }
                    else
                    {
                        parent.RemoveMarker(textMarker);
                    }
                }
            }
        }

		public override Color Color
		{
			get { return color; }
			set
			{
				color = value;
				textMarker.TextColor = value;
                textMarker.FillColor = Color.Transparent;
				uiChanged = true;
			}
		}
        public int BarWidth
        {
            get
            {
                return barWidth;
            }
            set
            {
                barWidth = value;
            }
        }
        public int BarOffset
		{
			set
			{
                barOffset = value;
            }
            get
            {
                return barOffset;
            }
		}
        public override CoordinateSystem CoordinateSystem
        {
            get { return coordinateSystem; }
            set
            {
                coordinateSystem = value;
                textMarker.CoordinateSystem = value;
            }
        }
        private IList<XYPoint> barChartYData;
        /// <summary>
        /// Use the data of this member for showing a bar chart. The DataList is still used for X axis data
        /// </summary>
		public IList<XYPoint> DataList2
        {
            get
            {
                // The list is created on first use. The UI is marked changed because callers get
                // the live list and may edit it.
                lock (this)
                {
                    if (barChartYData == null)
                    {
                        barChartYData = new List<XYPoint>(256);
                    }
                }
                uiChanged = true;
                return barChartYData;
            }
            set
            {
                lock (this)
                {
                    barChartYData = value;
                    uiChanged = true;
                }
            }
        }
		internal BarCurve(Chart parent) : base(parent, CurveType.Bars)
		{
			PointArray = new Vector2[0];
			YArray = new Vector2[0];
			barWidth = 10;
			textMarker = new CurveTextMarker(parent, false, false, ContentAlignment.TopCenter);
			textMarker.Tag = this;
			textMarker.Position = new XYPoint(40, -0.5);
            textMarker.SetDrawPointer(true);
            textMarker.Text = Messages.StringResources.GetString(238);
			textMarker.ShadowSize = 3;
			AddDisposable(textMarker);
            AttachToChart(parent);
        }

		internal override void UpdateGeometry(Rendering2.DrawingStrategy drawingStrategy)
		{
            lines.fillColor = color;
            coordinateSystem.ToVector2Points(dataPoints, ref PointArray);
			if (PointArray.Length == 0)
				return;
            // Both corner arrays are reallocated together, and only when the point count changes.
            if (yArray == null || yArray.Length != PointArray.Length)
            {
                yArray = new Vector3[PointArray.Length];
                barArray = new Vector3[PointArray.Length];
            }
            float halfWidth = barWidth / 2f;
			int index = 0;
            int baseline = coordinateSystem.XAxis.GetScreenPosition();
			if (barChartYData != null && barChartYData.Count > 0)
			{
                coordinateSystem.ToVector2Points(barChartYData, ref YArray);
                // A baseline of -1 signals that bar ends come from DataList2 rather than from the
                // axis.
                baseline = -1;
			}
			else
			{
				if (YArray.Length != PointArray.Length)
				{
					YArray = new Vector2[PointArray.Length];
				}
				int idx = 0;
                foreach (Vector2 point in PointArray)
				{
                    // Zero heights make baseline minus Y equal the axis baseline itself.
                    YArray[idx++] = new Vector2(point.X, 0f);
				}
			}

            foreach (Vector2 pixelPoint in PointArray)
			{
                float xCoordinate = pixelPoint.X + barOffset;
                float yLowerCoordinate = pixelPoint.Y;
                // With barWidth 10 and barOffset 2, a point at x = 100 gives a bar from x = 97 to
                // x = 107.
                yArray[index] = new Vector3(xCoordinate - halfWidth, yLowerCoordinate, 0f);
                if (baseline != -1)
				{
                    barArray[index] = new Vector3(xCoordinate + halfWidth, baseline - YArray[index].Y, 0f);
				}
				else
				{
                    // Points beyond the end of DataList2 end at the axis baseline.
                    barArray[index] = new Vector3(xCoordinate + halfWidth, index < YArray.Length ? YArray[index].Y : coordinateSystem.XAxis.GetScreenPosition(), 0f);

				}

				index++;
			}

            lines.AddRibbon(yArray, barArray);

            if (TextMarkerVisible)
            {
                // The marker points at the middle data point; with 5 points it targets index 2.
                int dataIndex = DataList.Count / 2;
                Point screenPoint = coordinateSystem.ToScreen(dataPoints[dataIndex]);
                textMarker.SetTargetPoint(screenPoint);
            }
        }

		internal override void Draw(Rendering2.DrawingStrategy drawingStrategy)
		{
			// Nothing is rendered when the last update produced no points.
			if (PointArray.Length == 0)
				return;
			lines.Render(drawingStrategy);
		}

        internal override void AttachToChart(Chart parent)
        {
            ChartRendering.ChartRenderer renderer = parent.GetDeviceHost();
            // Any previous mesh is taken out of the disposables before a new one is built on this
            // chart's graphics device, so only the current mesh is disposed with the curve.
            RemoveDisposable(lines);
            lines = new TriangleMeshes.TriangleMesh(renderer.GraphicsDevice);
			AddDisposable(lines);
            base.AttachToChart(parent);
        }

		internal override void OnCurveChanged()
		{
			parent.RemoveMarker(textMarker);
        }

		protected override void DoDispose()
		{
			// After base disposal, the arrays are dropped and the owned marker and mesh are
			// released.
			base.DoDispose();

			PointArray = null;
			YArray = null;
			textMarker.Dispose();
			RemoveDisposable(lines);
        }
	}
}
