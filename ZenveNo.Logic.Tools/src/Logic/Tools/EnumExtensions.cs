using System;

namespace ZenveNo.Logic.Tools
{
    public static class EnumExtensions
    {
        /// <summary>True when value equals one of the given values.</summary>
        public static bool IsOneOf<T>(this T value, params T[] values) where T : struct
        {
            return Array.IndexOf(values, value) >= 0;
        }
    }
}
