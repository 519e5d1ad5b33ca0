namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Line styles; each value is the 32-bit Direct3D line pattern (one bit per pixel, 1 drawn).
    /// </summary>
    public enum LineStyle
    {
        None = 0,
        Undefined = None,
        Continuous = unchecked((int)0xFFFFFFFF),
        Solid = Continuous,
        Dashed = 0x0F0F0F0F,
        Dotted = 0x11111111,
        DashDotDotDash = 0x110F110F
    }
}
