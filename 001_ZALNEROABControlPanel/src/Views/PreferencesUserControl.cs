using System.ComponentModel;
using System.Windows.Forms;
using ZenveNo.UI;

namespace ZALNERO.ABControlPanel.Views
{
    internal partial class PreferencesUserControl : GradientUserControl
    {
        /// <summary>
        /// Assign Levels before Save Levels is clicked; the click handler saves through it.
        /// </summary>
        public PreferencesUserControl()
        {
            InitializeComponent(); // required for Windows Form Designer support
        } /* PreferencesUserControl() */

    } /* class PreferencesUserControl */
} /* namespace ZALNERO.ABControlPanel.Views */
