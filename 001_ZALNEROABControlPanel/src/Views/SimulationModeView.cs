using System;
using System.Windows.Forms;
using ZenveNo.UI;

namespace ZALNERO.ABControlPanel.Views
{
    partial class SimulationModeView : Form, ISimulationModeView
    {
        public SimulationModeView()
        {
            InitializeComponent();
            // Creates the handle now so the invoke helpers can marshal calls before the form is
            // first shown.
            this.CreateHandle();

            // Every close request is cancelled; the notice can only be hidden.
            this.FormClosing += delegate (object sender, FormClosingEventArgs args)
            {
                args.Cancel = true;
            };
        } /* SimulationModeView() */

        #region - ISimulationModeView Members -
        /// <summary>
        /// Handlers attach to the inner button's Click, so sender is that button.
        /// </summary>
        event EventHandler ISimulationModeView.SimulationModeClicked
        {
            add
            {
                this.simulationModeUserControl.ButtonSimulationMode.Click += value;
            }
            remove
            {
                this.simulationModeUserControl.ButtonSimulationMode.Click -= value;
            }
        } /* ISimulationModeView.SimulationModeClicked */

        void ISimulationModeView.Show()
        {
            ViewTools.InvokeIfRequired(this, new Action(delegate ()
            {
                this.Show();
            }));
        } /* ISimulationModeView.Show() */

        void ISimulationModeView.Hide()
        {
            ViewTools.BeginInvokeIfRequired(this, new Action(delegate ()
            {
                this.Hide();
            }));
        } /* ISimulationModeView.Hide() */
        #endregion

    } /* class SimulationModeView */
} /* name space ZALNERO.ABControlPanel.Views */
