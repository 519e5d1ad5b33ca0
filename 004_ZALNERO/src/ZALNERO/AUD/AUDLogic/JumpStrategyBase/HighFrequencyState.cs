namespace ZALNERO.AUD.AUDLogic.JumpStrategyBase
{
    /// <summary>
    /// Frequency window of the tone test: Normal up to 8000 Hz, HFZoom 8000 to 20000 Hz, HF the
    /// whole range.
    /// </summary>
    public enum HighFrequencyState
    {
        Unknown,
        Normal,
        HFZoom,
        HF
    }
}
