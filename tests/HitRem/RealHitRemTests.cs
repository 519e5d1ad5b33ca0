using System.Linq;
using System.Threading;
using System.Xml;
using Xunit;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware.HitRem.Calibration;
using ZenveNo.HitRemCore;
using MagnumHardwareControl = ZALNERO.Magnum.Hardware.MagnumHardwareControl.HardwareControl;

namespace Tests.HitRem
{
    /// <summary>
    /// The real HitRem family on the Magnum hardware control over the USB device stand-in, whose
    /// capture is silence. The start slot stands for the adapter behind its licence check.
    /// </summary>
    public class RealHitRemTests
    {
        /// <summary>
        /// Keeps the local settings in memory: Root is an empty correction_curves element under
        /// LocalSettings, and Reload, Save and Export do nothing.
        /// </summary>
        private class LocalSettings : ILocalSettings
        {
            private readonly XmlDocument document = new XmlDocument();

            public LocalSettings()
            {
                document.LoadXml("<LocalSettings><correction_curves/></LocalSettings>");
            }

            public string LocalSettingsDirectory
            {
                get { return "."; }
            }

            public XmlElement Root
            {
                get { return document.DocumentElement; }
            }

            public void Reload()
            {
            }

            public void Save()
            {
            }

            public void Export(XmlElement element)
            {
            }

            /// <summary>
            /// Declared because the interface requires it; nothing here raises it.
            /// </summary>
            public event ReloadedDelegate SettingsReloaded;
        }

        [Fact]
        public void RmsMeasurementOnTheMagnumControlMeasuresTheStandInsCapture()
        {
            var communication = new ZenveNo.UsbCommunication.UsbCommunication(6);
            Assert.True(communication.Connect(0));
            var hardware = new MagnumHardwareControl(communication, false);
            hardware.Connect();
            // The test keeps its own reference to the slot so it can check ActiveMeasurement after
            // each start.
            var slot = new StartSlot();
            var logic = new MainHitRemLogic(hardware, slot, new LocalSettings()) { Calibration = new EmptyCalibration() };
            var rms = logic.CreateMeasurement<IRmsMeasurement>();
            // A transducer without a calibration curve refuses the start and frees the slot.
            rms.RefenceTransducer = InputTransducer.Microphone;
            Assert.Throws<NotCalibratedException>(() => rms.Start());
            Assert.Null(slot.ActiveMeasurement);
            // The Magnum inputs take no HitRem transducer, and its reference control no method None.
            rms.RefenceTransducer = InputTransducer.None;
            rms.MeasuringTransducer = InputTransducer.None;
            rms.ReferenceMethod = ReferenceMethod.Coupler2CcSubstitution;
            var results = 0;
            // Overwritten by the NewMeasurement handler; the assert compares it with two negative
            // infinities.
            var levels = new double[2];
            var ended = new ManualResetEvent(false);
            // -2 is left in place if EndMeasurement never sets a code, so the assert on 0 would
            // then fail.
            var code = -2;
            // Both handlers are attached before Start, so no result or end event can be missed.
            rms.NewMeasurement += (reference, measured) => { results++; levels = new[] { reference, measured }; };
            rms.EndMeasurement += c => { code = c; ended.Set(); };

            rms.Start();

            // Blocks for up to 20 seconds until the EndMeasurement handler sets the event.
            Assert.True(ended.WaitOne(20000));
            // The hardware control is disconnected before the USB link beneath it.
            hardware.Disconnect();
            communication.Disconnect();
            Assert.Equal(0, code);
            Assert.Equal(1, results);
            Assert.Equal(new[] { double.NegativeInfinity, double.NegativeInfinity }, levels);
            // A measurement that has finished hands the start slot back.
            Assert.Null(slot.ActiveMeasurement);
        }

        [Fact]
        public void CalibrationTypesOfBothLogicsAreTheClassesTheyCreate()
        {
            // This logic is never connected; creating the measurements and listing their types
            // works without a link.
            var hardware = new MagnumHardwareControl(new ZenveNo.UsbCommunication.UsbCommunication(6), false);
            IMainHitRemLogic logic = new MainHitRemLogic(hardware, new StartSlot(), new LocalSettings()) { Calibration = new EmptyCalibration() };
            var created = new object[]
            {
                logic.CreateMeasurement<ITubeCalibration>(), logic.CreateMeasurement<ICouplerCalibration>(),
                logic.CreateMeasurement<IBatterySimulatorCalibration>(), logic.CreateMeasurement<IPreRecordedDataCalibration>()
            };
            // Assert.Equal compares the two sequences in order: tube, coupler, battery simulator,
            // then pre-recorded data.
            Assert.Equal(created.Select(m => m.GetType()), logic.CalibrationMeasurements());

            // The simulated logic offers only tube and pre-recorded data calibrations, so its list
            // holds two types.
            logic = new ZenveNo.HitRemCore.Simulation.MainHitRemLogic(new StartSlot());
            created = new object[] { logic.CreateMeasurement<ITubeCalibration>(), logic.CreateMeasurement<IPreRecordedDataCalibration>() };
            Assert.Equal(created.Select(m => m.GetType()), logic.CalibrationMeasurements());
        }
    }
}
