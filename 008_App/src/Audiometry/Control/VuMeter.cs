/*
 * Forwards one entry of the device's per-output level arrays to VuMeterData listeners. The
 * set-input methods only record which output to read, and Active attaches or detaches the handler
 * on the DacController event.
 */
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using Hardware.DacControl;

namespace Audiometry.Control
{
    /// <summary>
    /// The level of one output, taken from the RMS levels the device reports per output.
    /// </summary>
    internal class VuMeter : IVuMeter
    {
        readonly DacController hardware;
        int outputIndex;
        bool active;

        public VuMeter(DacController hardware)
        {
            this.hardware = hardware;
        }

        public void SetAnalogInput(IInput input, IOutput output)
        {
            outputIndex = output.Index;
        }

        public void SetWaveFileInput(SignalType type, IOutput output)
        {
            outputIndex = output.Index;
        }

        public bool Active
        {
            get { return active; }
            set
            {
                // Returning on an unchanged value keeps the handler from being attached twice,
                // which would raise VuMeterData twice per report.
                if (value == active)
                    return;
                active = value;
                if (active)
                    hardware.SpectrumDataReceived += OnLevels;
                else
                    hardware.SpectrumDataReceived -= OnLevels;
            }
        }

        void OnLevels(double[] levels)
        {
            // Reads the entry at outputIndex, which stays 0 until an input is set; an array
            // shorter than that index throws.
            if (VuMeterData != null)
                VuMeterData(levels[outputIndex]);
        }

        public event VuMeterDataDelegate VuMeterData;
    }
}
