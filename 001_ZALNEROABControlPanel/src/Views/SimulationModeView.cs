/*
 * Shows a borderless, topmost notice form that wraps the simulation-mode user control, and exposes
 * it through ISimulationModeView. Callers subscribe to its button and show or hide it, with both
 * calls routed through ViewTools helpers that target this form.
 */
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
            // Forces the window handle to exist before first display; without one,
            // Control.InvokeRequired reports false.
            this.CreateHandle();

            // Close requests from the user are cancelled, so the notice can only be hidden by them.
            this.FormClosing += delegate (object sender, FormClosingEventArgs args)
            {
                // Any other close reason, such as application exit, is let through.
                args.Cancel = args.CloseReason == CloseReason.UserClosing;
            };
        } /* SimulationModeView() */

        #region - ISimulationModeView Members -
        /// <summary>
        /// Handlers attach directly to the inner button, so their sender is that button, not this
        /// view.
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
            // Unlike Show, this uses the BeginInvoke helper, so the caller need not wait for the
            // hide.
            ViewTools.BeginInvokeIfRequired(this, new Action(delegate ()
            {
                this.Hide();
            }));
        } /* ISimulationModeView.Hide() */
        #endregion

    } /* class SimulationModeView */
} /* name space ZALNERO.ABControlPanel.Views */
