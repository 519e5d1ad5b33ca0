/*
 * Lists nine point symbols: four filled shapes, their four outlines, and a cross.
 */
namespace ZenveNo.MelleFen
{
    public enum PointType
    {
        FilledCircle,
        FilledSquare,
        FilledTriangleUp,
        FilledTriangleDown,
        LineCircle,
        LineSquare,
        LineTriangleUp,
        LineTriangleDown,
        Cross
    }
}
