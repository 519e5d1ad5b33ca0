/*
 * Event data carrying a selected input calibration control as a string.
 */
using System;

namespace ZALNERO.ABControlPanel.Views
{
    internal class SelectedInputCalibrationControlChangedEventArgs : EventArgs
    {
        public string InputCalibrationControl { get; set; }
    }
}
