using System.Collections.Generic;

namespace ZenveNo.GeneralHardware.Audiometer.Calibration
{
    /// <summary>The audiometric standards the device offers and the ones in use.</summary>
    public interface IAudiometerStandard
    {
        IEnumerable<string> ToneStandards { get; }
        IEnumerable<string> SpeechStandards { get; }
        string CurrentToneStandard { get; set; }
        string CurrentSpeechStandard { get; set; }
    }
}
