namespace ZenveNo.GeneralHardware.Audiometer.Calibration
{
    /// <summary>The transducer connected to one output.</summary>
    public interface ITransducerSetup
    {
        TransducerType TransducerType { get; set; }
        string Serial { get; set; }
    }
}
