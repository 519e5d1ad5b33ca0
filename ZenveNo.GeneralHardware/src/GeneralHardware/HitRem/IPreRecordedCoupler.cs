namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Holds the pre-recorded spectra of input/output configurations.</summary>
    public interface IPreRecordedCoupler
    {
        double[] ReadPreRecordedData(int level, SignalType signal, InputTransducer input, OutputTransducer output);
        int GetPreRecordedCalibrationLevel(SignalType signal);
    }
}
