using System.Collections.Generic;
using System.Threading;
using Xunit;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using SimulatedLogic = ZenveNo.HitRemCore.Simulation.MainHitRemLogic;

namespace Tests.HitRem
{
    /// <summary>
    /// The simulated HitRem measurements run through Simulation.MainHitRemLogic. The adapter's
    /// RequestStart (connection and licence check) is not part of these tests: they start behind
    /// it, with a measurement logic that hands out the single start slot as the adapter does once
    /// its check has passed.
    /// </summary>
    public class SimulatedHitRemTests
    {
        private static T Create<T>(StartSlot slot = null)
        {
            return new SimulatedLogic(slot ?? new StartSlot()).CreateMeasurement<T>();
        }

        private static int RunToEnd(IMeasurement measurement)
        {
            var ended = new ManualResetEvent(false);
            var code = -2;
            measurement.EndMeasurement += c => { code = c; ended.Set(); };
            measurement.Start();
            Assert.True(ended.WaitOne(10000));
            return code;
        }

        [Fact]
        public void RmsMeasurementReportsLevelPairsForEachCount()
        {
            var rms = Create<IRmsMeasurement>();
            rms.InputLevel = 60;
            rms.MeasurementCount = 3;
            var results = new List<double[]>();
            rms.NewMeasurement += (level, value) => results.Add(new[] { level, value });

            Assert.Equal(0, RunToEnd(rms));

            Assert.Equal(3, results.Count);
            foreach (var r in results)
            {
                Assert.InRange(r[0], 59, 61);
                // The value moves twice as far as the level around input + 40.
                Assert.Equal(20, 2 * r[0] - r[1], 6);
            }
            Assert.False(rms.Running);
        }

        [Fact]
        public void FftMeasurementGivesFullAndOctaveSpectra()
        {
            var fft = Create<IFftMeasurement>();
            fft.InputLevel = 70;
            fft.MeasurementCount = 2;
            var spectra = new List<double[]>();
            var octaves = new List<double[]>();
            fft.NewMeasurement += (first, second) => spectra.Add((double[])first.Clone());
            fft.NewOctaveMeasurement += (first, second) => octaves.Add(first);

            Assert.Equal(0, RunToEnd(fft));

            Assert.Equal(2, spectra.Count);
            Assert.Equal(512, spectra[0].Length);
            Assert.Equal(fft.OctaveFrequencies.Length, octaves[1].Length);
            // 100 Hz to 10 kHz at 1/24 octave.
            Assert.Equal(161, fft.OctaveFrequencies.Length);
            // The first channel lies 30 dB below the input level, give or take the simulated noise.
            for (int i = 10; i < 512; i++)
                Assert.InRange(spectra[1][i], 34, 46);
        }

        [Fact]
        public void SweepReportsTheTableFrequenciesOfItsResolution()
        {
            var sweep = Create<ISweepMeasurement>();
            sweep.StartFrequency = 1000;
            sweep.StopFrequency = 4000;
            sweep.Resolution = SweepResolution.NormalSweep;
            var frequencies = new List<int>();
            sweep.NewMeasurement += (frequency, level, value) => frequencies.Add(frequency);

            Assert.Equal(0, RunToEnd(sweep));

            Assert.Equal(new[] { 1000, 2000, 4000 }, frequencies);
        }

        [Fact]
        public void SecondMeasurementIsRefusedWhileOneRuns()
        {
            var slot = new StartSlot();
            var sweep = Create<ISweepMeasurement>(slot);
            var rms = Create<IRmsMeasurement>(slot);
            sweep.Continuous = true;
            sweep.Start();
            try
            {
                Assert.Throws<MeasurementRunningException>(() => rms.Start());
            }
            finally
            {
                sweep.Stop();
            }
            Assert.Null(slot.ActiveMeasurement);
        }
    }
}
