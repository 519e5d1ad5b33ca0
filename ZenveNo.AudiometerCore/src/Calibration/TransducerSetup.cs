using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// The transducer type and serial set up for an output.
    /// </summary>
    public class TransducerSetup : ITransducerSetup
    {
        public TransducerSetup()
        {
            TransducerType = TransducerType.None;
            Serial = "";
        }

        public TransducerSetup(CalibrationFeatures features)
            : this()
        {
        }

        public TransducerType TransducerType { get; set; }

        public string Serial { get; set; }
    }
}
