using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Details list that selects whole rows.
    /// </summary>
    public class ListView : System.Windows.Forms.ListView
    {
        public ListView()
        {
            View = View.Details;
            FullRowSelect = true;
            DoubleBuffered = true;
        }
    }
}
