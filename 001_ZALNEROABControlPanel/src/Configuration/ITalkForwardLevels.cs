/*
 * Contract with two doubles that can be read and written: a talk-forward level and its input
 * calibration.
 */
namespace ZALNERO.ABControlPanel.Configuration
{
    internal interface ITalkForwardLevels
    {
        double TalkForwardLevel { get; set; }
        double TalkForwardInputCalibration { get; set; }
    }
}
