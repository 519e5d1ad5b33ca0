/*
 * Input signal kinds of a test, with Undefined as the default value.
 */
namespace ZenveNo.GeneralHardware
{
    public enum HWInputTypes
    {
        Undefined,
        Tone,
        Warble,
        NarrowBand,
        WhiteNoise,
        SpeechNoise,
        CD1,
        Mic1,
        Wavefile,
    }
}
