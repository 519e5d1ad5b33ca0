/*
 * Draws a band between the first and last of several XY data lists, each also drawn as its own
 * line curve, with a fill that is either a shaded FilledCurve, vertical or horizontal bars in a
 * triangle mesh, or tilted line segments. Initialize binds the lists to child LineCurve and
 * FilledCurve objects. UpdateGeometry maps the two bounding lists through the coordinate system,
 * decides whether anything changed, and builds the chosen fill; Draw renders that fill and then
 * the line curves. Bar and tilted fills come from cutting horizontal or sloped lines against the
 * piecewise-linear bounds and keeping only pieces whose midpoints lie between them. A lock on
 * syncRoot guards data replacement, the rebuild decision and drawing of tilted lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using Rendering2;
using ZenveNo.GeneralSuiteAndModuleInterface;
using Microsoft.DirectX;
using ChartRendering;
using TriangleMeshes;

using LineAdapters;
namespace ZenveNo.MelleFen
{
	public class FilledCurveExtended : Curve
	{
		/// <summary>
		/// Chosen through the set-only Fill property; TiltedBars is drawn as separate polylines
		/// while VerticalBars and HorizontalBars share the triangle mesh.
		/// </summary>
		public enum FillType
		{
			VerticalBars,
			HorizontalBars,
			Shaded,
			TiltedBars,
			None
		}

		/// <summary>
		/// Line y = Slope * x + Intercept.
		/// </summary>
		private struct LineEquation
		{
			public float Slope;

			public float Intercept;
		}

		private struct LineSegment
		{
			public float X1;

			public float Y1;

			public float X2;

			public float Y2;
		}

		/// <summary>
		/// Mapped points of the bounding list whose middle point has the larger Y; lowerPoints
		/// holds the other bound. Both are refilled by ToVector2Points on each rebuild.
		/// </summary>
		private Vector2[] upperPoints;

		private Vector2[] lowerPoints;

		private TriangleMesh triangleMesh;

		private Vector3[] barStartVertices;

		private Vector3[] barEndVertices;

		private List<XYPoint>[] lineCurveData;

		private bool dataChanged;

		private LineCurve[] lineCurves;

		private FilledCurve filledCurve;

		private D3DLineAdapter lineAdapter;

		/// <summary>
		/// Reused between rebuilds and only grown; tiltedLineCount tells how many leading entries
		/// are current, so Draw ignores entries left from a longer earlier build.
		/// </summary>
		private Vector3[][] tiltedLines;

		private int tiltedLineCount;

		private XYPoint middlePoint;

		private Rectangle lastViewport;

		private float lineWidth;

		private float barWidth;

		private float offset;

		private float distance;

		private FillType fillType;

		private float tiltedSlope;

		/// <summary>
		/// Together with lastViewport and resized, kept so UpdateGeometry can skip a rebuild when
		/// the Y axis minimum, the drawing bounds and the size are unchanged.
		/// </summary>
		private double lastYAxisMin;

		private bool resized;

		private object syncRoot = new object();

		/// <summary>
		/// Copy of each data list taken at the last UpdateGeometry, compared point by point to
		/// detect a real change in content.
		/// </summary>
		private List<XYPoint>[] previousLineCurveData;

		public override Color Color
		{
			get
			{
				return color;
			}
			set
			{
				if (color != value)
				{
					color = value;
					if (filledCurve != null)
					{
						// The shaded fill gets the same color at alpha 60 while the line curves
						// get it unchanged; the bar mesh is set opaque in UpdateGeometry.
						filledCurve.Color = Color.FromArgb(60, value);
					}
					if (lineCurves != null)
					{
						LineCurve[] array = lineCurves;
						foreach (LineCurve lineCurve in array)
						{
							lineCurve.color = value;
						}
					}
					uiChanged = true;
				}
			}
		}

		public float BarWidth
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

		/// <summary>
		/// For vertical bars, the gap from the first X to the first bar; for horizontal bars, the
		/// absolute Y the position sequence starts from. Tilted bars don't use it.
		/// </summary>
		public float Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		/// <summary>
		/// Step between bars; for tilted bars it is the perpendicular spacing between lines. It
		/// must be positive, or the position loops never end.
		/// </summary>
		public float Distance
		{
			get
			{
				return distance;
			}
			set
			{
				distance = value;
			}
		}

		public FillType Fill
		{
			set
			{
				fillType = value;
			}
		}

		public float LineWidth
		{
			get
			{
				return lineWidth;
			}
			set
			{
				// Only forwarded to the line curves; lineAdapter, used for tilted lines, is taken
				// from lineWidth when AttachToChart runs.
				lineWidth = value;
				if (lineCurves != null)
				{
					LineCurve[] array = lineCurves;
					foreach (LineCurve lineCurve in array)
					{
						lineCurve.LineWidth = lineWidth;
					}
				}
			}
		}

		public float TiltedSlope
		{
			get
			{
				return tiltedSlope;
			}
			set
			{
				tiltedSlope = value;
			}
		}

		public override CoordinateSystem CoordinateSystem
		{
			get
			{
				return coordinateSystem;
			}
			set
			{
				coordinateSystem = value;
				if (filledCurve != null)
				{
					filledCurve.coordinateSystem = value;
				}
				if (lineCurves != null)
				{
					LineCurve[] array = lineCurves;
					foreach (LineCurve lineCurve in array)
					{
						if (lineCurve != null)
						{
							lineCurve.CoordinateSystem = value;
						}
					}
				}
			}
		}

		/// <summary>
		/// datalists must be a List&lt;XYPoint&gt;[] at run time for the cast to succeed and must
		/// hold at least nbCurves lists. The lock is taken again inside the LineCurveData setter,
		/// which Monitor allows on the same thread. The shaded fill is bound only when there are at
		/// least two lists.
		/// </summary>
		public void Initialize(int nbCurves, CoordinateSystem cs, IList<XYPoint>[] datalists)
		{
			object obj = syncRoot;
			Monitor.Enter(obj);
			try
			{
				LineCurveData = (List<XYPoint>[])(object)datalists;
				lineCurves = new LineCurve[nbCurves];
				for (int i = 0; i < nbCurves; i++)
				{
					LineCurve lineCurve = new LineCurve(parent);
					AddDisposable(lineCurve);
					lineCurve.DataList = lineCurveData[i];
					lineCurve.LineWidth = lineWidth;
					lineCurves[i] = lineCurve;
				}
				filledCurve = new FilledCurve(parent);
				AddDisposable(filledCurve);
				if (lineCurveData.Length >= 2)
				{
					filledCurve.DataList = lineCurveData[0];
					filledCurve.DataList2 = lineCurveData[lineCurveData.Length - 1];
				}
				CoordinateSystem = cs;
				uiChanged = true;
			}
			finally
			{
				Monitor.Exit(obj);
			}
		}

		public List<XYPoint>[] LineCurveData
		{
			get
			{
				// Reading marks the UI as changed, and UpdateGeometry reads through this property
				// several times, so every pass that gets past its null and empty checks sets
				// uiChanged.
				uiChanged = true;
				return lineCurveData;
			}
			set
			{
				object obj = syncRoot;
				Monitor.Enter(obj);
				try
				{
					lineCurveData = value;
					if (lineCurves != null && value != null)
					{
						for (int i = 0; i < lineCurves.Length; i++)
						{
							// Assumes value holds at least as many lists as there are line curves.
							lineCurves[i].dataPoints = lineCurveData[i];
						}
					}
					// This only allows a rebuild; UpdateGeometry still compares contents with its
					// snapshot before rebuilding for data.
					dataChanged = true;
					uiChanged = true;
				}
				finally
				{
					Monitor.Exit(obj);
				}
			}
		}

		internal FilledCurveExtended(Chart parent)
			: base(parent, CurveType.FilledExtended)
		{
			upperPoints = new Vector2[0];
			lowerPoints = new Vector2[0];
			dataChanged = true;
			tiltedLines = new Vector3[0][];
			middlePoint = new XYPoint(0.0, 0.0);
			lastViewport = new Rectangle(0, 0, 0, 0);
			lineWidth = 0.5f;
			barWidth = 0.25f;
			offset = 5f;
			distance = 10f;
			tiltedSlope = 1f;
			syncRoot = new object();
			AttachToChart(parent);
			// Each parent resize marks resized, which the next rebuilding UpdateGeometry consumes
			// and clears.
			parent.Resize += OnParentResize;
		}

		private void OnParentResize(object sender, EventArgs e)
		{
			resized = true;
		}

		internal override void UpdateGeometry(DrawingStrategy drawingStrategy)
		{
			object obj = syncRoot;
			Monitor.Enter(obj);
			try
			{
				// Nothing is built without points in both the first and last list, which bound the
				// fill.
				if (lineCurveData == null || lineCurveData.Length == 0 || lineCurveData[0].Count == 0 || lineCurveData[LineCurveData.Length - 1].Count == 0)
				{
					return;
				}
				// Both bounding curves must start at the same X, within 0.001, and hold as many
				// points. If they don't, nothing is rebuilt and the previous geometry stays.
				if (Math.Abs(lineCurveData[0][0].X - lineCurveData[LineCurveData.Length - 1][0].X) > 0.001 || lineCurveData[0].Count != lineCurveData[LineCurveData.Length - 1].Count)
				{
					return;
				}
				bool flag = false;
				// flag becomes true when the list count, any list's length or any point differs
				// from the snapshot.
				if (previousLineCurveData == null || previousLineCurveData.Length != lineCurveData.Length)
				{
					flag = true;
				}
				else
				{
					for (int i = 0; i < previousLineCurveData.Length; i++)
					{
						if (flag)
						{
							break;
						}
						if (previousLineCurveData[i].Count != lineCurveData[i].Count)
						{
							flag = true;
							break;
						}
						for (int j = 0; j < previousLineCurveData[i].Count; j++)
						{
							if (!previousLineCurveData[i][j].Equals(lineCurveData[i][j]))
							{
								flag = true;
								break;
							}
						}
					}
				}
				// The snapshot is retaken on every pass that reaches here, even when nothing
				// changed.
				previousLineCurveData = new List<XYPoint>[lineCurveData.Length];
				for (int k = 0; k < lineCurveData.Length; k++)
				{
					previousLineCurveData[k] = new List<XYPoint>(lineCurveData[k]);
				}
				middlePoint = lineCurveData[0][lineCurveData[0].Count / 2];
				// Any change in the rectangle returned by OuterBounds forces a rebuild.
				bool flag2 = drawingStrategy.OuterBounds.X != lastViewport.X || drawingStrategy.OuterBounds.Y != lastViewport.Y || drawingStrategy.OuterBounds.Width != lastViewport.Width || drawingStrategy.OuterBounds.Height != lastViewport.Height;
				lastViewport = drawingStrategy.OuterBounds;
				// Skips the rebuild unless the data was marked changed and really differs, the Y
				// axis minimum moved, the chart was resized or the bounds changed. dataChanged is
				// cleared either way, so a mark without a content change is dropped.
				bool flag3 = !(dataChanged && flag) && lastYAxisMin.Equals(coordinateSystem.YAxis.Min) && !resized && !flag2;
				dataChanged = false;
				if (flag3)
				{
					return;
				}
				lastYAxisMin = coordinateSystem.YAxis.Min;
				resized = false;
				List<XYPoint> list = LineCurveData[LineCurveData.Length - 1];
				List<XYPoint> list2 = lineCurveData[0];
				// Bars are drawn opaque, unlike the alpha 60 shaded fill.
				triangleMesh.fillColor = Color.FromArgb(255, color);
				// The last list is mapped as the upper bound first; if its Y at the middle index
				// is smaller than the first list's, both are mapped again swapped. Example: middle
				// Y 20 for the last list and 50 for the first causes the swap.
				coordinateSystem.ToVector2Points(list, ref upperPoints);
				coordinateSystem.ToVector2Points(list2, ref lowerPoints);
				int num = upperPoints.Length / 2;
				if (upperPoints[num].Y < lowerPoints[num].Y)
				{
					coordinateSystem.ToVector2Points(list2, ref upperPoints);
					coordinateSystem.ToVector2Points(list, ref lowerPoints);
				}
			}
			finally
			{
				Monitor.Exit(obj);
			}
			// Fill geometry is built after the lock is released; at least two points per bound are
			// needed so every interpolation has a segment.
			if (upperPoints.Length >= 2 && lowerPoints.Length >= 2)
			{
				FillType fill = fillType;
				switch (fill)
				{
				case FillType.VerticalBars:
					BuildVerticalBars();
					break;
				case FillType.HorizontalBars:
					BuildHorizontalBars();
					break;
				case FillType.TiltedBars:
					BuildTiltedBars();
					break;
				case FillType.Shaded:
					filledCurve.UpdateGeometry(drawingStrategy);
					break;
				case FillType.None:
					break;
				}
				LineCurve[] array = lineCurves;
				foreach (LineCurve lineCurve in array)
				{
					lineCurve.UpdateGeometry(drawingStrategy);
				}
			}
		}

		protected override void DoDispose()
		{
			base.DoDispose();
			lineCurves = null;
			filledCurve = null;
			barEndVertices = null;
			barStartVertices = null;
		}

		private List<float> GetVerticalBarPositions()
		{
			List<float> list = new List<float>();
			// Positions start offset past the first upper X and step by distance, stopping before
			// the end of either bound. Example: upper X from 0 to 40, offset 5, distance 10 gives
			// 5, 15, 25, 35.
			float num = upperPoints[0].X + offset;
			while (num < upperPoints[upperPoints.Length - 1].X && num < lowerPoints[lowerPoints.Length - 1].X)
			{
				list.Add(num);
				num += distance;
			}
			return list;
		}

		private IEnumerable<float> GetHorizontalBarPositions(float min, float max)
		{
			List<float> list = new List<float>();
			// Starts at offset in absolute Y and keeps values strictly between min and max.
			// Example: min 12, max 40, offset 5, distance 10 gives 15, 25, 35.
			float num = offset;
			while (num < max)
			{
				if (num > min)
				{
					list.Add(num);
				}
				num += distance;
			}
			return list;
		}

		/// <summary>
		/// Returns one {x, upper Y, lower Y} triple per bar position. The indices i and num are not
		/// reset between positions, which works because positions rise. Each scan moves past the
		/// bracketing point and steps back one so points i and i + 1 surround x, then interpolates.
		/// Example: upper (0,10) and (10,30) with x = 5 gives i = 0 and Y = 10 + 5/10 * 20 = 20.
		/// </summary>
		private float[][] GetVerticalBarBounds()
		{
			List<float> list = GetVerticalBarPositions();
			float[][] array = new float[list.Count][];
			int i = 0;
			int num = 0;
			for (int j = 0; j < list.Count; j++)
			{
				float num2 = list[j];
				while (num2 > upperPoints[i].X && i < upperPoints.Length)
				{
					i++;
				}
				if (i > 0)
				{
					i--;
				}
				while (num2 > lowerPoints[num].X && num < lowerPoints.Length)
				{
					num++;
				}
				if (num > 0)
				{
					num--;
				}
				float x = upperPoints[i].X;
				float y = upperPoints[i].Y;
				float x2 = upperPoints[i + 1].X;
				float y2 = upperPoints[i + 1].Y;
				float num3 = y + (num2 - x) / (x2 - x) * (y2 - y);
				float x3 = lowerPoints[num].X;
				float y3 = lowerPoints[num].Y;
				float x4 = lowerPoints[num + 1].X;
				float y4 = lowerPoints[num + 1].Y;
				float num4 = y3 + (num2 - x3) / (x4 - x3) * (y4 - y3);
				array[j] = new float[3]
				{
					num2,
					num3,
					num4
				};
			}
			return array;
		}

		private void BuildVerticalBars()
		{
			// Each bar gets two opposite corners: upper Y at x minus half the width and lower Y at
			// x plus half. Example: barWidth 0.25 and x = 5 give X from 4.875 to 5.125.
			float num = barWidth / 2f;
			float[][] array = GetVerticalBarBounds();
			barStartVertices = new Vector3[array.Length];
			barEndVertices = new Vector3[array.Length];
			for (int i = 0; i < array.Length; i++)
			{
				float[] array2 = array[i];
				float num2 = array2[0];
				float x = num2 - num;
				float x2 = num2 + num;
				float y = array2[1];
				float y2 = array2[2];
				barStartVertices[i] = new Vector3(x, y, 0f);
				barEndVertices[i] = new Vector3(x2, y2, 0f);
			}
			triangleMesh.AddRibbon(barStartVertices, barEndVertices);
		}

		private void BuildHorizontalBars()
		{
			float num = barWidth / 2f;
			// Lines range between the highest upper Y and the lowest lower Y; each is cut into
			// pieces lying between the bounds, and each piece becomes a bar barWidth tall centered
			// on its Y.
			float num2 = float.MinValue;
			float num3 = float.MaxValue;
			foreach (Vector2 vector in upperPoints)
			{
				if (vector.Y > num2)
				{
					num2 = vector.Y;
				}
			}
			foreach (Vector2 vector2 in lowerPoints)
			{
				if (vector2.Y < num3)
				{
					num3 = vector2.Y;
				}
			}
			IEnumerable<float> positions = GetHorizontalBarPositions(num3, num2);
			List<LineSegment> list = new List<LineSegment>();
			foreach (float item in positions)
			{
				list.AddRange(GetSegmentsBetweenCurves(0f, item));
			}
			barStartVertices = new Vector3[list.Count];
			barEndVertices = new Vector3[list.Count];
			for (int i = 0; i < list.Count; i++)
			{
				LineSegment segment = list[i];
				float x1 = segment.X1;
				float x2 = segment.X2;
				// Y1 serves both corners because the segments are horizontal.
				float num4 = segment.Y1 + num;
				float num5 = segment.Y1 - num;
				barStartVertices[i] = new Vector3(x1, num4, 0f);
				barEndVertices[i] = new Vector3(x2, num5, 0f);
			}
			triangleMesh.AddRibbon(barStartVertices, barEndVertices);
		}

		private void BuildTiltedBars()
		{
			List<LineSegment> list = GetTiltedSegments();
			// Reallocated only when too short.
			if (tiltedLines.Length < list.Count)
			{
				tiltedLines = new Vector3[list.Count][];
				for (int i = 0; i < tiltedLines.Length; i++)
				{
					tiltedLines[i] = new Vector3[2];
				}
			}
			for (int j = 0; j < list.Count; j++)
			{
				LineSegment segment = list[j];
				tiltedLines[j][0] = new Vector3(segment.X1, segment.Y1, 0f);
				tiltedLines[j][1] = new Vector3(segment.X2, segment.Y2, 0f);
			}
			tiltedLineCount = list.Count;
		}

		private static LineEquation GetLineEquation(LineSegment segment)
		{
			LineEquation result = default(LineEquation);
			// A vertical segment, with X1 equal to X2, divides by zero and gives an infinite or
			// NaN slope.
			result.Slope = (segment.Y2 - segment.Y1) / (segment.X2 - segment.X1);
			result.Intercept = segment.Y1 - result.Slope * segment.X1;
			return result;
		}

		private static LineEquation GetLineEquation(float x1, float y1, float x2, float y2)
		{
			LineEquation result = default(LineEquation);
			result.Slope = (y2 - y1) / (x2 - x1);
			result.Intercept = y1 - result.Slope * x1;
			return result;
		}

		private static float GetIntersectionX(LineEquation first, LineEquation second)
		{
			// For parallel lines the denominator is zero and the result is infinite or NaN, which
			// fails the range tests in GetSegmentsBetweenCurves, so no crossing is recorded.
			// Example: y = x and y = -x + 4 meet at (4 - 0) / (1 - -1) = 2.
			return (second.Intercept - first.Intercept) / (first.Slope - second.Slope);
		}

		private static float EvaluateAt(LineEquation line, float x)
		{
			return GetY(line, x);
		}

		private static float GetY(LineEquation line, float x)
		{
			return line.Slope * x + line.Intercept;
		}

		private List<LineSegment> GetTiltedSegments()
		{
			// The intercept range covers the largest intercept through any upper point and the
			// smallest through any lower point; both start at 0, so the range always includes 0.
			// The lower end is then floored.
			float num = 0f;
			float num2 = 0f;
			for (int i = 0; i < upperPoints.Length; i++)
			{
				float num3 = GetInterceptAt(upperPoints[i], tiltedSlope);
				if (num3 > num2)
				{
					num2 = num3;
				}
				float num4 = GetInterceptAt(lowerPoints[i], tiltedSlope);
				if (num4 < num)
				{
					num = num4;
				}
			}
			num = (float)Math.Floor(num);
			// Parallel lines y = mx + b lie apart by the intercept gap times cos(atan m), so this
			// intercept step keeps them distance apart. Example: slope 1 and distance 10 give 10 /
			// 0.7071, about 14.14.
			float num5 = distance / (float)Math.Cos(Math.Atan(tiltedSlope));
			List<LineSegment> list = new List<LineSegment>();
			float num6 = num;
			while (num6 <= num2)
			{
				list.AddRange(GetSegmentsBetweenCurves(tiltedSlope, num6));
				num6 += num5;
			}
			return list;
		}

		private static float GetInterceptAt(Vector2 point, float slope)
		{
			// Intercept of the line with this slope through the point. Example: (2, 5) with slope
			// 1 gives 3.
			return point.X * (0f - slope) + point.Y;
		}

		/// <summary>
		/// Breakpoints along the line are the first upper X, each crossing with an upper or lower
		/// segment in X order within that segment, and the last upper X. Consecutive breakpoints
		/// form pieces, and only pieces whose midpoints are at or below the upper curve and at or
		/// above the lower are kept. Example: y = 15 between flat bounds 30 and 0 crosses neither
		/// and gives one piece across the whole range.
		/// </summary>
		private IEnumerable<LineSegment> GetSegmentsBetweenCurves(float slope, float intercept)
		{
			LineEquation line = new LineEquation
			{
				Slope = slope,
				Intercept = intercept
			};
			float x = upperPoints[0].X;
			float x2 = upperPoints[upperPoints.Length - 1].X;
			List<XYPoint> list = new List<XYPoint>();
			list.Add(new XYPoint(x, GetY(line, x)));
			for (int i = 0; i < upperPoints.Length - 1; i++)
			{
				float num = GetIntersectionX(line, GetLineEquation(upperPoints[i].X, upperPoints[i].Y, upperPoints[i + 1].X, upperPoints[i + 1].Y));
				float num2 = GetIntersectionX(line, GetLineEquation(lowerPoints[i].X, lowerPoints[i].Y, lowerPoints[i + 1].X, lowerPoints[i + 1].Y));
				float x3 = upperPoints[i].X;
				float x4 = upperPoints[i + 1].X;
				// Both crossings are checked against the upper segment's X span, which is also the
				// lower segment's when the bounds share X positions.
				bool flag = num <= x4 && num >= x3;
				bool flag2 = num2 <= x4 && num2 >= x3;
				if (flag || flag2)
				{
					if (flag && flag2)
					{
						if (num < num2)
						{
							list.Add(new XYPoint(num, EvaluateAt(line, num)));
							list.Add(new XYPoint(num2, EvaluateAt(line, num2)));
						}
						else
						{
							list.Add(new XYPoint(num2, EvaluateAt(line, num2)));
							list.Add(new XYPoint(num, EvaluateAt(line, num)));
						}
					}
					else
					{
						if (flag)
						{
							list.Add(new XYPoint(num, EvaluateAt(line, num)));
						}
						if (flag2)
						{
							list.Add(new XYPoint(num2, EvaluateAt(line, num2)));
						}
					}
				}
			}
			list.Add(new XYPoint(x2, GetY(line, x2)));
			List<LineSegment> list2 = new List<LineSegment>();
			for (int j = 0; j < list.Count - 1; j++)
			{
				LineSegment segment = new LineSegment
				{
					X1 = (float)list[j].X,
					Y1 = (float)list[j].Y,
					X2 = (float)list[j + 1].X,
					Y2 = (float)list[j + 1].Y
				};
				if (IsBelowCurve(segment, upperPoints) && IsAboveCurve(segment, lowerPoints))
				{
					list2.Add(segment);
				}
			}
			return list2;
		}

		private static bool IsAboveCurve(LineSegment segment, Vector2[] points)
		{
			return IsOnSide(segment, points, true);
		}

		private static bool IsBelowCurve(LineSegment segment, Vector2[] points)
		{
			return IsOnSide(segment, points, false);
		}

		private static bool IsOnSide(LineSegment segment, Vector2[] points, bool above)
		{
			// Only the segment's midpoint is tested, against the curve interpolated at that X; a
			// midpoint with no bracketing curve segment gives false.
			float num = segment.X1 + (segment.X2 - segment.X1) / 2f;
			float num2 = segment.Y1 + (segment.Y2 - segment.Y1) / 2f;
			int num3 = FindSegmentIndex(num, points);
			if (num3 == -1)
			{
				return false;
			}
			if (points[num3].X <= num && points[num3 + 1].X >= num)
			{
				double num4 = GetY(GetLineEquation(new LineSegment
				{
					X1 = points[num3].X,
					Y1 = points[num3].Y,
					X2 = points[num3 + 1].X,
					Y2 = points[num3 + 1].Y
				}), num);
				if (above)
				{
					if (num2 >= num4)
					{
						return true;
					}
				}
				else if (num2 <= num4)
				{
					return true;
				}
				return false;
			}
			return false;
		}

		/// <summary>
		/// points must be sorted by rising X. Example: X values 0, 10, 20, 30 with x = 25 checks
		/// index 1, moves right and returns 2.
		/// </summary>
		private static int FindSegmentIndex(float x, Vector2[] points)
		{
			return BinarySearchSegment(x, points, 0, points.Length - 1);
		}

		private static int BinarySearchSegment(float x, Vector2[] points, int low, int high)
		{
			int num = (high - low) / 2 + low;
			if (points[num].X <= x && points[num + 1].X >= x)
			{
				return num;
			}
			// Narrowed to one index without a bracketing pair, so no segment is found.
			if (low == high)
			{
				return -1;
			}
			if (points[num].X < x)
			{
				return BinarySearchSegment(x, points, num + 1, high);
			}
			return BinarySearchSegment(x, points, low, num - 1);
		}

		internal override void Draw(DrawingStrategy drawingStrategy)
		{
			FillType fill = fillType;
			switch (fill)
			{
			case FillType.Shaded:
				filledCurve.Draw(drawingStrategy);
				break;
			case FillType.TiltedBars:
			{
				object obj = syncRoot;
				Monitor.Enter(obj);
				try
				{
					// Only the first tiltedLineCount entries are current.
					for (int i = 0; i < tiltedLineCount; i++)
					{
						Vector3[] array = tiltedLines[i];
						if (array.Length != 0)
						{
							drawingStrategy.DrawPolyline(lineAdapter, array, color, LineStyle.Continuous);
						}
					}
				}
				finally
				{
					Monitor.Exit(obj);
				}
				break;
			}
			case FillType.VerticalBars:
			case FillType.HorizontalBars:
				triangleMesh.Render(drawingStrategy);
				break;
			case FillType.None:
				break;
			}
			// Line curves are drawn after the fill, so they lie on top of it.
			LineCurve[] array2 = lineCurves;
			foreach (LineCurve lineCurve in array2)
			{
				lineCurve.Draw(drawingStrategy);
			}
		}

		internal override sealed void AttachToChart(Chart chartparent)
		{
			// The triangle mesh is replaced with one for this chart's graphics device, with the
			// old one taken off the disposables first, and lineAdapter is chosen from the current
			// lineWidth.
			ChartRenderer chartRenderer = chartparent.GetDeviceHost();
			RemoveDisposable(triangleMesh);
			triangleMesh = new TriangleMesh(chartRenderer.GraphicsDevice);
			AddDisposable(triangleMesh);
			object obj = syncRoot;
			Monitor.Enter(obj);
			try
			{
				lineAdapter = chartRenderer.GetScaleEntry(lineWidth);
			}
			finally
			{
				Monitor.Exit(obj);
			}
			base.AttachToChart(chartparent);
		}
	}
}
