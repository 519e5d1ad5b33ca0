/*
 * Supplies a calibration audio source of one of two kinds. The constructor fixes a constant RMS
 * level for the kind, picks the matching sample generator and precomputes an averaged spectrum
 * with size 1024, which GetBuffer later returns unchanged. Reset rewinds the sample counter that
 * the white-noise kind's generator advances. Both generators fill 16-bit stereo frames and write
 * the same sample to both channels.
 */
using System;
using System.IO;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore;
using Spectrum;
using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;

namespace SignalSynthesis
{
    partial class CalibrationSignalSource : SampleSequencing.AudioSource
    {
        private readonly SignalKind signalKind;
        private int index;
        private double signalLevel;
        private readonly double[] signalValues;

        public CalibrationSignalSource(SignalKind signalKind)
        {
            this.signalKind = signalKind;
            // Any kind other than the two noise kinds throws here, before the spectrum is
            // computed. The two levels are fixed constants that GetRmsLevel returns.
            switch (signalKind)
            {
                case SignalKind.PINK_NOISE:
                    signalLevel = 18919;
                    break;

                case SignalKind.WHITE_NOISE:
                    signalLevel = 23196;
                    break;

                default:
                    throw new NotSupportedException(strings.Unknown_parameter_);
            }
            // Runs the chosen generator through the spectrum analyzer during construction, which
            // can advance index; only the first averaged spectrum is kept.
            signalValues = SpectrumAnalyzer.AverageSpectra(CreateSoundWriter(), 1024)[0];
        }

        public override void Reset()
        {
            index = 0;
        }

        /// <summary>
        /// The measuring parameter is ignored here and in GetCalibrationFactor; the results depend
        /// only on the kind chosen at construction.
        /// </summary>
        public double GetRmsLevel(SignalType measuringParameter)
        {
            return signalLevel;
        }

        public double GetCalibrationFactor(SignalType measuringParameter)
        {
            return 1;
        }

        public RequestSoundDelegate CreateSoundWriter()
        {
            switch (signalKind)
            {
                case SignalKind.PINK_NOISE:
                    return GeneratePinkNoise;

                case SignalKind.WHITE_NOISE:
                    return GenerateWhiteNoise;

                default:
                    throw new NotSupportedException(strings.Unknown_parameter_);
            }
        }

        public double[] GetBuffer(SignalType measuringParameter)
        {
            return signalValues;
        }

        private void GenerateWhiteNoise(byte[] values)
        {
            // Each stereo frame takes four bytes as two 16-bit samples; a trailing remainder under
            // four bytes is left untouched.
            var samples = values.Length / 4;
            var writer = new BinaryWriter(new MemoryStream(values));
            for (int i = 0; i < samples; i++)
            {
                var w = short.MaxValue * Math.Sin(index * Math.PI * 2 * 1000 / 44100.0);
                    
                writer.Write((short)w);
                writer.Write((short)w);
                index++;
            }
        }
        /// <summary>
        /// Static, so all instances draw from one shared random sequence.
        /// </summary>
        private static Random responderRandomGenerator = new Random((int)DateTime.Now.ToBinary());

        private void GeneratePinkNoise(byte[] values)
        {
            var samples = values.Length / 4;
            var writer = new BinaryWriter(new MemoryStream(values));
            for (int i = 0; i < samples; i++)
            {
                var w = ((double)ushort.MaxValue) * (responderRandomGenerator.NextDouble() - 0.5);
                writer.Write((short)w);
                writer.Write((short)w);
            }

        }
    }
}
