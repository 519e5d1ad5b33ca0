/*
 * Signal sources a channel can take; Undefined is -1, so the first real source, Tone, is 0.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum InputChannel
    {
        Undefined = -1,
        Tone,
        Wable_tone,
        NB,
        WN,
        TEN_Noise,
        Mic1,
        Mic2,
        CD1,
        CD2,
        SN,
        Wavefile,
        Wavefile1,
        Wavefile2,
        KnasterNoise,
        Mic3,
        PediatricNoise
    }
}
