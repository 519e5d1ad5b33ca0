using System;

namespace ZenveNo.UI
{
    /// <summary>
    /// Which corners of a control or shape are rounded.
    /// </summary>
    [Flags]
    public enum Corners
    {
        None = 0,
        TopLeft = 1,
        TopRight = 2,
        BottomLeft = 4,
        BottomRight = 8,
        Left = TopLeft | BottomLeft,
        Right = TopRight | BottomRight,
        BottomLeftBottomRight = BottomLeft | BottomRight,
        All = TopLeft | TopRight | BottomLeft | BottomRight
    }
}
