/*
 * Exposes two read-only HUD flags and a HudSetupChanged event for listeners.
 */
using System;

namespace ZALNERO.ABControlPanel.Configuration
{
    internal interface IHudSetup
    {
        bool IgnoreMouseOverTouchSwitch { get; }
        bool SwapArrowsOnIntensityButtons { get; }

        event EventHandler HudSetupChanged;
    }
}
