/*
 * Lists measuring types as one-byte codes; the values skip 0x03 and 0x07, so they are not
 * contiguous.
 */
namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.HitRem
{
    public enum MeasuringType
    {
        Rms = 0x01,
        SweepOctave = 0x02,
        InputOutput = 0x04,
        AttackRelease = 0x05,
        Fft = 0x06,
        SingleFrequency = 0x08,
        TripleFrequency = 0x09,
        IntermodulatedDistortion = 0x0A,
        RawSample = 0x0B
    }
}
