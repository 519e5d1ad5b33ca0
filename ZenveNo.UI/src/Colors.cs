/*
 * Fixed colours used across the controls. Shadow is black at alpha 90 of 255, so borders drawn in
 * it darken whatever lies beneath.
 */
using System.Drawing;

namespace ZenveNo.UI
{
    /// <summary>
    /// The colours the controls share.
    /// </summary>
    public static class Colors
    {
        public static readonly Color GreenDarkB = Color.FromArgb(0, 84, 72);
        public static readonly Color GreenMedium = Color.FromArgb(112, 160, 150);
        public static readonly Color Shadow = Color.FromArgb(90, 0, 0, 0);
        public static readonly Color Red = Color.FromArgb(220, 30, 30);
        public static readonly Color Blue = Color.FromArgb(30, 80, 220);
    }
}
