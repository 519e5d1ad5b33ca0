namespace MagnumOutputs
{
    /// <summary>
    /// Gain range of an output's attenuator, sent as a 16-bit value with the gain command; the
    /// default (0) is the range for 10 to 15 dB of calibration level.
    /// </summary>
    internal enum AttenuatorRange : short
    {
        gsrgain_x1 = 1,
        gsrgain_24 = 2,
        gsrgain_28 = 3,
        gsrgain_31 = 4,
        gsrgain_10 = 5
    }
}
