namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum MaskingChannelInput
    {
        Tone,
        WarbleTone,
        NB
    }
}
