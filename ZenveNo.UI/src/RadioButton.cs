using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Flat radio button that lets the parent show through.
    /// </summary>
    public class RadioButton : System.Windows.Forms.RadioButton
    {
        public RadioButton()
        {
            FlatStyle = FlatStyle.Flat;
            BackColor = System.Drawing.Color.Transparent;
        }
    }
}
