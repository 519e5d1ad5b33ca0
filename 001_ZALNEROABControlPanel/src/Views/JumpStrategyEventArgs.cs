using System;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.SettingsData;

namespace ZALNERO.ABControlPanel.Views
{
    /// <summary>
    /// Carries the jump strategy chosen for the current tone test.
    /// </summary>
    class JumpStrategyEventArgs : EventArgs
    {
        /// <summary>
        /// The jump strategy selected for this tone test.
        /// </summary>
        public JumpStrategy JumpStrategy { get; set; }
    }
}
