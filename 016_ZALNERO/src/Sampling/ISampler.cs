/*
 * Declares a sampler that is also a tone generator. It takes an averager, an output channel,
 * settle settings, threshold, tolerance and substitution data, and validates arrays. It also
 * reports its last error and level.
 */
using ZenveNo.GeneralHardware.HitRem;
using Averaging;
using MagnumOutputs;
using Tones;

namespace Sampling
{
    internal interface ISampler : IToneGenerator
    {
        IAverager AverageMethod { set; }
        MagnumOutputChannel Output { set; }
        int SettleCycles { set; }
        int SettleTime { set; }
        void Threshold(double value);
        void Tolerance(double value);
        bool IgnoreNoise { set; }
        byte[] Samples();
        byte[] SubstitutionData { set; }
        bool Validate(double[] data, bool strict);
        ErrorCode LastError();
        void Start();
        double Level();
    }
}
