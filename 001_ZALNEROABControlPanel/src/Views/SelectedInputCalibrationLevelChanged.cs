/*
 * Event data carrying a selected input calibration level as a double.
 */
using System;

namespace ZALNERO.ABControlPanel.Views
{
    internal class SelectedInputCalibrationLevelChanged : EventArgs
    {
        public double Level { get; set; }
    }
}
