/*
 * View contract for choosing an input calibration control and level. The presenter pushes the list
 * of controls, the selection, and the level with its minimum and maximum. The view reports
 * selection and level changes through its two events.
 */
using System;
using System.Collections.Generic;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface IInputCalibrationLevelView
    {
        IList<string> AvailableInputCalibrationControls { set; }
        string SelectedInputCalibrationControl { set; }
        double SelectedInputCalibrationLevel { set; }
        double SelectedInputCalibrationMinLevel { set; }
        double SelectedInputCalibrationMaxLevel { set; }

        event EventHandler<SelectedInputCalibrationControlChangedEventArgs> SelectedInputCalibrationControlChanged;
        event EventHandler<SelectedInputCalibrationLevelChanged> SelectedInputCalibrationLevelChanged;
    }
}
