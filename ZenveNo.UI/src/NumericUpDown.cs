using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Numeric up-down that shows "Off" instead of its value while IsOff is set. Its edit box
    /// cannot be see-through, so a transparent back colour shows the first solid colour behind it:
    /// a gradient parent's first colour or another parent's back colour.
    /// </summary>
    public class NumericUpDown : System.Windows.Forms.NumericUpDown
    {
        private bool isOff;
        private Color requestedBackColor = Color.Empty;

        public NumericUpDown()
        {
            BorderStyle = BorderStyle.FixedSingle;
        }

        [DefaultValue(false)]
        public bool IsOff
        {
            get { return isOff; }
            set { isOff = value; UpdateEditText(); }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                requestedBackColor = value;
                base.BackColor = SolidBackColor();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (requestedBackColor.A < 255 && !requestedBackColor.IsEmpty)
                base.BackColor = SolidBackColor();
        }

        private Color SolidBackColor()
        {
            if (requestedBackColor.IsEmpty || requestedBackColor.A == 255)
                return requestedBackColor;
            for (Control parent = Parent; parent != null; parent = parent.Parent)
            {
                GradientUserControl gradient = parent as GradientUserControl;
                if (gradient != null && !gradient.BackColor1.IsEmpty && !gradient.BackColor2.IsEmpty)
                    return gradient.BackColor1;
                if (parent.BackColor.A == 255)
                    return parent.BackColor;
            }
            return Color.Empty;
        }

        protected override void UpdateEditText()
        {
            if (isOff)
                Text = "Off";
            else
                base.UpdateEditText();
        }
    }
}
