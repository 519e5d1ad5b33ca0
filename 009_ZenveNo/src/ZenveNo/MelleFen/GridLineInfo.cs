/*
 * Describes a grid line's look by width, colour and style, and orders looks so that equal ones
 * sort next to each other.
 */
using System;
using System.Drawing;

namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Width, colour and style of a grid line; grid lines alike are drawn together.
    /// </summary>
    internal struct GridLineInfo : IComparable<GridLineInfo>
    {
        public Color color;
        public float width;
        public LineStyle lineStyle;

        public GridLineInfo(Color color, float width, LineStyle lineStyle)
        {
            this.color = color;
            this.width = width;
            this.lineStyle = lineStyle;
        }

        public int CompareTo(GridLineInfo other)
        {
            // Width is compared first, then colour as its ARGB integer, then style; a later key is
            // used only when the earlier ones give 0, so widths 1 and 2 order by width alone.
            int result = width.CompareTo(other.width);
            if (result == 0)
                result = color.ToArgb().CompareTo(other.color.ToArgb());
            if (result == 0)
                result = lineStyle.CompareTo(other.lineStyle);
            return result;
        }
    }
}
