/*
 * Builds the audiometer device in real or simulated mode. The two methods differ only in the
 * MagnumType they pass.
 */
using ZenveNo.HardwareControl;
using ZenveNo.GeneralHardware;
using ZenveNo.HitRemCore;
using HardwareTypes;
using HardwareDriver;
using App.AttenuatorCalibration;

namespace ZALNERO.Magnum.Hardware.MagnumHardware
{
    public static class HardwareFactory
    {
        public static IGeneralHardware CreateMagnumHardware()
        {
            return new AudiometerDevice(MagnumType.RealHardware);
        }

        public static IGeneralHardware CreateSimulatedHardware()
        {
            return new AudiometerDevice(MagnumType.Simulated);
        }
    }
}
