namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Where an axis line or its text is placed. Floating is 0: the default follows another setting.
    /// </summary>
    public enum Placement
    {
        Floating = 0,
        None,
        Left,
        Right,
        Top,
        Bottom,
        Body
    }
}
