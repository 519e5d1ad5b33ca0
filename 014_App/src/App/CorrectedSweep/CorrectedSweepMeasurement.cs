/*
 * Builds a correction curve by adding a cross curve to a reference measurement's combined curve.
 * The constructor resamples the 201-point octave cross curve onto a linear 512-bin frequency grid,
 * which is kept as sumCurve. GetCombinedCurve builds the summed curve the first time it is asked
 * for and caches it. If the sum has a positive peak, the whole curve is shifted down so that peak
 * sits at 0. ResetCache drops the cache, so the next GetCombinedCurve rebuilds it.
 */
using System;
using System.Linq;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore;
using ZenveNo.HardwareControl.HitRem;
using HitRemMeasurement;

namespace App.CorrectedSweep
{
    class CorrectedSweepMeasurement : LinearizedMeasurementBase
    {
        /// <summary>
        /// Source of the base curve and of ControlMeasurement; when null, the sum starts from a
        /// new, empty LinearizationCurve.
        /// </summary>
        readonly LinearizedMeasurementBase m_RefWithOutputToneNoiseRef;
        /// <summary>
        /// Cached result of CalculatePinkReference; it is rebuilt only while it is null.
        /// </summary>
        LinearizationCurve curve;
        readonly CorrectionCurve crossCurve;
        /// <summary>
        /// The cross curve resampled to linear bins, where bin i is at i times the frequency
        /// increment.
        /// </summary>
        readonly LinearizationCurve sumCurve;
        readonly OctaveFrequencies octaveFrequencies;
        double refLevel;

        public override MeasurementFlags Type
        {
            get { return MeasurementFlags.CrossCurveExcitationNoise; }
        }

        public override IMeasurement ControlMeasurement
        {
            get
            {
                if (m_RefWithOutputToneNoiseRef == null)
                    return null;
                else
                    return m_RefWithOutputToneNoiseRef.ControlMeasurement;
            }
        }

        public override void ResetCache()
        {
            if (m_RefWithOutputToneNoiseRef != null)
            {
                m_RefWithOutputToneNoiseRef.ResetCache();
                curve  = null;
            }
        }

        public CorrectedSweepMeasurement(HitRemMeasurementBase main, MainHitRemLogic m,
            LinearizedMeasurementBase lastExcitationSettings, CorrectionCurve crossCurve)
            : base(main, m)
        {
            this.crossCurve = crossCurve;
            sumCurve = new LinearizationCurve();
            octaveFrequencies = OctaveFrequencies.Instance;
            double inc = m.GetFrequencyIncrement();
            this.m_RefWithOutputToneNoiseRef = lastExcitationSettings;

            // The interpolation table uses log10 of each octave frequency as x and the cross-curve
            // value as y, so values are interpolated on a log frequency axis.
            ZenveNo.CommonTools.MathTools.Interpolation interpolation = new ZenveNo.CommonTools.MathTools.Interpolation(201, 1);
            for (int i = 0; i < 201; i++)
            {
                interpolation.SetValue(i, Math.Log10(octaveFrequencies[i]), crossCurve[i]);
            }
            // calculate new curve interpolated in log10 on linear frequency scale
            sumCurve[0] = 0; // 0Hz
            double frequ = 0.0;
            // With an increment of 50, for example, bin 3 is 150 Hz and takes the interpolated
            // value at log10(150) ≈ 2.18.
            for (int i = 1; i < 512; i++)
            {
                frequ = frequ + inc;
                sumCurve[i] = interpolation[Math.Log10(frequ)];
            }
        }

        public override LinearizationCurve GetCombinedCurve()
        {
            if (curve == null)
                CalculatePinkReference();
            return curve;
        }

        public override LinearizationCurve GetInterpolatedCurve()
        {
            return sumCurve;
        }

        public override double GetReferenceOffset()
        {
            return refLevel;
        }

        LinearizationCurve CalculatePinkReference()
        {
            LinearizationCurve fullCurve;
            if (m_RefWithOutputToneNoiseRef == null)
            {
                fullCurve = new LinearizationCurve();
            }
            else
                fullCurve = m_RefWithOutputToneNoiseRef.GetCombinedCurve();

            if (crossCurve == null)
                return fullCurve;

            this.curve = new LinearizationCurve();
            // The search starts at 0, so negative peaks are ignored and an all-negative curve is
            // left unshifted.
            double maxRefLV = 0;
            for (int i = 0; i < 512; i++)
            {
                curve[i] = fullCurve[i] + sumCurve[i];
                maxRefLV = Math.Max(maxRefLV, curve[i]);
            }

            // With a peak of 3, every bin drops by 3 and the peak becomes 0.
            if (maxRefLV > 0)
            {
                for (int i = 0; i < 512; i++)
                {
                    curve[i] = curve[i] - maxRefLV;
                }
            }
            return curve;
        }
    }
}
