using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// A correction that the audiometer standard applies, in order, to the levels it computes.
    /// </summary>
    public interface IStandardCorrection
    {
        CalibrationInfo CorrectCalibrationInfo(CalibrationInfo info, TransducerType transducerType, FreeFieldMode freeFieldMode, int channel);

        LevelInfo CorrectLevelInfo(LevelInfo levelInfo, TransducerType transducerType, ref double presentationLevel, FilterType filter,
            LevelMode mode, FreeFieldMode freeFieldMode, int selectedOutput);
    }
}
