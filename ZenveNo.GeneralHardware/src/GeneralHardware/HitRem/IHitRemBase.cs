/*
 * Settings every HitRem measurement adds to IMeasurement: the stimulus (signal type, frequency,
 * warble, level, coil current), the transducers, the battery simulator, repetition, noise and
 * reference options, and a custom correction.
 */
using System.Collections.Generic;
using ZenveNo.GeneralHardware;

namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Settings and events shared by every HitRem measurement.</summary>
    public interface IHitRemBase : IMeasurement
    {
        SignalType SignalType { get; set; }
        int Frequency { get; set; }
        double WarbleIntensity { get; set; }
        double WarbleFrequency { get; set; }
        double InputLevel { get; set; }
        double CoilCurrent { get; set; }
        OutputTransducer OutputTransducer { get; set; }
        InputTransducer RefenceTransducer { get; set; }
        InputTransducer MeasuringTransducer { get; set; }
        /// <summary>
        /// A Battery struct; Battery.Default is 1.3 V with an impedance of 0 ohm.
        /// </summary>
        Battery BatterySimulator { get; set; }
        bool Continuous { get; set; }
        int ContinuousDelay { get; set; }
        int Precondition { get; set; }
        int MeasurementCount { get; set; }
        bool IgnoreNoise { get; set; }
        bool UseRmsMeter { get; set; }
        double ReferenceTolerance { get; set; }
        ReferenceMethod ReferenceMethod { get; set; }
        /// <summary>
        /// A 201-point CorrectionCurve; setting CorrectionCurve.NoCorrection applies 0 dB, a power
        /// factor of 1, at every point.
        /// </summary>
        CorrectionCurve CustomCorrectionCurve { get; set; }
        bool HasSubstitutionReference { get; }
        bool SaveReferenceDataToOppposite { get; set; }
        IMonitor Monitor { get; }
        /// <summary>
        /// Limits are given per frequency here; SetMeasuringBroadbandMaxLevel takes one level with
        /// no frequency.
        /// </summary>
        void SetMeasuringMaxLevel(int frequency, double level);
        void SetMeasuringBroadbandMaxLevel(double level);
        event BatteryCurrentDelegate BatteryCurrent;
        /// <summary>
        /// Raised with a WarningCode, such as LowInputLevel.
        /// </summary>
        event WarningDelegate Warning;
    }
}
