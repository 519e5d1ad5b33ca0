/*
 * Builds a form holding a docked chart and gives the chart one coordinate system with a
 * logarithmic Hz axis and a dB axis. It adds a filled band, a line curve and a point marker to
 * that system. It then shows the form briefly, saves the chart as drawn on screen and a print
 * rendering into a fixed-size bitmap as PNG files, reports the output folder and closes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.MelleFen;

namespace ChartExample
{
    /// <summary>
    /// Shows a chart with axes, a curve, a filled band and a point marker, then writes what the
    /// window shows (chart-screen.png) and a print of it (chart-print.png) to the folder given as
    /// the first argument (default: the current folder).
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// WinForms controls need a single-threaded apartment.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // The optional first argument names only the output folder; the file names are fixed.
            string folder = args.Length > 0 ? args[0] : ".";

            Form form = new Form();
            form.Text = "MelleFen chart example";
            form.ClientSize = new Size(640, 420);
            Chart chart = new Chart();
            chart.Dock = DockStyle.Fill;
            chart.TitleText = "Hearing level";
            form.Controls.Add(chart);

            CoordinateSystem cs = chart.NewCoordinateSystem();
            Axis x = cs.XAxis;
            x.Logarithmic = true;
            x.Min = 100;
            x.Max = 10000;
            x.LabelFormat = "0";
            x.SetUnits("Hz", 1);
            x.AddMultipleLabels(0, 125, 250, 500, 1000, 2000, 4000, 8000);
            x.AddGridLines(LineStyle.Continuous, 125, 250, 500, 1000, 2000, 4000, 8000);
            Axis y = cs.YAxis;
            y.Min = -10;
            y.Max = 120;
            y.LabelFormat = "0";
            y.SetUnits("dB", 1);
            y.AddLabels(-10, 120, 13);
            y.SetAutoGrid(-10, 120, 13, LineStyle.Dotted, 1, Color.Gray);

            FilledCurve band = chart.NewCurve<FilledCurve>();
            band.CoordinateSystem = cs;
            band.Color = Color.FromArgb(255, 190, 220, 255);
            band.DataList = Points(125, 10, 250, 10, 500, 15, 1000, 20, 2000, 25, 4000, 30, 8000, 35);
            // The second list runs 30 dB above the first at the same seven frequencies.
            band.DataList2 = Points(125, 40, 250, 40, 500, 45, 1000, 50, 2000, 55, 4000, 60, 8000, 65);
            chart.AddCurve(0.5, band);

            LineCurve curve = chart.NewCurve<LineCurve>();
            curve.CoordinateSystem = cs;
            curve.Color = Color.Blue;
            curve.LineWidth = 2;
            curve.DataList = Points(125, 20, 250, 25, 500, 30, 1000, 35, 2000, 45, 4000, 50, 8000, 55);
            chart.AddCurve(2, curve);

            PointMarker marker = chart.NewPointMarker(true, true, ContentAlignment.MiddleCenter);
            marker.CoordinateSystem = cs;
            marker.PointType = PointType.FilledCircle;
            marker.PointSize = 14;
            // Placed at 1000 Hz and 80 dB in the coordinate system's units.
            marker.Position = new XYPoint(1000, 80);
            chart.AddMarker(marker);

            form.Show();
            // With no Application.Run, these calls are what let the form handle its pending
            // messages, such as laying out the docked chart and painting it, before the chart is
            // captured.
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
            }

            using (Bitmap screen = new Bitmap(chart.Width, chart.Height))
            {
                // Draws the chart into a bitmap of its own size, as it appears on screen.
                chart.DrawToBitmap(screen, chart.ClientRectangle);
                screen.Save(Path.Combine(folder, "chart-screen.png"), ImageFormat.Png);
            }

            using (Bitmap print = new Bitmap(800, 560))
            using (Graphics g = Graphics.FromImage(print))
            {
                // A new bitmap starts fully transparent, so the print gets a white background
                // first.
                g.Clear(Color.White);
                chart.RenderForPrint(g, new Rectangle(0, 0, print.Width, print.Height));
                print.Save(Path.Combine(folder, "chart-print.png"), ImageFormat.Png);
            }

            Console.WriteLine("Wrote chart-screen.png and chart-print.png to " + Path.GetFullPath(folder));
            form.Close();
        }

        /// <summary>
        /// Pairs the values up as x, y points: Points(125, 10, 250, 15) gives (125, 10) and (250,
        /// 15); an odd last value is dropped by the i + 1 check.
        /// </summary>
        private static List<XYPoint> Points(params double[] xy)
        {
            List<XYPoint> points = new List<XYPoint>();
            for (int i = 0; i + 1 < xy.Length; i += 2)
            {
                points.Add(new XYPoint(xy[i], xy[i + 1]));
            }
            return points;
        }
    }
}
