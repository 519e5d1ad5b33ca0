/*
 * One numbered hardware output: its transducer, the signal it plays, attenuator and calibration
 * levels, an extended-range switch and calibration entries.
 */
namespace ZenveNo.HardwareControl.Hardware
{
    public interface IOutput
    {
        int Index { get; }
        OutputTransducer Output { get; set; }
        ISignalControl Signal { get; }
        double AttenuatorLevel { get; set; }
        double CalibrationLevel { get; set; }
        bool ExtentedRange { get; set; }
        void SetHardwareCalibration(short channel, double calibrationLevel, short value);
    }
}
