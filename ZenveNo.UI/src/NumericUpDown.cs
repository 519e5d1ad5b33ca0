using System.ComponentModel;
using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Numeric up-down that shows "Off" instead of its value while IsOff is set.
    /// </summary>
    public class NumericUpDown : System.Windows.Forms.NumericUpDown
    {
        private bool isOff;

        public NumericUpDown()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BorderStyle = BorderStyle.FixedSingle;
        }

        [DefaultValue(false)]
        public bool IsOff
        {
            get { return isOff; }
            set { isOff = value; UpdateEditText(); }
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
