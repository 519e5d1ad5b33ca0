using System;
using System.Linq;
using System.Threading;
using Microsoft.DirectX.DirectSound;
using Xunit;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.License;
using ZALNERO.Magnum.Hardware.MagnumHardware;

namespace Tests.Magnum
{
    public class MagnumHardwareTests : IDisposable
    {
        private readonly IGeneralHardware hardware = HardwareFactory.CreateMagnumHardware();

        public void Dispose()
        {
            hardware.Disconnect();
        }

        [Fact]
        public void Connect_OnTheUsbStandIn_ReadsTheFirmwareVersion()
        {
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
            information.CalibrationContact = "Service desk 42";
            manager.Save();
            information.CalibrationContact = "";

            manager.Reload();

            Assert.Equal("Service desk 42", information.CalibrationContact);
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
            for (int i = 0; i < 100 && !sounding; i++)
            {
                Thread.Sleep(20);
                sounding = player.Read(0, player.BytesLength).Any(b => b != 0);
            }
            Assert.True(sounding);
        }

        [Fact]
        public void RequestStart_WithoutLicence_IsRefused()
        {
            Assert.True(hardware.Connect(0));
            var measurement = new HitRemMeasurement();

            Assert.Throws<NotLicensedException>(() => ((IMeasurementLogic)hardware).RequestStart(measurement));
            Assert.Null(((IMeasurementLogic)hardware).ActiveMeasurement);
        }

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
