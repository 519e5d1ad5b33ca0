/*
 * Owns a single Protocol object loaded from an XML file and lets the settings screen edit part of
 * it through flat properties. The constructor loads the file. If loading throws, it falls back to
 * built-in defaults and writes them out, then calls RevertChanges to copy protocol values into the
 * properties. Edits stay in the properties until ApplyChanges copies them into the protocol, saves
 * the whole document and raises CurrentProtocolChanged and then HudSetupChanged. IHudSetup and
 * IKeyboardSetup read these same editable properties, so their readers see pending edits before
 * ApplyChanges, while CurrentProtocol holds only applied values.
 */
using System;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic;
using ZALNERO.AUD.SettingsData;
using ZALNERO.ABControlPanel.Extensions;
using ZALNERO.ABControlPanel.Utilities;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.XmlTools;
using Common = ZenveNo;
using ProtocolExtensions = ZALNERO.ABControlPanel.Extensions.ProtocolExtensions;

namespace ZALNERO.ABControlPanel.Configuration
{
    /// <summary>
    /// Each property is staged in ProtocolModel and reaches the protocol only on ApplyChanges.
    /// </summary>
    internal interface IProtocolModel
    {
        IntensityDecreseFrequencySteps IntensityDecreaseWhenChangingFrequency { get; set; }
        bool JumpToOneKHzByOutputChange { get; set; }
        bool SwitchOffMaskingAtStore { get; set; }
        bool SwitchOffMaskingAtFrequencyChanged { get; set; }
        JumpStrategy JumpStrategy { get; set; }
        ButterflyReturnToValue ButterflyReturnToValue { get; set; }
        bool BoneMaskingInsertMasking { get; set; }
        bool IgnoreMouseOverTouchSwitch { get; set; }
        bool SwapArrowsOnIntensityButtons { get; set; }
        bool SwapIntensityKeysOnPcKeyboard { get; set; }
        ProtocolExtensions.SpeechStoreType SpeechStoreType { get; set; }

        void ApplyChanges();
        void RevertChanges();
    }

    internal class ProtocolModel : IProtocolManager, IProtocolModel, IHudSetup, IKeyboardSetup
    {
        /// <summary>
        /// Fixed id written as the guid attribute on every save and given to the protocol when the
        /// defaults are used.
        /// </summary>
        private static readonly Guid CurrentProtocolGuid = new Guid("b9c3d5dc-4c39-45eb-a83c-0565ea7f8907");
        /// <summary>
        /// Read-only field, so this one instance is never replaced; loading, defaults and
        /// ApplyChanges all change it in place, and holders of CurrentProtocol see the updates.
        /// </summary>
        private readonly Protocol currentProtocol = new Protocol();
        private readonly IXmlDocumentFileAccess fileAccess;

        public ProtocolModel(IXmlDocumentFileAccess fileAccess)
        {
            this.fileAccess = fileAccess;

            // Must run before RevertChanges, which copies the loaded or default protocol into the
            // editable properties.
            LoadProtocolFromFile();
            RevertChanges();
        }


        #region Implementation of IProtocolManager

        public event EventHandler HudSetupChanged;

        public Protocol CurrentProtocol
        {
            get { return currentProtocol; }
        }

        public event CurrentProtocolChangedDelegate CurrentProtocolChanged;

        #endregion

        #region Implementation of IProtocolModel

        public IntensityDecreseFrequencySteps IntensityDecreaseWhenChangingFrequency { get; set; }

        public bool JumpToOneKHzByOutputChange { get; set; }

        public bool SwitchOffMaskingAtStore { get; set; }

        public bool SwitchOffMaskingAtFrequencyChanged { get; set; }

        public JumpStrategy JumpStrategy { get; set; }

        public ButterflyReturnToValue ButterflyReturnToValue { get; set; }

        public bool BoneMaskingInsertMasking { get; set; }

        public bool SwapIntensityKeysOnPcKeyboard { get; set; }

        public ProtocolExtensions.SpeechStoreType SpeechStoreType { get; set; }

        public bool IgnoreMouseOverTouchSwitch { get; set; }

        public bool SwapArrowsOnIntensityButtons { get; set; }

        /// <summary>
        /// Copies every staged value into the protocol, saves it, then notifies, so listeners see a
        /// protocol that already matches the file.
        /// </summary>
        public void ApplyChanges()
        {
            currentProtocol.ToneSettings.IntensityDecreseFrequencySteps = IntensityDecreaseWhenChangingFrequency;
            currentProtocol.ToneSettings.JumpToOneKHzByOutputChange = JumpToOneKHzByOutputChange;
            currentProtocol.ToneSettings.SwitchOffMaskingAtStore = SwitchOffMaskingAtStore;
            currentProtocol.ToneSettings.SwitchOffMaskingAtFrequencyChanged = SwitchOffMaskingAtFrequencyChanged;
            currentProtocol.ToneSettings.JumpStrategy = JumpStrategy;
            currentProtocol.ToneSettings.ButterflyReturnToValue = ButterflyReturnToValue;
            currentProtocol.CommonSettings.BoneMaskingInsertMasking = BoneMaskingInsertMasking;
            currentProtocol.ToneSettings.SwapIntensityKeysOnPCKeyboard = SwapIntensityKeysOnPcKeyboard;
            currentProtocol.ToneSettings.IgnoreMouseOverTouchSwitch = IgnoreMouseOverTouchSwitch;
            // The one IgnoreMouseOverTouchSwitch value goes to both tone and speech settings,
            // while RevertChanges reads it back from tone settings only.
            currentProtocol.SpeechSettings.IgnoreMouseOverTouchSwitch = IgnoreMouseOverTouchSwitch;
            currentProtocol.ToneSettings.SwapArrowsOnIntensityButtons = SwapArrowsOnIntensityButtons;
            // Speech store type is written and read through SetSpeechStoreType and
            // GetSpeechStoreType rather than a plain property.
            currentProtocol.SetSpeechStoreType(SpeechStoreType);

            // If saving throws, neither event below is raised, but the protocol already holds the
            // new values.
            SaveProtocolToFile();

            if (CurrentProtocolChanged != null) CurrentProtocolChanged(CurrentProtocol);
            if (HudSetupChanged != null) HudSetupChanged(this, new EventArgs());
        }

