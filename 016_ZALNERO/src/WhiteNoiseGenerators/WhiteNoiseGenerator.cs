/*
 * Returns uniform noise in [-1, 1) at gain 1 from GenerateWhiteNoise.
 */
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

namespace WhiteNoiseGenerators
{
    class WhiteNoiseGenerator : SignalGenerator
    {
        public override double[] Generate()
        {
            return GenerateWhiteNoise(1);
        }
    }
}
