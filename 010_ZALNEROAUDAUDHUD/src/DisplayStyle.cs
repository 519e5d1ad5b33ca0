namespace ZALNERO.AUD.AUDHUD
{
    /// <summary>
    /// The test a HUD is drawn for; it decides titles, descriptions and which buttons show.
    /// </summary>
    public enum DisplayStyle
    {
        Tone,
        Mix,
        Relative,
        Weber,
        SpeechMode1,
        SpeechMode2,
        QuickSin,
        HLS,
        MHA,
        Knaster,
        MLD,
        SISI,
        Admin
    }
}
