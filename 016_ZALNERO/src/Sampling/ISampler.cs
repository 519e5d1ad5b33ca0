using ZenveNo.GeneralHardware.HitRem;
using Averaging;
using MagnumOutputs;
using Tones;

namespace Sampling
{
    /// <summary>
    /// Settle settings set how long to wait before sampling; Threshold and Tolerance are the limits
    /// Validate checks against.
    /// </summary>
    internal interface ISampler : IToneGenerator
    {
        IAverager AverageMethod { set; }
        MagnumOutputChannel Output { set; }
        int SettleCycles { set; }
        int SettleTime { set; }
        double Threshold { set; }
        double Tolerance { set; }
        bool IgnoreNoise { set; }
        byte[] Samples { get; }
        byte[] SubstitutionData { set; }
        /// <summary>
        /// The strict flag picks a tighter check; on failure LastError holds the reason.
        /// </summary>
        bool Validate(double[] data, bool strict);
        ErrorCode LastError { get; }
        void Start();
        double Level { get; }
    }
}
