using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// The transducer type and serial set up for an output.
    /// </summary>
    public class TransducerSetup : ITransducerSetup
    {
        protected readonly CalibrationFeatures features;

        public TransducerSetup()
        {
            TransducerType = TransducerType.None;
            Serial = "";
        }

        public TransducerSetup(CalibrationFeatures features)
            : this()
        {
            this.features = features;
        }

        public TransducerType TransducerType { get; set; }

        public string Serial { get; set; }
    }
}