        /// <summary>
        /// Discards staged edits by reloading each property from the protocol; it does not touch
        /// the file or raise events.
        /// </summary>
        public void RevertChanges()
        {
            IntensityDecreaseWhenChangingFrequency = currentProtocol.ToneSettings.IntensityDecreseFrequencySteps;
            JumpToOneKHzByOutputChange = currentProtocol.ToneSettings.JumpToOneKHzByOutputChange;
            SwitchOffMaskingAtStore = currentProtocol.ToneSettings.SwitchOffMaskingAtStore;
            SwitchOffMaskingAtFrequencyChanged = currentProtocol.ToneSettings.SwitchOffMaskingAtFrequencyChanged;
            JumpStrategy = currentProtocol.ToneSettings.JumpStrategy;
            ButterflyReturnToValue = currentProtocol.ToneSettings.ButterflyReturnToValue;
            BoneMaskingInsertMasking = currentProtocol.CommonSettings.BoneMaskingInsertMasking;
            SwapIntensityKeysOnPcKeyboard = currentProtocol.ToneSettings.SwapIntensityKeysOnPCKeyboard;
            IgnoreMouseOverTouchSwitch = currentProtocol.ToneSettings.IgnoreMouseOverTouchSwitch;
            SwapArrowsOnIntensityButtons = currentProtocol.ToneSettings.SwapArrowsOnIntensityButtons;
            SpeechStoreType = currentProtocol.GetSpeechStoreType();
        }

        #endregion

        /// <summary>
        /// Reads from the /AUDSettings/Protocol node, the same layout SaveProtocolToFile writes.
        /// </summary>
        private void LoadProtocolFromFile()
        {
            try
            {
                var xmlDocument = fileAccess.Load();
                CurrentProtocol.LoadSettings(XmlHelper.SelectSingleNode(xmlDocument.DocumentElement, "/AUDSettings/Protocol"));
            }
            catch (Exception)
            {
                // Any exception from loading or parsing lands here; only the properties listed
                // below are set, and every other property keeps whatever the protocol object
                // already holds.
                currentProtocol.Guid = CurrentProtocolGuid;
                currentProtocol.ProtocolName = "AuditBase";
                CurrentProtocol.Market = RegionCode.NonChina;
                currentProtocol.ToneSettings.WarbleFrequency = 5;
                currentProtocol.CommonSettings.DefaultIntensityWhenChangingOutput = IntensityLevels.Thirty;
                currentProtocol.WaveSpeechSettings.SecondsBeforePlayingNextWord = 2;
                currentProtocol.WaveSpeechSettings.SecondsWaitForAnswar = 5;
                currentProtocol.WaveSpeechSettings.WaveSpeechRunningMode = WaveSpeechRunningMode.PcMode;
                currentProtocol.SpeechSettings.NumberOfWords = 1000;
                currentProtocol.SpeechSettings.StopWhenNumberOfWordsIsReached = false;
                currentProtocol.SpeechSettings.InputChannel1 = InputChannel.CD1;
                currentProtocol.SpeechSettings.PulseTypeChannel1 = Common.AudiogramSuiteAndModuleInterface.PulseType.Continuous;
                currentProtocol.SpeechSettings.PresentationStateChannel1 = PresentationState.Interrupted;
                currentProtocol.SpeechSettings.Masking = true;

                // Writes the defaults so a later start finds a readable file; an exception here is
                // not caught and leaves the constructor.
                SaveProtocolToFile();
            }
        }

        private void SaveProtocolToFile()
        {
            // Builds a new document on every save, so the file is rewritten with only the Protocol
            // section.
            var xmlDocument = XmlHelper.CreateDocument("AUDSettings", "AUDSettings.xsd", "2");
            var settingsElement = XmlHelper.AddElement(xmlDocument.DocumentElement, "Protocol");

            // The guid attribute always uses the CurrentProtocolGuid constant, not
            // currentProtocol.Guid.
            XmlHelper.AddElement(settingsElement, "ProtocolName", CurrentProtocol.ProtocolName).SetAttribute("guid", CurrentProtocolGuid.ToString());
            XmlHelper.AddElement(settingsElement, "Region", CurrentProtocol.Market.ToString());

            // Protocol settings go under a Settings child, beside ProtocolName and Region.
            var protocolElement = XmlHelper.AddElement(settingsElement, "Settings");
            CurrentProtocol.GetSettingsAsXml(protocolElement, true, null);

            fileAccess.Save(xmlDocument);
        }
    }
}
