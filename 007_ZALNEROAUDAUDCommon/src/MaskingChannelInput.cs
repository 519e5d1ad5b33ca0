/*
 * Masking inputs, valued in order: Tone 0, WarbleTone 1, NB 2.
 */
namespace ZALNERO.AUD.AUDCommon
{
    public enum MaskingChannelInput
    {
        Tone,
        WarbleTone,
        NB
    }
}
