/*
 * Maps a Color to the matching shared Brush or Pen from the framework's Brushes and Pens, so
 * callers need not create and dispose their own; both methods recognize the same five named
 * colors.
 */
using System.Drawing;

namespace ZALNERO.AUD.AUDHUD
{
    public static class colorExtension
    {
        public static Brush GetBrush(this Color C)
        {
            if (C == Color.Green) return Brushes.Green;
            if (C == Color.Orange) return Brushes.Orange;
            if (C == Color.White) return Brushes.White;
            if (C == Color.Purple) return Brushes.Purple;
            if (C == Color.Yellow) return Brushes.Yellow;
            // Color equality also compares named-color state, so a Color.FromArgb value with the
            // same ARGB as one of these colors falls through to transparent.
            return Brushes.Transparent;
        }

        public static Pen GetPen(this Color C)
        {
            if (C == Color.Green) return Pens.Green;
            if (C == Color.Orange) return Pens.Orange;
            if (C == Color.White) return Pens.White;
            if (C == Color.Purple) return Pens.Purple;
            if (C == Color.Yellow) return Pens.Yellow;
            return Pens.Transparent;
        }
    }
}
