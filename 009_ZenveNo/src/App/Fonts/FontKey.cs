/*
 * Builds a value-type key from a font's family name, size and style, so that two fonts with the
 * same three values compare equal and hash alike. The key copies those three values out and keeps
 * no reference to the Font itself.
 */
namespace App.Fonts
{
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    internal struct FontKey
    {
        private string _familyName;
        private float _size;
        private FontStyle _style;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FontKey(Font font)
        {
            // Only the family's name string is kept, so fonts from distinct FontFamily objects
            // with the same name give equal keys.
            this._familyName = font.FontFamily.Name;
            this._size = font.Size;
            this._style = font.Style;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool Equals(object obj)
        {
            // An object of any type other than a boxed FontKey makes the cast throw
            // InvalidCastException, which is caught below and reported as not equal.
            if (obj == null)
            {
                return false;
            }
            try
            {
                FontKey other = (FontKey)obj;
                return ((other._familyName == this._familyName) && ((other._size == this._size) && (other._style == this._style)));
            }
            catch (InvalidCastException)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetHashCode()
        {
            // The size is truncated before mixing, so 9.25 and 9.75 both contribute 9 and differ
            // only through Equals.
            return ((this._familyName.GetHashCode() ^ ((int) this._size)) ^ ((int) this._style));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string FamilyName()
        {
            return this._familyName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float Size()
        {
            return this._size;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FontStyle Style()
        {
            return this._style;
        }
    }
}
