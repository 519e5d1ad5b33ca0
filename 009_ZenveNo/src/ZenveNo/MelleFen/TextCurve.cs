/*
 * Turns the curve's data points into screen positions and formatted Y texts in UpdateGeometry,
 * then draws each text over its point in Draw. Both steps lock the curve, so Draw reads positions
 * and texts from the same update. Both arrays start empty, so nothing is drawn before the first
 * UpdateGeometry.
 */
using System.Drawing;
using ZenveNo.GeneralSuiteAndModuleInterface;
using Rendering.Text;
using Rendering2;

namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Curve showing each value as text above its point, in the Y axis's label format and font.
    /// </summary>
    public class TextCurve : Curve
    {
        private Point[] positions = new Point[0];
        private string[] texts = new string[0];

        internal TextCurve(Chart parent) : base(parent, CurveType.Text)
        {
        }

        internal override void UpdateGeometry(DrawingStrategy drawingStrategy)
        {
            lock (this)
            {
                coordinateSystem.ToScreenPoints(dataPoints, ref positions);
                texts = new string[positions.Length];
                for (int i = 0; i < positions.Length; i++)
                {
                    // Relies on the conversion giving one position per data point, as the texts
                    // array is sized from positions.
                    texts[i] = dataPoints[i].Y.ToString(coordinateSystem.YAxis.LabelFormat);
                }
            }
        }

        internal override void Draw(DrawingStrategy drawingStrategy)
        {
            TextMeasure textMeasure = parent.GetDeviceHost().GetFontEntry(coordinateSystem.YAxis.NormalFont);
            lock (this)
            {
                drawingStrategy.BeginFrame();
                for (int i = 0; i < positions.Length; i++)
                {
                    Rectangle r = drawingStrategy.MeasureTextBounds(textMeasure, texts[i], ContentAlignment.BottomCenter);
                    // Offsetting the measured box by the point places the text there with
                    // bottom-centre alignment, so it sits above the point.
                    r.Offset(positions[i]);
                    drawingStrategy.DrawText(textMeasure, texts[i], ContentAlignment.BottomCenter, r, color);
                }
                drawingStrategy.EndFrame();
            }
        }
    }
}
