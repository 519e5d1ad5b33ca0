/*
 * Represents one tick label on an Axis: it keeps a raw data value, turns it into text through the
 * axis units scale and LabelFormat, measures that text with the axis, and stores a screen position
 * derived from the axis pixel scale. GetPosition and GetX return the zero vector until
 * SetVerticalPosition or SetHorizontalPosition has been called.
 */
using System.Drawing;
using System.Runtime.CompilerServices;
using ZenveNo.MelleFen;

using Microsoft.DirectX;

namespace AxisLabels
{
    internal class AxisLabel
    {
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public Vector3 GetPosition()
        {
            return sP;
        }

        Axis parent;

        double value;
        Vector3 sP;

        /// <summary>
        /// Returns this label's text: the value scaled by the axis and formatted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public virtual string FormatText()
        {
            // The value is scaled before formatting; for example, 0.5 with a units scale of 1000
            // gives 500, then formatted with LabelFormat.
            return (value * parent.GetUnitsScale()).ToString(parent.LabelFormat);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public AxisLabel(Axis parent, double value)                
        {                           
            this.parent = parent;
            this.value = value;
        }
                   
        [MethodImpl(MethodImplOptions.NoInlining)] 
        public Rectangle GetBounds()
        {
            return parent.MeasureUnitsText(FormatText()); 
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void SetVerticalPosition(int x)
        {    
            // The pixel coordinate of the value becomes X and the argument becomes Y;
            // SetHorizontalPosition puts them the other way round.
            int wc = parent.GetScale().ToPixel(value); 
            sP = new Vector3(wc, x, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void SetHorizontalPosition(int y)
        {
            int wc = parent.GetScale().ToPixel(value); 
            sP = new Vector3(y, wc, 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal int GetX()
        {
            return (int)sP.X;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal double GetValue()
        {
            return value;
        }
    }
}
