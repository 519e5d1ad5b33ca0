using System;
using ZALNERO.AUD.AUDCommon.Enums;

namespace ZALNERO.ABControlPanel.Views
{
    /// <summary>
    /// Carries the frequency step chosen for the current tone test.
    /// </summary>
    class IntensityDecreaseFrequencyStepsEventArgs : EventArgs
    {
        /// <summary>
        /// The step that has been chosen to be active in this tone test.
        /// </summary>
        public IntensityDecreseFrequencySteps Step { get; set; }
    }
}
