namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Corner of the plot area for the unit text; 0 leaves it beside the axis.
    /// </summary>
    public enum UnitTextCorner
    {
        TopLeft = 1,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
