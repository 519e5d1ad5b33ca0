using System;
using Xunit;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Auxiliary;
using ZALNERO.Magnum.Hardware.MagnumHardware;

namespace Tests.Magnum
{
    public class MagnumHardwareTests
    {
        [Fact]
        public void Connect_OnTheUsbStandIn_ReadsTheFirmwareVersion()
        {
            IGeneralHardware hardware = HardwareFactory.CreateMagnumHardware();
            try
            {
                Assert.True(hardware.Connect(0));
                Assert.True(hardware.Connected);
                Assert.Equal(new Version(2, 4, 17, 0), hardware.GetInterface<IVersionInfo>().FirmwareVersion);
            }
            finally
            {
                hardware.Disconnect();
            }
        }
    }
}
