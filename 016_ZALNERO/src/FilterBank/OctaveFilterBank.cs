/*
 * Turns a stream of 512-bin power spectra into level arrays. AddSpectrum multiplies each bin by a
 * weight built by BuildCorrectionWeights, which must run first because _correction is null until
 * then. It then updates a per-bin exponentially smoothed power and its level. On every second call
 * it also computes a level from the mean of the last two corrected spectra. Between calls the
 * state lives in the two-slot spectrum buffer, its index and smoothedPower.
 */
using System;
using ZenveNo.HitRemCore;
using ZenveNo.CommonTools.MathTools;
using ZenveNo.GeneralHardware.HitRem;
using MeasurementControls;

namespace FilterBank
{
    internal class OctaveFilterBank
    {
        private static readonly OctaveFrequencies _octaveFrequencies = OctaveFrequencies.Instance;

        public readonly double[] averagedSpectrum;
        public readonly double[] smoothedPower;
        public readonly double[] currentSpectrum;
        private double[] _correction;
        private readonly double[][] _spectrums;
        private int _spectrumsIndex;

        public OctaveFilterBank()
        {
            this.averagedSpectrum = new double[512];
            this.smoothedPower = new double[512];
            this.currentSpectrum = new double[512];
            // Two slots alternate to hold the last two corrected spectra, and _spectrumsIndex
            // picks the slot to write next.
            this._spectrums = new double[2][];
            for (int i = 0; i < this._spectrums.Length; i++)
            {
                this._spectrums[i] = new double[512];
            }
        }

        public void ClearSmoothedPower()
        {
            for (int i = 0; i < 512; i++)
            {
                this.smoothedPower[i] = 0.0;
            }
        }

        public void AddSpectrum(double[] spectrum, double smooth)
        {
            // smooth is the weight given to the new spectrum: 1 replaces the smoothed power
            // outright and 0 freezes it. For example, a mean of 4, v = 2 and smooth = 0.25 give
            // 4*0.75 + 2*0.25 = 3.5.
            double inv = 1.0 - smooth;
            for (int frequency = 0; frequency < 512; frequency++)
            {
                double v = spectrum[frequency];
                v *= this._correction[frequency];

                double mean = this.smoothedPower[frequency];

                double result = mean * inv + v * smooth;
                this.smoothedPower[frequency] = result;
                this.currentSpectrum[frequency] = MeasurementFactory.PowerToLevel(result);

                this._spectrums[this._spectrumsIndex][frequency] = v;

                // Both slots are fresh only once slot 1 has been written, so averagedSpectrum
                // changes on every second call and keeps its old values in between.
                if (1 == this._spectrumsIndex)
                {
                    // Averaging the last two spectrums.

                    double tempResult = 0.0;
                    for (int j = 0; j < this._spectrums.Length; j++)
                    {
                        tempResult += this._spectrums[j][frequency];
                    }

                    this.averagedSpectrum[frequency] = MeasurementFactory.PowerToLevel(tempResult * 0.5);
                }
            }

            if (1 == this._spectrumsIndex)
            {
                this._spectrumsIndex = 0;
            }
            else
            {
                this._spectrumsIndex++;
            }
        }


        public void BuildCorrectionWeights(CorrectionCurve correctionCurve)
        {
            // The interpolation table is log10 of the octave frequencies against the curve's
            // scaled values, so the curve is read along a logarithmic frequency axis.
            Interpolation interpolation =
                new Interpolation(
                    Array.ConvertAll(_octaveFrequencies.FrequencyArray,
                    new Converter<int, double>(delegate(int v) { return Math.Log10(v); })),
                    correctionCurve.ScaledValues,
                    1);
            this._correction = new double[512];
            // Bin 0 is 0 Hz, whose log10 is undefined, so it gets the smallest positive double
            // instead of an interpolated value, which nearly removes that bin.
            this._correction[0] = Double.Epsilon;
            for (int i = 1; i < 512; i++)
            {
                // Bin i lies at i*22050/512 Hz, about 43.07 Hz per bin. For example, bin 12 is
                // about 516.8 Hz.
                double value = interpolation[Math.Log10(i * (22050.0 / 512))];
                // The curve holds power factors, which weight the power as they are.
                this._correction[i] = value;
            }
        }
    }
}
