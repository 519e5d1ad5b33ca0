using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Flat check box that lets the parent show through.
    /// </summary>
    public class CheckBox : System.Windows.Forms.CheckBox
    {
        public CheckBox()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            BackColor = System.Drawing.Color.Transparent;
        }
    }
}
