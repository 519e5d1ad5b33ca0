/*
 * Shapes white noise at gain 0.14 into pink noise with six first-order recursive terms plus a
 * one-sample-delayed term. The values b0 to b6 are kept in fields, so the filter state carries on
 * from one buffer into the next.
 */
using ZenveNo;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

namespace PinkNoiseGenerators
{
    class PinkNoiseGenerator : SignalGenerator
    {
        private double b0 = 0, b1 = 0, b2 = 0, b3 = 0, b4 = 0, b5 = 0, b6 = 0;

        /// <summary>
        /// Pink noise made by passing white noise through a bank of first-order filters.
        /// </summary>
        public override double[] Generate()
        {
            var buffer = GenerateWhiteNoise(0.14);

            for (var i = 0; i < BufferSize; i++)
            {
                var white = buffer[i];

                b0 = 0.99886 * b0 + white * 0.0555179;
                b1 = 0.99332 * b1 + white * 0.0750759;
                b2 = 0.96900 * b2 + white * 0.1538520;
                b3 = 0.86650 * b3 + white * 0.3104856;
                b4 = 0.55000 * b4 + white * 0.5329522;
                b5 = -0.7616 * b5 - white * 0.0168980;

                buffer[i] = b0 + b1 + b2 + b3 + b4 + b5 + b6 + white * 0.5362;

                // b6 is set after the output is summed, so each sample includes the previous input
                // scaled by 0.115926.
                b6 = white * 0.115926;
            }

            return buffer;
        }
    }
}
