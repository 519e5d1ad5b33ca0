/*
 * Checks rules of the HitRem core. It covers the octave frequency table's step for each sweep
 * resolution, its snapping of frequencies to the grid of a resolution, and octave smoothing of a
 * 512-point spectrum. It also checks the calibration base's per-transducer values and how its
 * curves add to correction curves.
 */
using System;
using System.Linq;
using Xunit;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore;

namespace Tests.HitRem
{
    public class HitRemRulesTests
    {
        [Theory]
        [InlineData(SweepResolution.OctaveStep1_24, 1)]
        [InlineData(SweepResolution.OctaveStep1_12, 2)]
        [InlineData(SweepResolution.OctaveStep1_6, 4)]
        [InlineData(SweepResolution.PerThird, 8)]
        [InlineData(SweepResolution.NormalSweep, 24)]
        public void SweepResolutionIsTheStepOfTheOctaveTable(SweepResolution resolution, int step)
        {
            // GetStep takes the resolution's integer value. The step through the table falls from
            // 24 for the normal sweep to 1 at 1/24 octave.
            Assert.Equal(step, OctaveFrequencies.Instance.GetStep((int)resolution));
        }

        [Fact]
        public void ClosestIndexStaysOnTheGridOfTheResolution()
        {
            var table = OctaveFrequencies.Instance;
            // With argument 3 the index is a multiple of 8, and 1100 Hz snaps to the table's 1000
            // Hz entry.
            var index = table.FindClosestIndex(1100, 3);
            Assert.Equal(0, index % 8);
            Assert.Equal(1000, table[index]);
            // Above the grid's last point the last point of the grid is the closest.
            Assert.Equal(16000, table[table.FindClosestIndex(17000, 1)]);
            // Under the same argument, 21000 Hz snaps to 20000 Hz.
            Assert.Equal(20000, table.FindClosestFrequency(21000, 3));
            // 48 is not a value GetStep accepts, so it throws ArgumentException.
            Assert.Throws<ArgumentException>(() => table.GetStep(48));
        }

        [Fact]
        public void OctaveSmoothingKeepsAFlatSpectrumAndSpreadsAPeak()
        {
            var flat = Enumerable.Repeat(40.0, 512).ToArray();
            // A flat 40 dB input stays 40 at every bin, to nine decimal places.
            Assert.All(Smoothing.SmoothFftOctave(flat), v => Assert.Equal(40.0, v, 9));

            var peak = new double[512];
            // A lone 24 at bin 200 comes out lower at its own bin and is spread to bins 198 and
            // 202.
            peak[200] = 24;
            var smoothed = Smoothing.SmoothFftOctave(peak);
            Assert.InRange(smoothed[200], 0.1, 23.9);
            Assert.True(smoothed[198] > 0 && smoothed[202] > 0);
        }

        [Fact]
        public void CalibrationValueIsTheCurveAt250HzAndAddsToCorrections()
        {
            var calibration = new EmptyCalibration();
            // Before any value is set, each transducer's calibration value reads NaN.
            Assert.True(double.IsNaN(calibration.GetCalibrationValue(InputTransducer.Microphone)));
            Assert.True(double.IsNaN(calibration.GetCalibrationValue(InputTransducer.LoopMic1)));

            calibration.SetCalibrationValue(InputTransducer.Microphone, -3);
            calibration.SetCalibrationValue(InputTransducer.LoopMic1, 12);
            Assert.Equal(-3, calibration.GetCalibrationValue(InputTransducer.Microphone), 9);
            Assert.Equal(12, calibration.GetCalibrationValue(InputTransducer.LoopMic1));

            // The microphone curve set to -3, plus a correction curve built from 5, gives -3 + 5 =
            // 2 at index 0.
            var corrected = calibration.GetCalibrationCurve(InputTransducer.Microphone) + new CorrectionCurve(5, true);
            Assert.Equal(2, corrected[0], 9);
            // WriteRawData followed by the CorrectionCurve constructor rebuilds the curve, and bin
            // 200 still reads 2.
            Assert.Equal(2, new CorrectionCurve(corrected.WriteRawData())[200], 5);
        }
    }
}
