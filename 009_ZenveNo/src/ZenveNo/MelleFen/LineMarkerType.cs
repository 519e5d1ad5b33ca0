namespace ZenveNo.MelleFen
{
    /// <summary>
    /// A marker moving along X is a vertical line at its X position, so it is the Position type.
    /// </summary>
    public enum LineMarkerType
    {
        MoveableX = 0,
        MoveableY = 1,
        Position = MoveableX
    }
}
