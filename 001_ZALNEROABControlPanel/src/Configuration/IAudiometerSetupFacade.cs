/*
 * Contract for editing audiometer standards and filter mode: lists of available standards,
 * settable current values, and ApplyChanges or RevertChanges to commit or discard the edits.
 */
using System.Collections.Generic;
using ZALNERO.AUD.AUDCommon.Enums;

namespace ZALNERO.ABControlPanel.Configuration
{
    internal interface IAudiometerSetupFacade
    {
        IEnumerable<string> ToneStandards { get; }
        string CurrentToneStandard { get; set; }
        IEnumerable<string> SpeechStandards { get; }
        string CurrentSpeechStandard { get; set; }
        FilterMode FilterMode { get; set; }
        bool RestartRequired { get; }


        void ApplyChanges();
        void RevertChanges();
    }
}
