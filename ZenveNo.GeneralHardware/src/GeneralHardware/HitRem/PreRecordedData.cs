/*
 * Holds a spectrum as an array of levels and converts it to and from bytes as consecutive 32-bit
 * floats; the default constructor sizes it to CorrectionCurve.Size.
 */
using System.IO;

namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>A stored spectrum of a pre-recorded input/output configuration.</summary>
    public class PreRecordedData
    {
        public double[] Levels { get; set; }

        /// <summary>One level per point of the 1/24-octave table.</summary>
        public PreRecordedData()
        {
            Levels = new double[CorrectionCurve.Size];
        }

        public double this[int index]
        {
            get { return Levels[index]; }
            set { Levels[index] = value; }
        }

        public void ReadRawData(byte[] data)
        {
            var reader = new BinaryReader(new MemoryStream(data));
            // The length comes from the byte count, not from Size: 804 bytes give 201 levels, and
            // 805 bytes also give 201, dropping the last byte.
            Levels = new double[data.Length / sizeof(float)];
            for (int i = 0; i < Levels.Length; i++)
            {
                Levels[i] = reader.ReadSingle();
            }
        }

        public byte[] WriteRawData()
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            foreach (double level in Levels)
            {
                // Written as float, so a stored level keeps only single precision when read back.
                writer.Write((float)level);
            }
            writer.Flush();
            return stream.ToArray();
        }
    }
}
