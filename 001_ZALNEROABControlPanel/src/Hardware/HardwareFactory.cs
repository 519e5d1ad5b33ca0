/*
 * Chooses the hardware implementation for an instrument: Thor and Magnum get their own hardware
 * objects, and any other value falls back to the simulated hardware.
 */
using ZenveNo.GeneralHardware;
using ZALNERO.Magnum.Hardware;
using ZALNERO.Thor.Common.Hardware;

namespace ZALNERO.ABControlPanel.Hardware
{
    using MagnumHardware = ZALNERO.Magnum.Hardware.MagnumHardware;

    class HardwareFactory : IHardwareFactory
    {
        public IGeneralHardware Create(Instrument instrument)
        {
            switch (instrument)
            {
                case Instrument.Thor:
                    return ThorHardwareCreator.CreateHardware();
                case Instrument.Magnum:
                    return MagnumHardware.HardwareFactory.CreateMagnumHardware();
                default:
                    return SimulatedHardware;
            }
        }

        /// <summary>
        /// Each read calls CreateSimulatedHardware again instead of returning a stored instance.
        /// </summary>
        public IGeneralHardware SimulatedHardware 
        {
            get { return MagnumHardware.HardwareFactory.CreateSimulatedHardware(); }
        }
    }
}
