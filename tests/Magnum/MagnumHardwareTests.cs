/*
 * Connects the hardware from HardwareFactory.CreateMagnumHardware and builds MagnumHardwareControl
 * over a SimulatedCommunication link, then checks firmware reading, calibration storage, tone and
 * noise output, level correction, patient responses, microphone inputs and the licence check on
 * measurement start. xUnit makes a new instance, and so new hardware, for each test, and Dispose
 * disconnects it afterwards. Non-public members and internal types of the hardware control
 * assembly are reached by reflection through their names as strings, so a rename there fails only
 * when the test runs. Output tests read back SecondaryBuffer.LastCreated and measure single
 * frequencies with Power.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.DirectX.DirectSound;
using Xunit;
using ZenveNo.GeneralHardware;
using PatientResponse = ZenveNo.GeneralHardware.Audiometer.PatientResponse;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.GeneralHardware.HardwareCalibration;
using CorrectionCurve = ZenveNo.GeneralHardware.HitRem.CorrectionCurve;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.License;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardware;
using MagnumHardwareControl = ZALNERO.Magnum.Hardware.MagnumHardwareControl.HardwareControl;

namespace Tests.Magnum
{
    public class MagnumHardwareTests : IDisposable
    {
        private readonly IGeneralHardware hardware = HardwareFactory.CreateMagnumHardware();

        public void Dispose()
        {
            // Runs after every test, also after those that build their own control and never
            // connect this hardware.
            hardware.Disconnect();
        }

        [Fact]
        public void Connect_OnTheUsbStandIn_ReadsTheFirmwareVersion()
        {
            // Connect takes a serial number; 0 is what each test here passes.
            Assert.True(hardware.Connect(0));
            Assert.True(hardware.Connected);
            Assert.Equal(new Version(2, 4, 17, 0), hardware.GetInterface<IVersionInfo>().FirmwareVersion);
        }

        [Fact]
        public void Calibration_SavedToDataStorage_IsLoadedBack()
        {
            Assert.True(hardware.Connect(0));
            var information = hardware.GetInterface<ICalibrationInformation>();
            var manager = hardware.GetInterface<ICalibrationManager>();
            int externalSaves = 0;
            manager.ExternalDataSave += () => externalSaves++;
            information.CalibrationContact = "Service desk 42";
            manager.Save();
            // Cleared before Reload so that the next assert can only pass if the contact came back
            // from storage.
            information.CalibrationContact = "";

            manager.Reload();

            Assert.Equal("Service desk 42", information.CalibrationContact);
            // One Save raises ExternalDataSave once.
            Assert.Equal(1, externalSaves);
        }

        [Fact]
        public void Calibration_BrokenInDataStorage_ReportsTheFailedLoad()
        {
            Assert.True(hardware.Connect(0));
            var manager = hardware.GetInterface<ICalibrationManager>();
            // The manager's private dataStorage field, taken by reflection, lets the test
            // overwrite entry 0 with bytes the load must reject.
            var storage = (IDataStorage)manager.GetType().GetField("dataStorage", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            storage[0] = new byte[] { 16, 0, 0, 0, 1, 0, 0, 0, 4, 0, 0, 0, 1, 2, 3, 4 };
            var failed = false;
            // CalibrationLoadFailed is a delegate set with =, not an event, so this replaces any
            // handler already there.
            manager.CalibrationLoadFailed = () => failed = true;

            manager.Reload();

            Assert.True(failed);
        }

        [Fact]
        public void ToneSwitch_PlaysTheSineGeneratorsBlocks()
        {
            Assert.True(hardware.Connect(0));
            ISignalControl signal = hardware.GetInterface<IOutputControl>()[0].Signal;
            signal.SignalType = SignalType.SineTone;
            signal.Frequency = 1000;

            IToneSwitch toneSwitch = hardware.GetInterface<IAudiometerControl>()[0].ToneSwitch;
            toneSwitch.Mute = false;
            toneSwitch.ToneSwitch = true;

            SecondaryBuffer player = SecondaryBuffer.LastCreated;
            bool sounding = false;
            // Polls up to 100 times 20 ms, two seconds, until any byte of the buffer is non-zero.
            for (int i = 0; i < 100 && !sounding; i++)
            {
                Thread.Sleep(20);
                sounding = player.Read(0, player.BytesLength).Any(b => b != 0);
            }
            Assert.True(sounding);
        }

        [Fact]
        public void SingleSidePulse_OnAHardwareToneSwitchSignal_KeepsTicking()
        {
            Assert.True(hardware.Connect(0));
            hardware.GetInterface<IOutputControl>()[0].Signal.SignalType = SignalType.Silence;
            IToneSwitch toneSwitch = hardware.GetInterface<IAudiometerControl>()[0].ToneSwitch;
            toneSwitch.ToneSwitch = true;

            ((IPulse)toneSwitch).PulseType = ZenveNo.AudiogramSuiteAndModuleInterface.PulseType.SingleSidePulse;

            // Each tick runs on the thread pool, where an exception ends the process.
            Thread.Sleep(300);
            // The test passes if the process is still alive after 300 ms of ticks and the pulse
            // type has stayed.
            Assert.Equal(ZenveNo.AudiogramSuiteAndModuleInterface.PulseType.SingleSidePulse, ((IPulse)toneSwitch).PulseType);
        }

        /// <summary>
        /// The narrow-band noise generator filters white noise through 003's band-pass biquads:
        /// what it plays has its power at its frequency.
        /// </summary>
        [Fact]
        public void NarrowBandNoise_HasItsPowerAtItsFrequency()
        {
            Assert.True(hardware.Connect(0));
            ISignalControl signal = hardware.GetInterface<IOutputControl>()[0].Signal;
            signal.SignalType = SignalType.NarrowBandNoise;
            signal.Frequency = 1000;
            IToneSwitch toneSwitch = hardware.GetInterface<IAudiometerControl>()[0].ToneSwitch;
            toneSwitch.Mute = false;
            toneSwitch.ToneSwitch = true;

            SecondaryBuffer player = SecondaryBuffer.LastCreated;
            byte[] played = new byte[0];
            // Same two-second poll as the tone test, but keeping the bytes once they are not all
            // zero.
            for (int i = 0; i < 100 && played.All(b => b == 0); i++)
            {
                Thread.Sleep(20);
                played = player.Read(0, player.BytesLength);
            }
            // 16-bit stereo at 44.1 kHz: both channels summed.
            double[] samples = Enumerable.Range(0, played.Length / 4)
                .Select(i => (double)BitConverter.ToInt16(played, 4 * i) + BitConverter.ToInt16(played, 4 * i + 2)).ToArray();
            // A power ratio above 100 means at least 20 dB more at 1000 Hz than at 4000 Hz.
            Assert.True(Power(samples, 1000) > 100 * Power(samples, 4000));
        }

        /// <summary>
        /// A correction curve holds power factors: 10 dB of correction raises the level that each
        /// of the hardware control's meters reports by 10 dB.
        /// </summary>
        [Fact]
        public void Correction_RaisesTheMeasuredLevelsByItsDecibels()
        {
            Assembly assembly = typeof(MagnumHardwareControl).Assembly;
            // Built over a link that is never connected; only the narrowband meter takes the
            // control.
            var control = new MagnumHardwareControl(new SimulatedCommunication("Magnum"), true);
            // 4410 samples, 0.1 s at 44.1 kHz, of a 1 kHz sine with amplitude 1.
            double[] tone = Enumerable.Range(0, 4410).Select(i => Math.Sin(2 * Math.PI * 1000 * i / 44100)).ToArray();
            // Creates an internal type by full name through its public constructor for these
            // arguments; a name the assembly does not hold makes GetType return null here.
            Func<string, object[], object> create = (name, arguments) => Activator.CreateInstance(assembly.GetType(name), BindingFlags.Public | BindingFlags.Instance, null, arguments, null);
            // Looks methods up by name alone among public members, so each named method must be
            // the only one of that name on its type.
            Func<object, string, object[], object> call = (target, method, arguments) => target.GetType().GetMethod(method).Invoke(target, arguments);

            // AverageTime 10 and ComputeAverage run twice on copies of the tone; only the second
            // result is returned.
            Func<CorrectionCurve, double> processor = curve =>
            {
                object meter = create("HitRemProcessing.HitRemProcessor", new object[0]);
                meter.GetType().GetProperty("AverageTime").SetValue(meter, 10);
                call(meter, "Correction", new object[] { curve });
                call(meter, "ComputeAverage", new object[] { tone.Clone() });
                return (double)call(meter, "ComputeAverage", new object[] { tone.Clone() });
            };
            Func<CorrectionCurve, double> narrowband = curve =>
            {
                object meter = create("App.Measurement.Filtering.NarrowbandLevelMeter", new object[] { control });
                meter.GetType().GetProperty("AverageTime").SetValue(meter, 10);
                call(meter, "Correction", new object[] { curve });
                call(meter, "ChangeFrequency", new object[] { 1000 });
                // -200 is taken as no level yet: the loop feeds the tone again until another value
                // comes back.
                double level = -200;
                while (level == -200)
                    level = (double)call(meter, "ComputeAverage", new object[] { tone.Clone() });
                return level;
            };
            Func<CorrectionCurve, double> exponential = curve =>
            {
                object meter = create("ExponentialAverage.ExponentialPowerAverager", new object[0]);
                call(meter, "SetCalibration", new object[] { curve });
                // Process gets the tone array itself, not a copy, and null as its second argument.
                call(meter, "Process", new object[] { tone, null });
                return (double)call(meter, "GetLevel", new object[0]);
            };
            Func<CorrectionCurve, double> filterBank = curve =>
            {
                object bank = create("FilterBank.OctaveFilterBank", new object[0]);
                call(bank, "BuildCorrectionWeights", new object[] { curve });
                // A flat spectrum of 512 ones with weight 1.0; band 24 of the public field
                // currentSpectrum is the level compared.
                call(bank, "AddSpectrum", new object[] { Enumerable.Repeat(1.0, 512).ToArray(), 1.0 });
                return ((double[])bank.GetType().GetField("currentSpectrum").GetValue(bank))[24];
            };

            // Each meter runs twice, with a 10 dB curve and with NoCorrection; their results must
            // differ by 10 within six decimal places, which also requires every meter to report in
            // decibels.
            foreach (var level in new[] { processor, narrowband, exponential, filterBank })
                Assert.Equal(10, level(new CorrectionCurve(10)) - level(CorrectionCurve.NoCorrection), 6);
        }

        /// <summary>The power of one frequency in the samples (Goertzel).</summary>
        private static double Power(double[] samples, double frequency)
        {
            // Goertzel: coefficient is 2·cos(2πf/44100), about 1.9797 for 1000 Hz, and each sample
            // updates current = sample + coefficient·previous − beforePrevious.
            double coefficient = 2 * Math.Cos(2 * Math.PI * frequency / 44100), previous = 0, beforePrevious = 0;
            foreach (double sample in samples)
            {
                double current = sample + coefficient * previous - beforePrevious;
                beforePrevious = previous;
                previous = current;
            }
            // Squared magnitude of that frequency's bin, in sample units squared; the callers only
            // compare two such values.
            return previous * previous + beforePrevious * beforePrevious - coefficient * previous * beforePrevious;
        }

        [Fact]
        public void PatientResponseEvent_ReachesTheSubscriberOnce()
        {
            var link = new SimulatedCommunication("Magnum");
            // The link is connected before the control is built on it, unlike the tests that only
            // query inputs.
            link.Connect(0);
            var control = new MagnumHardwareControl(link, true);
            var responses = new List<PatientResponse>();
            control.GetControlInterface<IAudiometerControl>().OnPatientResponse += responses.Add;

            // The simulated link raises an event code with one byte of data, here the
            // Response1Pressed value.
            link.RaiseEvent(0x1401, (byte)PatientResponse.Response1Pressed);

            // Assert.Single fails if the response arrives twice or not at all.
            Assert.Equal(PatientResponse.Response1Pressed, Assert.Single(responses));
        }

        [Fact]
        public void MicrophoneChannels_OfferTheirOwnSource_AndRefuseTheOthers()
        {
            var inputs = new MagnumHardwareControl(new SimulatedCommunication("Magnum"), true).GetControlInterface<IInputControl>();
            // Invokes the public IsInputAvailable of the input's runtime type with the number cast
            // to MicrophoneInput.
            Func<int, int, bool> available = (index, source) =>
                (bool)inputs[index].GetType().GetMethod("IsInputAvailable").Invoke(inputs[index], new object[] { (MicrophoneInput)source });

            // Channel 0 accepts source 516 and refuses 517; channel 1 the reverse.
            Assert.True(available(0, 516));
            Assert.False(available(0, 517));
            Assert.True(available(1, 517));
            Assert.False(available(1, 516));
        }

        [Fact]
        public void MicrophoneChannel_EndingCalibration_LetsItSwitchAgain()
        {
            var link = new SimulatedCommunication("Magnum");
            link.Connect(0);
            IInput input = new MagnumHardwareControl(link, true).GetControlInterface<IInputControl>()[0];
            input.Input = (MicrophoneInput)513;
            Action<bool> beginCalibration = activate => input.GetType().GetMethod("BeginCalibration").Invoke(input, new object[] { activate });
            // CanSwitch is non-public, so it is read by reflection.
            PropertyInfo canSwitch = input.GetType().GetProperty("CanSwitch", BindingFlags.NonPublic | BindingFlags.Instance);

            // BeginCalibration(true) must block switching and BeginCalibration(false) must lift
            // the block again.
            beginCalibration(true);
            Assert.False((bool)canSwitch.GetValue(input));
            beginCalibration(false);
            Assert.True((bool)canSwitch.GetValue(input));
        }

        [Fact]
        public void MicrophoneChannel_HoldingARecordedOnlyInput_IsEnabledAndConnectedWithoutSendingIt()
        {
            var link = new SimulatedCommunication("Magnum");
            link.Connect(0);
            var control = new MagnumHardwareControl(link, true);
            IInput input = control.GetControlInterface<IInputControl>()[0];
            // InputCopy is set before Enabled and before Connect, so the connect sequence meets it
            // already chosen.
            input.Input = MicrophoneInput.InputCopy;

            input.GetType().GetProperty("Enabled").SetValue(input, true);
            control.Connect();

            Assert.True(control.Connected);

            // Connecting must keep InputCopy as the input instead of replacing it.
            Assert.Equal(MicrophoneInput.InputCopy, input.Input);
        }

        [Fact]
        public void RequestStart_WithoutLicence_IsRefused()
        {
            Assert.True(hardware.Connect(0));
            var measurement = new HitRemMeasurement();

            // RequestStart throws NotLicensedException instead of answering, and the refused
            // measurement must not be left as ActiveMeasurement.
            Assert.Throws<NotLicensedException>(() => ((IMeasurementLogic)hardware).RequestStart(measurement));
            Assert.Null(((IMeasurementLogic)hardware).ActiveMeasurement);
        }

        /// <summary>
        /// A bare IMeasurement that only carries a fixed MeasurementId; Start and Stop do nothing
        /// and EndMeasurement is never raised.
        /// </summary>
        private class HitRemMeasurement : IMeasurement
        {
            public int MeasurementId
            {
                get { return 0x00070001; }
            }

            public Type GetInterfaceType
            {
                get { return typeof(IMeasurement); }
            }

            public bool Running
            {
                get { return false; }
            }

            public void Start()
            {
            }

            public void Stop()
            {
            }

            public bool GetFeatureSupported(string feature)
            {
                return false;
            }

            public event EndMeasurementDelegate EndMeasurement;
        }
    }
}
