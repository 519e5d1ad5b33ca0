/*
 * Shows a simulation-mode view while the hardware connection manager reports that it is
 * connecting, and hides the view once a connection is established. A click on the view asks the
 * manager to simulate a connection. The view starts hidden. Handlers are attached only between
 * Activate and Deactivate.
 */
using ZALNERO.ABControlPanel.Hardware;
using ZALNERO.ABControlPanel.Utilities;
using ZALNERO.ABControlPanel.Views;
using System;

namespace ZALNERO.ABControlPanel.Controllers.HardwareConnection
{
    internal class SimulationModeController : IController
    {
        private readonly IHardwareConnectionManager hardwareConnectionManager;
        private readonly ISimulationModeView simulationModeView;
        /// <summary>
        /// Guards subscription, so repeated Activate calls attach each handler once and Deactivate
        /// detaches only what was attached.
        /// </summary>
        private bool active;

        public SimulationModeController(IHardwareConnectionManager hardwareConnectionManager, ISimulationModeView simulationModeView)
        {
            this.hardwareConnectionManager = hardwareConnectionManager;
            this.simulationModeView = simulationModeView;

            active = false;

            // Hidden at construction, so nothing shows until a Connecting event arrives after
            // activation.
            simulationModeView.Hide();
        }

        public void Activate()
        {
            if (!active)
            {
                SubscribeToEvents();
                active = true;
            }
        }

        public void Deactivate()
        {
            if (active)
            {
                UnsubscribeToEvents();
                active = false;
            }
        }

        private void SubscribeToEvents()
        {
            hardwareConnectionManager.Connecting += ShowView;
            hardwareConnectionManager.ConnectionEstablished += HideView;
            simulationModeView.SimulationModeClicked += SimulateConnection;
        }

        private void UnsubscribeToEvents()
        {
            hardwareConnectionManager.Connecting -= ShowView;
            hardwareConnectionManager.ConnectionEstablished -= HideView;
            simulationModeView.SimulationModeClicked -= SimulateConnection;
        }

        /// <summary>
        /// Hands the click to the manager. The view is then hidden through its
        /// ConnectionEstablished event, if the manager raises it, not here.
        /// </summary>
        private void SimulateConnection(object sender, EventArgs eventArgs)
        {
            hardwareConnectionManager.SimulateConnection();
        }

        private void HideView(object sender, EventArgs eventArgs)
        {
            simulationModeView.Hide();
        }

        private void ShowView(object sender, EventArgs eventArgs)
        {
            simulationModeView.Show();
        }
    }
}
