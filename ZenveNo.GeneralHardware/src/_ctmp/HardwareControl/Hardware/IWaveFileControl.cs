namespace ZenveNo.HardwareControl.Hardware
{
    public interface IWaveFileControl
    {
        double Gain { get; set; }
        RequestSoundDelegate RequestSound { get; set; }
        void SetIndividualGain(double left, double right);
    }
}
