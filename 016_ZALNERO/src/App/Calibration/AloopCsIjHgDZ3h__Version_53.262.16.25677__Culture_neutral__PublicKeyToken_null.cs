/*
 * Keeps 610 single-precision mixer results in one flat array, addressed by signal type and
 * frequency index. It also converts the whole array to and from a 2440-byte block. The indexer and
 * MixerResultsStore both use the slot layout chosen by getMixerStoreElement.
 */
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HitRemCore;
using System;
using System.IO;

namespace App.Calibration
{
    /// <summary>
    /// stores mixer results per signal type and frequency
    /// </summary>
    internal class CalibrationTable
    {
        /// <summary>
        /// stores info about frequency in octave
        /// </summary>
        private static readonly OctaveFrequencies octave;
        /// <summary>
        /// Slot layout: excitation results start at 0, sine burst at 201 and noise at 402, and the
        /// input sweep values sit in single slots 603 to 609.
        /// </summary>
        private float[] mixerResults;

        static CalibrationTable()
        {
            octave = OctaveFrequencies.Instance;
        }

        /// <summary>
        /// creates instance of CalibrationTable class
        /// </summary>
        public CalibrationTable()
        {
            this.mixerResults = new float[610];
        }

        /// <summary>
        /// The closest octave index found for freqIndex is added to the start of the type's block,
        /// and the sweep types ignore the frequency. InputSweepLevel and InputSweepLoudness both
        /// map to slot 608, so writing one overwrites the other.
        /// </summary>
        private static int getMixerStoreElement(SignalType type, int freqIndex)
        {
            int num = octave.FindClosestIndex(freqIndex, 0x18);
            switch (type)
            {
                case SignalType.ExcitationSignal:
                    return num;

                case SignalType.SineBurstSignal:
                    return 0xc9 + num;

                case SignalType.NoiseSignal:
                    return 0x192 + num;

                case SignalType.InputSweepResults:
                    return 0x25b;

                case SignalType.InputSweepCoherence:
                    return 0x25e;

                case SignalType.InputSweepLevel:
                case SignalType.InputSweepLoudness:
                    return 0x260;

                case SignalType.InputSweepNormLevel:
                    return 0x261;

                case SignalType.InputSweepNormLoudness:
                    return 0x25d;

                case SignalType.InputSweepNoise:
                    return 0x25f;

                case SignalType.InputSweepDistortion:
                    return 0x25c;
            }
            throw new ArgumentException("Invalid signal type provided: " + type);
        }

        /// <summary>
        /// Values are stored as float, so a double written here reads back rounded to single
        /// precision.
        /// </summary>
        public double this[SignalType type, int freqIndex]
        {
            get
            {
                return (double)this.mixerResults[getMixerStoreElement(type, freqIndex)];
            }
            set
            {
                this.mixerResults[getMixerStoreElement(type, freqIndex)] = (float)value;
            }
        }

        public byte[] MixerResultsStore
        {
            get
            {
                // 610 floats of 4 bytes each fill exactly 2440 bytes, written little-endian in
                // slot order.
                byte[] buffer = new byte[2440];
                BinaryWriter writer = new BinaryWriter(new MemoryStream(buffer));
                foreach (float num in this.mixerResults)
                {
                    writer.Write(num);
                }
                writer.Close();
                return buffer;
            }
            set
            {
                int num2;
                // A null block clears every slot to zero.
                if (value == null)
                {
                    for (num2 = 0; num2 < 610; num2++)
                    {
                        this.mixerResults[num2] = 0f;
                    }
                }
                else
                {
                    // Exactly 610 floats are read from the start and any extra bytes are ignored.
                    // A shorter block makes ReadSingle throw EndOfStreamException after the
                    // earlier slots have already been overwritten.
                    BinaryReader reader = new BinaryReader(new MemoryStream(value));
                    for (int i = 0; i < 610; i++)
                    {
                        this.mixerResults[i] = reader.ReadSingle();
                    }
                }
            }
        }
    }
}
