/*
 * Lists the seven ways a chart curve is drawn; TextCurve uses Text.
 */
namespace ZenveNo.MelleFen
{
    public enum CurveType
    {
        Line,
        Bars,
        Filled,
        Points,
        Text,
        FilledExtended,
        Boxes
    }
}
