/*
 * Checks the chart library's mapping between data values and screen pixels, and what
 * RenderForPrint draws, by printing charts into a 400 by 300 bitmap. NewChart builds a chart with
 * one coordinate system whose y axis runs from 0 to 50, AddLine adds a line curve to it, and Print
 * renders the chart onto a white bitmap. Each test prints before it reads LastCoordRect or tick
 * positions, which come from the layout of that print. Some tests only print unusual curve data
 * and pass as long as printing throws nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Xunit;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.MelleFen;

namespace Tests.Chart
{
    public class ChartTests
    {
        /// <summary>
        /// Only the x range and scale vary between tests; every y axis spans 0 to 50, which the
        /// expected pixel positions below depend on.
        /// </summary>
        private static ZenveNo.MelleFen.Chart NewChart(double xMin, double xMax, bool logX, out CoordinateSystem cs)
        {
            ZenveNo.MelleFen.Chart chart = new ZenveNo.MelleFen.Chart();
            cs = chart.NewCoordinateSystem();
            cs.XAxis.Logarithmic = logX;
            cs.XAxis.Min = xMin;
            cs.XAxis.Max = xMax;
            cs.XAxis.LabelFormat = "0";
            cs.YAxis.Min = 0;
            cs.YAxis.Max = 50;
            cs.YAxis.LabelFormat = "0";
            return chart;
        }

        /// <summary>
        /// The white background lets the pixel checks tell drawn colours from empty paper. The
        /// caller owns the returned bitmap and must dispose it.
        /// </summary>
        private static Bitmap Print(ZenveNo.MelleFen.Chart chart)
        {
            Bitmap bitmap = new Bitmap(400, 300);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                chart.RenderForPrint(g, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            }
            return bitmap;
        }

        /// <summary>
        /// A curve made by NewCurve is drawn only after AddCurve; it is returned so a test can
        /// still set its colour.
        /// </summary>
        private static LineCurve AddLine(ZenveNo.MelleFen.Chart chart, CoordinateSystem cs, params XYPoint[] points)
        {
            LineCurve curve = chart.NewCurve<LineCurve>();
            curve.CoordinateSystem = cs;
            curve.DataList = new List<XYPoint>(points);
            chart.AddCurve(curve);
            return curve;
        }

        [Fact]
        public void LinearAxes_MapValuesToThePlotAreaAndBack()
        {
            CoordinateSystem cs;
            ZenveNo.MelleFen.Chart chart = NewChart(0, 100, false, out cs);
            AddLine(chart, cs, new XYPoint(0, 0), new XYPoint(100, 50));
            Print(chart).Dispose();
            Rectangle plot = cs.LastCoordRect;

            // x = 25 of 0..100 lies a quarter of the plot width from the left edge; the checks
            // allow one pixel either way for rounding.
            Point p = cs.ToScreen(new XYPoint(25, 10));

            // Y grows downwards: 10 of 0..50 lies a fifth of the height above the bottom.
            Assert.InRange(p.X, plot.Left + plot.Width / 4 - 1, plot.Left + plot.Width / 4 + 1);
            Assert.InRange(p.Y, plot.Bottom - plot.Height / 5 - 1, plot.Bottom - plot.Height / 5 + 1);
            // Converting back is checked to within one pixel's worth of data: 100 / plot.Width in
            // x and 50 / plot.Height in y, for example 0.33 for a 300 pixel wide plot.
            XYPoint back = cs.FromScreen(p);
            Assert.InRange(back.X, 25 - 100.0 / plot.Width, 25 + 100.0 / plot.Width);
            Assert.InRange(back.Y, 10 - 50.0 / plot.Height, 10 + 50.0 / plot.Height);
        }

        [Fact]
        public void LogarithmicAxis_PutsEachDecadeAtEqualDistance()
        {
            CoordinateSystem cs;
            ZenveNo.MelleFen.Chart chart = NewChart(10, 1000, true, out cs);
            AddLine(chart, cs, new XYPoint(10, 0), new XYPoint(1000, 50));
            Print(chart).Dispose();
            Rectangle plot = cs.LastCoordRect;

            // 10..1000 spans two decades, so 100, one decade in, sits at the middle. One pixel is
            // 2 / plot.Width decades, so the value read back may differ from 100 by that factor of
            // ten either way.
            Point p = cs.ToScreen(new XYPoint(100, 0));

            Assert.InRange(p.X, plot.Left + plot.Width / 2 - 1, plot.Left + plot.Width / 2 + 1);
            Assert.InRange(cs.FromScreen(p).X, 100 * Math.Pow(10, -2.0 / plot.Width), 100 * Math.Pow(10, 2.0 / plot.Width));
        }

        [Fact]
        public void Print_DrawsCurveFillAndMarkerWhereTheAxesPutThem()
        {
            CoordinateSystem cs;
            ZenveNo.MelleFen.Chart chart = NewChart(0, 100, false, out cs);
            // The band fills between y = 30 and y = 40 across the whole x range, so the point (30,
            // 35) lies inside it and must be exactly yellow.
            FilledCurve band = chart.NewCurve<FilledCurve>();
            band.CoordinateSystem = cs;
            band.Color = Color.Yellow;
            band.DataList = new List<XYPoint> { new XYPoint(0, 30), new XYPoint(100, 30) };
            band.DataList2 = new List<XYPoint> { new XYPoint(0, 40), new XYPoint(100, 40) };
            chart.AddCurve(band);
            // LineWidth is left at its default.
            LineCurve line = AddLine(chart, cs, new XYPoint(0, 10), new XYPoint(100, 20));
            line.Color = Color.Blue;
            PointMarker marker = chart.NewPointMarker(false, false, ContentAlignment.MiddleCenter);
            marker.CoordinateSystem = cs;
            marker.PointSize = 10;
            marker.Position = new XYPoint(50, 45);
            chart.AddMarker(marker);

            using (Bitmap bitmap = Print(chart))
            {
                // The line from (0, 10) to (100, 20) passes through (50, 15); Near accepts blue
                // anywhere within one pixel of that point, since the rounded line may lie a pixel
                // off.
                Assert.True(Near(bitmap, cs.ToScreen(new XYPoint(50, 15)), Color.Blue));
                Point inBand = cs.ToScreen(new XYPoint(30, 35));
                Assert.Equal(Color.Yellow.ToArgb(), bitmap.GetPixel(inBand.X, inBand.Y).ToArgb());
                Point markerCentre = cs.ToScreen(new XYPoint(50, 45));
                // The marker is given no colour, and its centre pixel is expected to be black.
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(markerCentre.X, markerCentre.Y).ToArgb());
            }
        }

        [Fact]
        public void XAxisLabels_SitOnTheirTicksWithTheUnitsBehindTheLast()
        {
            CoordinateSystem cs;
            ZenveNo.MelleFen.Chart chart = NewChart(0, 100, false, out cs);
            // Four intervals over 0..100 give five ticks, at 0, 25, 50, 75 and 100, each of which
            // must sit exactly where ToScreen puts its value.
            cs.XAxis.AddLabels(0, 100, 4);
            cs.XAxis.SetUnits("Hz", 1);
            AddLine(chart, cs, new XYPoint(0, 0), new XYPoint(100, 50));
            Print(chart).Dispose();

            IList<int> ticks = cs.XAxis.TicXScreenPositions;
            IList<double> values = cs.XAxis.TicXPositions;
            Assert.Equal(5, ticks.Count);
            for (int i = 0; i < ticks.Count; i++)
            {
                Assert.Equal(cs.ToScreen(new XYPoint(values[i], 0)).X, ticks[i]);
            }
            Assert.Equal(ticks[4] + 16, cs.XAxis.UnitTextLocation.X);
        }

        [Fact]
        public void XAxisLabelsAddedWithoutPadding_AfterAStaggeredLayout_StillPrint()
        {
            CoordinateSystem cs;
            ZenveNo.MelleFen.Chart chart = NewChart(0, 100, false, out cs);
            cs.XAxis.AddLabels(0, 100, 4);
            AddLine(chart, cs, new XYPoint(0, 0), new XYPoint(100, 50));
            Print(chart).Dispose();

            // The labels are laid out again without padding after a first print; the test passes
            // if the second print throws nothing.
            cs.XAxis.UsePadding = false;
            cs.XAxis.AddLabels(0, 100, 4);
            Print(chart).Dispose();
        }

        [Fact]
        public void BarCurveWithAShorterSecondList_Prints()
        {
            CoordinateSystem cs;
            ZenveNo.MelleFen.Chart chart = NewChart(0, 100, false, out cs);
            BarCurve bars = chart.NewCurve<BarCurve>();
            bars.CoordinateSystem = cs;
            bars.DataList = new List<XYPoint> { new XYPoint(20, 40), new XYPoint(40, 40), new XYPoint(60, 40) };
            bars.DataList2 = new List<XYPoint> { new XYPoint(20, 30), new XYPoint(40, 30) };
            chart.AddCurve(bars);
            Print(chart).Dispose();
        }

        [Fact]
        public void BoxCurve_JoinedBoxReachingBelowThePrevious_DrawsItsUncoveredLeftEdge()
        {
            CoordinateSystem cs;
            ZenveNo.MelleFen.Chart chart = NewChart(0, 100, false, out cs);
            BoxCurve boxes = chart.NewCurve<BoxCurve>();
            boxes.CoordinateSystem = cs;
            boxes.Color = Color.Red;
            // The first box spans y 20..40 and the second 10..30, joined at x = 50; the point (50,
            // 15) lies on the second box's left edge below the first box, so that edge must be
            // drawn there in red.
            boxes.DataList = new List<XYPoint> { new XYPoint(20, 20), new XYPoint(50, 10) };
            boxes.DataList2 = new List<XYPoint> { new XYPoint(50, 40), new XYPoint(80, 30) };
            chart.AddCurve(boxes);

            using (Bitmap bitmap = Print(chart))
            {
                Assert.True(Near(bitmap, cs.ToScreen(new XYPoint(50, 15)), Color.Red));
            }
        }

        [Fact]
        public void TiltedBarsWithAShorterLowerList_Print()
        {
            CoordinateSystem cs;
            ZenveNo.MelleFen.Chart chart = NewChart(0, 100, false, out cs);
            FilledCurveExtended hatch = chart.NewCurve<FilledCurveExtended>();
            hatch.Fill = FilledCurveExtended.FillType.TiltedBars;
            // The upper list has five points and the lower list two; the test only checks that
            // printing this hatch throws nothing.
            hatch.Initialize(2, cs, new List<XYPoint>[]
            {
                new List<XYPoint> { new XYPoint(0, 10), new XYPoint(100, 20) },
                new List<XYPoint> { new XYPoint(0, 30), new XYPoint(25, 35), new XYPoint(50, 40), new XYPoint(75, 40), new XYPoint(100, 45) }
            });
            chart.AddCurve(hatch);
            Print(chart).Dispose();
        }

        /// <summary>
        /// Checks the 3 by 3 block around p; callers pass points well inside the bitmap, as
        /// GetPixel throws for coordinates outside it.
        /// </summary>
        private static bool Near(Bitmap bitmap, Point p, Color color)
        {
            for (int dx = -1; dx <= 1; dx++)
                for (int dy = -1; dy <= 1; dy++)
                    if (bitmap.GetPixel(p.X + dx, p.Y + dy).ToArgb() == color.ToArgb())
                        return true;
            return false;
        }
    }
}
