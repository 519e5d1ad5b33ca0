using System.Linq;
using Xunit;
using ZenveNo.AudiometerCore;
using ZenveNo.AudiometerCore.Calibration;
using ZenveNo.CommonTools;
using ZenveNo.CommonTools.InterfaceTools;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using OutputTransducer = ZenveNo.GeneralHardware.Audiometer.OutputTransducer;
using SignalType = ZenveNo.GeneralHardware.Audiometer.SignalType;
using FilterType = ZenveNo.GeneralHardware.Audiometer.FilterType;

namespace Tests.Engine
{
    /// <summary>
    /// The engine on the Magnum hardware control over the simulated device link, built as 015's
    /// AudiometerDevice builds it; the start is granted by the test (behind the licence check).
    /// </summary>
    public class AudiometerEngineTests
    {
        private readonly HardwareControl hardwareControl;
        private readonly CalibrationValues calibration;
        private readonly IAudiometer audiometer;

        public AudiometerEngineTests()
        {
            SimulatedCommunication communication = new SimulatedCommunication("Magnum");
            communication.Connect(0);
            hardwareControl = new HardwareControl(communication, true);
            hardwareControl.Connect();
            CalibrationConditions conditions = new CalibrationConditions(null);
            AudiometerStandard standard = new AudiometerStandard(AudiometerStandard.LoadAudiometerStandard(), conditions);
            CustomFreeFieldStandard custom = new CustomFreeFieldStandard();
            standard.StandardCorrections = new IStandardCorrection[] { new FreeFieldConfigurationStandard(AudiometerStandard.LoadAudiometerStandard()), custom };
            CalibrationFeatures features = new CalibrationFeatures(hardwareControl);
            calibration = new CalibrationValues(hardwareControl, custom, new FreeFieldSetup(), features);
            ((TransducerSetup)calibration.GetTransducerSetup(OutputTransducer.Earphone)).TransducerType = TransducerType.TDH39;
            foreach (int frequency in new[] { 1000, 4000 })
                calibration.SetCalibrationValue(calibration.GetCalibrationElement(OutputTransducer.Earphone, SignalType.Tone, frequency, FilterType.Standard), 100.0);
            AudMeasurementFactory factory = new AudMeasurementFactory(new GrantingLogic(), hardwareControl, new InterfaceProvider(), calibration, calibration,
                standard, custom, null, features, new FeatureTable());
            audiometer = factory.CreateMeasurement<IAudiometer>();
        }

        private IOutput Output
        {
            get { return hardwareControl.GetControlInterface<IOutputControl>()[0]; }
        }

        [Fact]
        public void LevelFrequencyOutputAndToneSwitch_ReachTheHardwareChannel()
        {
            audiometer.Start();
            IVirtualChannel channel = audiometer.VirtualChannel1;
            channel.SignalType = SignalType.Tone;
            channel.HardwareChannel1.Output = OutputTransducer.TDH39_Right;
            channel.Frequency = 1000;
            channel.Level = 40;
            channel.ToneSwitch = true;

            Assert.Equal(ZenveNo.HardwareControl.Hardware.OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_EARPHONE_INSITU, Output.Output);
            Assert.Equal(1000, Output.Signal.Frequency);
            // 100 dB SPL at 0 dB attenuation, 40 dB HL + 7.0 dB reference (TDH39 at 1 kHz).
            Assert.Equal(53.0, Output.AttenuatorLevel, 3);
            Assert.True(hardwareControl.GetControlInterface<IAudiometerControl>()[0].ToneSwitch.ToneSwitch);
        }

        [Fact]
        public void StandardReference_ChangesTheAttenuation_AndTheRangeLimitsTheLevel()
        {
            audiometer.Start();
            IVirtualChannel channel = audiometer.VirtualChannel1;
            channel.HardwareChannel1.Output = OutputTransducer.TDH39_Left;
            channel.Frequency = 4000;
            channel.Level = 40;
            // The 4 kHz reference is 9.5 dB.
            Assert.Equal(50.5, Output.AttenuatorLevel, 3);

            // 100 dB SPL calibration less the 9.5 dB reference caps the level at 90 dB HL.
            Assert.Equal(90.0, channel.HardwareChannel1.MaxLevel);
            channel.Level = 120;
            Assert.Equal(0.5, Output.AttenuatorLevel, 3);
        }

        [Fact]
        public void CalibratedFrequencies_AreTheStoredPointsOfTheOutput()
        {
            Assert.Equal(new[] { 1000, 4000 }, audiometer.GetCalibratedFrequencies(OutputTransducer.TDH39_Right, SignalType.Tone, FilterType.Standard).ToArray());
            Assert.Empty(audiometer.GetCalibratedFrequencies(OutputTransducer.B71, SignalType.Tone, FilterType.Standard));
        }

        private class GrantingLogic : IMeasurementLogic
        {
            public IMeasurement ActiveMeasurement { get; private set; }

            public bool RequestStart(IMeasurement measurement)
            {
                ActiveMeasurement = measurement;
                return true;
            }

            public bool RequestStart(IMonitorActivity activity)
            {
                return true;
            }

            public void StopMeasurement(IMeasurement measurement)
            {
                ActiveMeasurement = null;
            }
        }
    }
}
