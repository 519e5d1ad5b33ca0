/*
 * Axis label whose displayed text is fixed when it is constructed rather than formatted from its
 * value.
 */
namespace App.Labels
{
    using ZenveNo.MelleFen;
    using System.Runtime.CompilerServices;

    internal class AxisLabel : AxisLabels.AxisLabel
    {
        private string _text;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AxisLabel(Axis axis, double value, string text) : base(axis, value)
        {
            this._text = "";
            this._text = text;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string FormatText()
        {
            // Returns the stored string unchanged, ignoring the numeric value passed to the base
            // class.
            return this._text;
        }
    }
}
