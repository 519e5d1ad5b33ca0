/*
 * Keeps an editable copy of the tone standard, speech standard and filter mode. RevertChanges
 * fills these copies from the audiometer standard and the general settings, and the constructor
 * calls it. Callers edit the copies and then call ApplyChanges or RevertChanges. ApplyChanges
 * pushes the standards and saves calibration only when at least one standard string differs from
 * the live one, and in that case it also sets RestartRequired. The filter mode is written, and the
 * general settings saved to the application data path, on every ApplyChanges call.
 */
using System.Collections.Generic;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.SettingsData;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZALNERO.ABControlPanel.Configuration
{
    internal class AudiometerSetupFacade : IAudiometerSetupFacade
    {
        private readonly IAudiometerStandard audiometerStandard;
        private readonly ICalibrationManager calibrationManager;
        private readonly GeneralSettings generalSettings;


        public AudiometerSetupFacade(GeneralSettings generalSettings, IAudiometerStandard audiometerStandard, ICalibrationManager calibrationManager)
        {
            this.generalSettings = generalSettings;
            this.audiometerStandard = audiometerStandard;
            this.calibrationManager = calibrationManager;

            // Fills the editable values from the live ones, so a new facade reports no pending
            // standard change and RestartRequired starts false.
            RevertChanges();
        }

        public IEnumerable<string> ToneStandards
        {
            get { return audiometerStandard.ToneStandards; }
        }

        public string CurrentToneStandard { get; set; }

        public IEnumerable<string> SpeechStandards
        {
            get { return audiometerStandard.SpeechStandards; }
        }

        public string CurrentSpeechStandard { get; set; }

        public FilterMode FilterMode { get; set; }

        public bool RestartRequired { get; private set; }

        public void ApplyChanges()
        {
            if (PendingAudiometerStandardChanges)
            {
                audiometerStandard.CurrentToneStandard = CurrentToneStandard;
                audiometerStandard.CurrentSpeechStandard = CurrentSpeechStandard;
                calibrationManager.Save();

                // Stays true through later ApplyChanges calls that change no standard; only
                // RevertChanges clears it.
                RestartRequired = true;
            }


            generalSettings.FilterMode = FilterMode;
            generalSettings.SaveSettings(FilePaths.ApplicationDataPath);
        }

        public void RevertChanges()
        {
            CurrentToneStandard = audiometerStandard.CurrentToneStandard;
            CurrentSpeechStandard = audiometerStandard.CurrentSpeechStandard;
            FilterMode = generalSettings.FilterMode;
            RestartRequired = false;
        }

        /// <summary>
        /// Compares with string inequality, which is ordinal and case-sensitive; two nulls count as
        /// equal, so they mean no pending change.
        /// </summary>
        private bool PendingAudiometerStandardChanges
        {
            get
            {
                if (audiometerStandard.CurrentToneStandard != CurrentToneStandard)
                {
                    return true;
                }

                if (audiometerStandard.CurrentSpeechStandard != CurrentSpeechStandard)
                {
                    return true;
                }

                return false;
            }
        }

    }

}
