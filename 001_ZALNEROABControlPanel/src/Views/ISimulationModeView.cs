/*
 * View contract with show, hide and a simulation-mode click event.
 */
using System;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface ISimulationModeView
    {
        event EventHandler SimulationModeClicked;

        void Show();
        void Hide();
    }
}
