/*
 * Supplies a fresh zero-filled buffer of the shared BufferSize on every call.
 */
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

namespace SilenceGenerators
{
    class SilenceGenerator : SignalGenerator
    {
        public override double[] Generate()
        {
            return new double[BufferSize];
        }
    }
}
