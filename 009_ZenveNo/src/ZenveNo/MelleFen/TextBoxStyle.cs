/*
 * Flags for a text box's frame, fill and shadow, combinable by bitwise OR.
 */
using System;

namespace ZenveNo.MelleFen
{
    [Flags]
    public enum TextBoxStyle
    {
        Frame = 1,
        Fill = 2,
        Shadow = 4
    }
}
