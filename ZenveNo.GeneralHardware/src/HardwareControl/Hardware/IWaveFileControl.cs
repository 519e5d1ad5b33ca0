namespace ZenveNo.HardwareControl.Hardware
{
    /// <summary>Plays generated sound: the control asks RequestSound for each buffer it sends.</summary>
    public interface IWaveFileControl
    {
        double Gain { get; set; }
        void SetIndividualGain(double left, double right);
        RequestSoundDelegate RequestSound { set; }
        void Start();
        void Stop();
        void Pause();
        void WaitForEnd();
    }
}
