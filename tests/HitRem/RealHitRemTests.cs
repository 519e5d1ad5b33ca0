using System;
using System.Collections.Generic;
using Xunit;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl;
using ZenveNo.HitRemCore;
using HardwareOutput = ZenveNo.HardwareControl.Hardware.OutputTransducer;
using IHardwareRms = ZenveNo.HardwareControl.HitRem.IRmsMeasurement;
using IReferenceControl = ZenveNo.HardwareControl.HitRem.IReferenceControl;

namespace Tests.HitRem
{
    /// <summary>
    /// The real HitRem family on a hardware that answers like the device: the hardware RMS
    /// measurement reports one result and ends when it is started. The start slot stands for the
    /// adapter behind its licence check.
    /// </summary>
    public class RealHitRemTests
    {
        private class Calibration : CalibrationBase
        {
            public Calibration() : base(null)
            {
                SetCalibrationValue(InputTransducer.ExternalMic, 0);
                SetCalibrationValue(InputTransducer.Microphone, 0);
            }

            public override void Load(System.Xml.XmlElement root)
            {
            }

            public override void Save(System.Xml.XmlElement root)
            {
            }

            public override int GetPreRecordedCalibrationLevel(SignalType signal)
            {
                return 0;
            }
        }

        [Fact]
        public void RmsMeasurementSetsTheReferenceAndForwardsTheHardwareResult()
        {
            var handlers = new Dictionary<string, Func<FakeHardware, object[], object>>
            {
                { "IOutputControl.get_SupportedOutputs", (f, a) => new[] { HardwareOutput.Casing } },
                { "IMeasurementControl.AssignInputs", (f, a) => new[] { 0, 1 } },
                { "IMeasurement.FirmwareSupportsMeasurement", (f, a) => true },
                {
                    "IMeasurement.Start", (f, a) =>
                    {
                        ((SimpleMeasurementDelegate)f["NewMeasurement"])(70.5, 92.25);
                        ((EndMeasurementDelegate)f["EndMeasurement"])(0);
                        return null;
                    }
                },
            };
            var hardware = FakeHardware.Create<IHardwareControl>(handlers);
            var slot = new StartSlot();
            var logic = new MainHitRemLogic(hardware, slot, FakeHardware.Create<ILocalSettings>(handlers))
            {
                Calibration = new Calibration()
            };
            var rms = logic.CreateMeasurement<IRmsMeasurement>();
            rms.InputLevel = 70;
            var results = new List<double>();
            var ended = -2;
            rms.NewMeasurement += (level, value) => results.Add(value);
            rms.EndMeasurement += code => ended = code;

            rms.Start();

            Assert.Equal(new[] { 92.25 }, results);
            Assert.Equal(0, ended);
            Assert.Null(slot.ActiveMeasurement);
            var device = hardware.GetControlInterface<ZenveNo.HardwareControl.HitRem.IMeasurementControl>().CreateMeasurement<IHardwareRms>();
            Assert.Equal(70.0, device.ReferenceControl.ReferenceLevel);
            Assert.Equal(12500, device.ReferenceControl.ManualReferenceValue);
        }
    }
}
