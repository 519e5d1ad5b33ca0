using ZenveNo.UI;
using System.Windows.Forms;
using Microsoft.Win32;

namespace ZALNERO.ABControlPanel.Views
{
    internal partial class SimulationModeUserControl : GradientUserControl
    {
        /// <summary>
        /// Gradient panel of the simulation notice; the hosting view sets its angle and colors.
        /// </summary>
        public SimulationModeUserControl()
        {
            InitializeComponent(); // required for Windows Form Designer support
        } /* SimulationModeUserControl() */

    } /* class SimulationModeUserControl */
} /* name space ZALNERO.ABControlPanel.Views */
