/*
 * Declares an averager that is also a tone generator, with cycle and time settings, a correction
 * curve, accumulation, reset, a readiness check and averaging of sample arrays.
 */
using ZenveNo.GeneralHardware.HitRem;
using Tones;

namespace Averaging
{
    internal interface IAverager : IToneGenerator
    {
        int AverageCycles { get; set; }
        int AverageTime { get; set; }
        int CycleCount();
        double WarbleFrequency { set; }
        double ComputeAverage(double[] samples);
        void Correction(CorrectionCurve value);
        void Accumulate();
        void Reset();
        bool IsReady();
    }
}
