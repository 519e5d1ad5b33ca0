using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Audiometer;
using SignalType = ZenveNo.GeneralHardware.Audiometer.SignalType;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// What the connected hardware offers for calibration.
    /// </summary>
    public class CalibrationFeatures
    {
        private readonly IHardwareControl hardwareControl;

        public CalibrationFeatures(IHardwareControl hardwareControl)
        {
            this.hardwareControl = hardwareControl;
        }

        /// <summary>
        /// A transducer is linearized when the hardware filters its tones to a flat free-field
        /// response, so it is calibrated with the flat linear filter.
        /// </summary>
        public bool IsTransducerLinearized(TransducerType type)
        {
            IAudiometerControl control = hardwareControl.GetControlInterface<IAudiometerControl>();
            return control != null && control.GetSupportsFilter(type, SignalType.Tone, FilterType.FreeField);
        }
    }
}
