/*
 * Lists two instruments and a factory contract that creates hardware for one of them or returns a
 * simulated instance.
 */
using ZenveNo.GeneralHardware;

namespace ZALNERO.ABControlPanel.Hardware
{
    internal enum Instrument
    {
        Thor, Magnum
    }

    internal interface IHardwareFactory
    {
        IGeneralHardware SimulatedHardware { get; }

        IGeneralHardware Create(Instrument instrument);
    }
}
