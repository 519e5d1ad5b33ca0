/*
 * Runs a speech audiometry test on two channels. Channel 1 carries the speech signal, and channel
 * 2 carries a masker or a second signal. When the protocol changes, it picks outputs, inputs,
 * measurement types and start levels from what the hardware offers. Its overridden channel, input
 * and intensity setters keep the audiometer's mute, filter and maximum levels consistent, lock
 * settings while speech wave playback is playing, and move channel 2 with channel 1 in synchronous
 * mode. Word scores build up in CurrentSpeechPoint through AddWordScore. Store then appends that
 * point to a SpeechData in the session's SpeechDataSet. That SpeechData is looked up, or created,
 * by ear side, conduction, sub-measurement type, threshold condition and measurement type, and the
 * cached entries are dropped or looked up again whenever one of those keys changes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ZALNERO.ABControlPanel.Extensions;
using ZALNERO.AUD.AUDCommon;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDCommon.FileSystem;
using ZALNERO.AUD.AUDCommon.SpeechWaveData;
using ZALNERO.AUD.AUDData;
using ZALNERO.AUD.AUDData.DataSets;
using ZALNERO.AUD.AUDLogic.CommonLogic;
using ZALNERO.AUD.AUDLogic.FeatureStrategies;
using ZALNERO.AUD.SettingsData;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralSuiteAndModuleInterface;
using AuditBaseCommunication;
using SpeechPoints;
using SpeechStoreType = ZALNERO.ABControlPanel.Extensions.ProtocolExtensions.SpeechStoreType;
using Common = ZenveNo;

namespace ZALNERO.AUD.AUDLogic.TestLogic
{
    /// <summary>
    /// Speech-specific layer over TestLogicBase. It overrides the base setters to add wave-playback
    /// locks and speech rules, then calls the base setter to apply the change. The Update*
    /// overrides push values to the audiometer only when it exists and, for most of them, only
    /// while it is running.
    /// </summary>
    public class SpeechLogic : TestLogicBase
    {
        #region Properties

        /// <summary>
        /// Null unless an audiometer is present and the FixedInputLevel feature is not supported.
        /// Callers of InputLevelLogic must allow for null.
        /// </summary>
        private readonly InputLevelLogic inputLevelLogic;
        /// <summary>
        /// Null when the SpeechWave feature is not supported. Almost every use checks for null, and
        /// a null value means wave playback never blocks a setter.
        /// </summary>
        private readonly SpeechWaveLogic waveLogic;
        /// <summary>
        /// Raises SpeechStoreTypeChanged only when the value really changes, so setting the same
        /// value again is silent.
        /// </summary>
        public SpeechStoreType SpeechStoreType
        {
            get => storeType;
            set
            {
                if (storeType == value) { return; }
                storeType = value;
                if (SpeechStoreTypeChanged != null) { SpeechStoreTypeChanged(storeType); }
            }
        }

        #region Private Fields

        /// <summary>
        /// Starts true, so a new instance keys its speech data by EarSide.Both until the protocol
        /// sets Binaural.
        /// </summary>
        private bool binaural = true;
        /// <summary>
        /// When true and channel 2 is not Off, the IntensityChannel1 setter moves channel 2 by the
        /// same number of steps.
        /// </summary>
        private bool syncronMode;
        /// <summary>
        /// Last filter type written to channel 2 by UpdateFilter2. It is compared with Undefined so
        /// that a never-written channel is always written once.
        /// </summary>
        private ZenveNo.GeneralHardware.Audiometer.FilterType lastFilterTypeCh2;
        /// <summary>
        /// Last filter type written to channel 1 by UpdateFilter. This lets later calls skip the
        /// hardware write and the event when nothing changed.
        /// </summary>
        private ZenveNo.GeneralHardware.Audiometer.FilterType lastFilterType;
        /// <summary>
        /// Cached SpeechData for channel 1, found by CurrentSpeechData or created by Store. It is
        /// set to null on a binaural change, a session change, or removal from the data set.
        /// </summary>
        private SpeechData currentSpeechData;
        /// <summary>
        /// Cached SpeechData for channel 2. It is cleared by the same triggers as currentSpeechData
        /// and looked up again by the same key changes.
        /// </summary>
        private SpeechData currentSpeechData2;
        /// <summary>
        /// Point that words are added to until Store. ResetScore and UpdateCurrentSession replace
        /// it with a new instance rather than clearing it.
        /// </summary>
        private SpeechPoint currentSpeechPoint = new SpeechPoint();
        /// <summary>
        /// Filter mode from the general settings, converted to a FilterType. It is read by
        /// GetDesiredFilterCheck and by the SpeechNoise checks in DeterminAvailebelSignals.
        /// </summary>
        private ZenveNo.GeneralHardware.Audiometer.FilterType filterMode;
        /// <summary>
        /// Mirrors whether channel 1's input is a wave file. It is set at the end of the
        /// InputChannel1 setter, and while it is true the setters for PresentationStateChannel1 and
        /// PulseType do nothing.
        /// </summary>
        private bool input1WavFile;
        /// <summary>
        /// Mirrors whether channel 2's input is a wave file. While it is true, the
        /// PresentationStateChannel2 setter does nothing.
        /// </summary>
        private bool input2WavFile;
        /// <summary>
        /// Set by the channel 2 hardware SoundChange event. Store records a masked intensity only
        /// when this and IsChannel2Masking are both true.
        /// </summary>
        private bool masked2;
        /// <summary>
        /// Copied from the protocol. When true, Store clears the SpeechData before adding the new
        /// point, so that data holds only the latest point.
        /// </summary>
        private bool speechTableMode;
        /// <summary>
        /// Session speech data. CurrentSpeechData searches it, CreateSpeechData adds to it, and the
        /// PTA handler updates its entries.
        /// </summary>
        private SpeechDataSet speechDataSet;
        private SpeechMeasurementTypes speechMeasurmentType;
        private SubMeasurementTypes subMeasuretementType;
        private bool syncronRunning;
        /// <summary>
        /// Part of the SpeechData key; it starts as Unknown until the protocol sets Aided or
        /// Unaided.
        /// </summary>
        private THCondidtion thCondition = THCondidtion.Unknown;
        /// <summary>
        /// Tone data of the current session, kept so its PTA_AC_Changed handler can be detached
        /// when the session changes. It is null when the session is not current.
        /// </summary>
        private ToneDataSet toneDataSet;
        /// <summary>
        /// Running sum of the word scores for non-wave input, despite its name. AddWordScore turns
        /// it into a percentage, and ResetScore sets it to 0.
        /// </summary>
        private double wordScoreAverage;
        private WaveSpeechStimulusType wordTable;
        private SpeechStoreType storeType;
        /// <summary>
        /// Last ordinary channel 1 output, saved when channel 1 moves to HF_HLS_Sockets, Bone or
        /// Insert_Mask. It is not overwritten while channel 1 moves between those three.
        /// </summary>
        private OutputChannel devOutputChannel;
        #endregion

        #region Public Properties - Channel 2: Masking/Non masking

        /// <summary>
        /// Tells the base logic that channel 2 can carry a non-masking signal here.
        /// </summary>
        public override bool Channel2NonMaskingCapebility => true;
        #endregion

        #region Public Properties - All

        public override ZenveNo.AudiogramSuiteAndModuleInterface.TestType TestType => ZenveNo.AudiogramSuiteAndModuleInterface.TestType.Speech;

        /// <summary>
        /// Get the OutputChannel that original were used for OutputChannel1. That is the "real" propertiy for OutputChannel1 and the virutal one hold the masker on OutputChannel2. 
        /// </summary>
        public OutputChannel DevOutputChannel => devOutputChannel;

        /// <summary>
        ///     Represents if the test is performed binaural or with only one side of the head.
        /// </summary>
        public bool Binaural
        {
            get { return binaural; }
            set
            {
                if (binaural == value) { return; }

                binaural = value;
                // A binaural test does not mask on channel 2, so masking is switched off whenever
                // binaural turns on.
                if (binaural)
                {
                    IsChannel2Masking = false;
                }

                // The ear-side key changes between Both and a single ear, so both cached
                // SpeechData entries are detached and dropped. The next Store or lookup finds or
                // creates the entry that matches the new mode.
                if (currentSpeechData != null)
                {
                    currentSpeechData.SpeechDataChanged -= OnSpeechDataChanged;
                }
                currentSpeechData = null;
                if (currentSpeechData2 != null)
                {
                    currentSpeechData2.SpeechDataChanged -= OnSpeechDataChanged;
                }
                currentSpeechData2 = null;

                // Mirrors the mode to the audiometer's free-field setting, Binaural or Monaural,
                // when an audiometer exists.
                if (audiometer != null) { audiometer.FreeFieldMode = value ? FreeFieldMode.Binaural : FreeFieldMode.Monaural; }

                // Multi recomputes the maximum level of both channels.
                UpdateMaxIntensities(Channel.Multi);
            }
        }

        /// <summary>
        ///     Gets and sets the actual score.
        /// </summary>
        public int Score
        {
            get { return CurrentSpeechPoint.Score; }
            set
            {
                // WordCount is set to 0 on every call, even when the score is unchanged and the
                // method returns early. Setting Score by hand therefore restarts word counting.
                CurrentSpeechPoint.WordCount = 0;
                // Clamps the value to 0..100; for example, -5 becomes 0 and 130 becomes 100, and
                // ScoreChanged fires only if the clamped value differs from the stored one.
                if (value < 0) { value = 0; }
                else if (value > 100) { value = 100; }
                if (CurrentSpeechPoint.Score == value) { return; }
                CurrentSpeechPoint.Score = value;
                if (ScoreChanged != null) { ScoreChanged(CurrentSpeechPoint.Score); }
            }
        }

        /// <summary>
        ///     Used when performing one measurement with two output channels in synchronously.
        /// </summary>
        public bool SycronMode
        {
            get => syncronMode;
            set
            {
                if (syncronMode == value) { return; }
                // Only the flag changes here; the coupling itself happens in the IntensityChannel1
                // setter.
                syncronMode = value;


                if (SyncronModeChanged != null) { SyncronModeChanged(value); }
            }
        }


        /// <summary>
        /// Gets or sets, if the measured thresholds will be "aided" or "unaided".
        /// In free field, it's needed to determine, if the free field eqvivalent correction should be used or not.
        /// </summary>
        public THCondidtion THCondition
        {
            get { return thCondition; }
            set
            {
                if (thCondition == value) { return; }

                // THCondition is part of the SpeechData key, so both cached entries are looked up
                // again. The result may be null if no data exists for the new condition.
                thCondition = value;
                currentSpeechData = CurrentSpeechData(Channel.Ch1);
                currentSpeechData2 = CurrentSpeechData(Channel.Ch2);
            }
        }

        public SpeechMeasurementTypes SpeechMeasurementType
        {
            get { return speechMeasurmentType; }
            set
            {
                if (speechMeasurmentType == value) { return; }

                // The measurement type is part of the SpeechData key, so both caches are looked up
                // again before listeners are told about the new type pair.
                speechMeasurmentType = value;
                currentSpeechData = CurrentSpeechData(Channel.Ch1);
                currentSpeechData2 = CurrentSpeechData(Channel.Ch2);
                if (SpeechMeasurementTypesChanged != null) { SpeechMeasurementTypesChanged(subMeasuretementType, speechMeasurmentType); }
                // The three tone-based types have no sub-measurement, so SubMeasurementType is
                // forced to NotAvailable. That raises the change event a second time and repeats
                // the lookup.
                switch (speechMeasurmentType)
                {
                    case SpeechMeasurementTypes.SRT_WRS_Tone:
                    case SpeechMeasurementTypes.SD_WRS_Tone:
                    case SpeechMeasurementTypes.SD_SpeechTable_Tone:
                        SubMeasurementType = SubMeasurementTypes.NotAvailable;
                        break;
                }
            }
        }

        public SubMeasurementTypes SubMeasurementType
        {
            get { return subMeasuretementType; }
            set
            {
                // For SRT_WRS_WaveFile outside speech table mode, NotAvailable is turned into HL.
                // This check runs before the equality test, so requesting NotAvailable while the
                // type is already HL changes nothing.
                if (speechMeasurmentType == SpeechMeasurementTypes.SRT_WRS_WaveFile && !protocol.SpeechSettings.SpeechTableMode &&
                    value == SubMeasurementTypes.NotAvailable) { value = SubMeasurementTypes.HL; }
                if (subMeasuretementType == value) { return; }
                // With ResetScoreOnHLtoUCLChange on, moving to UCL resets the score in two cases:
                // when coming from NotAvailable, or when the measurement type is one of the three
                // tone types. This happens before the new value is stored.
                if (protocol.SpeechSettings.ResetScoreOnHLtoUCLChange)
                {
                    if (subMeasuretementType == SubMeasurementTypes.NotAvailable
                        || (speechMeasurmentType == SpeechMeasurementTypes.SRT_WRS_Tone ||
                        speechMeasurmentType == SpeechMeasurementTypes.SD_WRS_Tone ||
                        speechMeasurmentType == SpeechMeasurementTypes.SD_SpeechTable_Tone))
                    {
                        if (value == SubMeasurementTypes.UCL)
                        {
                            ResetScore();
                        }
                    }
                }
                // Sub-measurement type is part of the SpeechData key, so the caches are looked up
                // again only after the new value is assigned.
                subMeasuretementType = value;
                currentSpeechData = CurrentSpeechData(Channel.Ch1);
                currentSpeechData2 = CurrentSpeechData(Channel.Ch2);
                if (SpeechMeasurementTypesChanged != null) { SpeechMeasurementTypesChanged(subMeasuretementType, speechMeasurmentType); }
                // UCL always allows automatic extended range; for any other sub-measurement type,
                // the protocol setting decides.
                activateExtendedRangeAutomatically = (subMeasuretementType == SubMeasurementTypes.UCL || protocol.CommonSettings.ActivteExtendedRangeAutomatic);
            }
        }

        #region Input Level Determination

        public InputLevelLogic InputLevelLogic { get { return inputLevelLogic; } }

        #endregion
        #endregion

        #region Test type Specific Properties

        #region Speech Wave (ISF-440)

        /// <summary>
        /// ISF440-Logic (Logik to play, score and reset the ISF440 CD)
        /// </summary>
        public SpeechWaveLogic WaveLogic { get { return waveLogic; } }

        #endregion

        #region Speech Store Values

        /// <summary>
        ///     Gets the currentSpeechPoint that is changed when pressing store.
        /// </summary>
        public SpeechPoint CurrentSpeechPoint { get { return currentSpeechPoint; } }

        #endregion
        #endregion
        #endregion

        #region Constructor and Settings

        /// <summary>
        /// The order matters. Default inputs and the protocol are in place before
        /// OnCurrentProtocolChanged runs, and waveLogic exists before it so that the overridden
        /// setters can check playback. UpdateCurrentSession runs last and replaces the cached
        /// speech data and the current point created along the way.
        /// </summary>
        public SpeechLogic(MainLogic mainLogic, IGeneralHardware hardware, IMessageBoard messageBoard)
            : base(mainLogic, hardware, messageBoard)
        {
            inputChannel1 = InputChannel.CD1;
            inputChannel2 = InputChannel.Mic1;
            CurrentProtocolChanged += OnCurrentProtocolChanged;
            speechDataSet = mainLogic.SessionManager.CurrentSession.TestDataSet.SpeechDataSet;
            speechDataSet.SpeechDataRemoved += SpeechDataSetOnSpeechDataRemoved;
            OutputChannel1Changed += OnOutputChannel1Changed;
            protocol = mainLogic.ProtocolManager.CurrentProtocol;
            if (audiometer != null)
            {
                // InputLevelLogic gets the pulse-switch, external and speech-wave signal types,
                // filtered down to those the audiometer reports as supported.
                if (!mainLogic.FeatureAvailability.FeatureSupported(FeatureType.FixedInputLevel))
                {
                    inputLevelLogic = new InputLevelLogic(audiometer, new List<SignalType>()
                    {
                        SignalType.ExternalPulseSwitch,
                        SignalType.InternalPulseSwitch,
                        SignalType.ExternalSignalIpsilateral,
                        SignalType.ExternalSignalContralateral,
                        SignalType.SpeechWaveRight,
                        SignalType.SpeechWaveLeft
                    }.Where(IsSupportedSignal));
                }
                // These three handlers forward VU meter levels and channel 2 sound on/off. Dispose
                // detaches them.
                audiometer.VirtualChannel1.HardwareChannel1.VuMeterData += VuMeterDataCh1;
                audiometer.VirtualChannel2.HardwareChannel1.VuMeterData += VuMeterDataCh2;
                audiometer.VirtualChannel2.HardwareChannel1.SoundChange += MaskingOnOffDetected;
            }
            if (mainLogic.FeatureAvailability.FeatureSupported(FeatureType.SpeechWave))
            {
                // SpeechWaveLogic receives this instance, a file system built for the hardware,
                // and the audiometer. Its fragment and play-state events feed PrimaryEarSide and
                // the available presentation states.
                waveLogic = new SpeechWaveLogic(this, FileSystemCreator.CreateFileSystem(hardware), audiometer);
                waveLogic.CurrentSpeechFragmentChanged += WaveLogicOnCurrentSpeechFragmentChanged;
                waveLogic.PlayStateChanged += WaveLogicOnPlayStateChanged;
            }
            // Applies the protocol directly, because CurrentProtocolChanged only fires on later
            // changes.
            OnCurrentProtocolChanged(protocol);
            UpdateCurrentSession(mainLogic.SessionManager.CurrentSession);
        }

        /// <summary>
        /// Used only on the path where audiometer is not null, so it never dereferences a null
        /// audiometer.
        /// </summary>
        private bool IsSupportedSignal(SignalType signalType)
        {
            return audiometer.SupportedSignals.Contains(signalType);
        }

        /// <summary>
        /// When playback stops, the presentation-state choices are widened again: wave inputs allow
        /// only external states, while other inputs allow the full list. For any other play state,
        /// each channel is locked to its current presentation state.
        /// </summary>
        private void WaveLogicOnPlayStateChanged(PlayBackState playBackState)
        {
            if (playBackState == PlayBackState.Stopped)
            {
                if (inputChannel1.IsWave())
                {
                    SetAvailebelPresentationStates(Channel.Ch1, new List<PresentationState>() { PresentationState.ExternaOnChannel1 });
                }
                else
                {
                    SetAvailebelPresentationStates(Channel.Ch1, new List<PresentationState>() { PresentationState.ExternaOnChannel1, PresentationState.InternaOnChannel1 });
                }
                if (inputChannel2.IsWave())
                {
                    SetAvailebelPresentationStates(Channel.Ch2, new List<PresentationState>() { PresentationState.ExternaOnChannel2 });
                }
                else
                {
                    SetAvailebelPresentationStates(Channel.Ch2, new List<PresentationState>()
                    {
                        PresentationState.ExternaOnChannel1,
                        PresentationState.InternaOnChannel1,
                        PresentationState.ExternaOnChannel2,
                        PresentationState.InternaOnChannel2
                    });
                }
                return;
            }
            SetAvailebelPresentationStates(Channel.Ch1, new List<PresentationState>() { presentationStateChannel1 });
            SetAvailebelPresentationStates(Channel.Ch2, new List<PresentationState>() { presentationStateChannel2 });
        }

        private void WaveLogicOnCurrentSpeechFragmentChanged(SpeechFragment speechFragment)
        {
            // The fragment's primary channel drives PrimaryEarSide, whose setter maps Wavefile
            // inputs to the matching track side.
            PrimaryEarSide = speechFragment.PrimaryChannel;
        }

        /// <summary>
        /// Reports the SpeechData for channel 1's new ear. This may be null when nothing has been
        /// stored for that key yet.
        /// </summary>
        private void OnOutputChannel1Changed(OutputChannel value)
        {
            if (CurrentSpeechDataChanged != null)
            {
                CurrentSpeechDataChanged(CurrentSpeechData(Channel.Ch1));
            }
        }

        /// <summary>
        /// After general settings are saved, the standard and filter mode are read again and the
        /// output and input lists are rebuilt and announced. An output missing from the signal map
        /// is announced with an empty input list.
        /// </summary>
        protected override void GeneralSettingsOnSettingsSaved(GeneralSettings generalSettings)
        {
            standard = StandardExstension.FromString(mainLogic.GetStandard(ZenveNo.AudiogramSuiteAndModuleInterface.TestType.Speech));
            filterMode = generalSettings.FilterMode.GetAsFilterType();
            DeterminAvailebelOutputs();
            FireAvailebelOutputsChangedChannel1(availebelOutputs[Channel.Ch1]);
            FireAvailebelOutputsChangedChannel2(availebelOutputs[Channel.Ch2]);
            FireAvailebelInputChangedChannel1(availebelSignals[Channel.Ch1].ContainsKey(outputChannel1) ? availebelSignals[Channel.Ch1][outputChannel1] : new List<InputChannel>());
            FireAvailebelInputChangedChannel2(availebelSignals[Channel.Ch2].ContainsKey(outputChannel2) ? availebelSignals[Channel.Ch2][outputChannel2] : new List<InputChannel>());
        }

        /// <summary>
        /// Detaches from the old tone data set before anything else, so PTA changes from a previous
        /// session stop updating speech data. The speech data set is always read from
        /// SessionManager.CurrentSession.
        /// </summary>
        private void UpdateCurrentSession(Session session)
        {
            if (toneDataSet != null)
            {
                toneDataSet.PTA_AC_Changed -= ToneDataSetOnPtaAcChanged;
            }
            currentSpeechData = null;
            currentSpeechData2 = null;
            currentSpeechPoint = new SpeechPoint();
            speechDataSet = mainLogic.SessionManager.CurrentSession.TestDataSet.SpeechDataSet;
            // PTA updates are followed only when the session is current; otherwise toneDataSet
            // stays null.
            if (session.IsCurrentSession)
            {
                toneDataSet = mainLogic.SessionManager.CurrentSession.TestDataSet.ToneDataSet;
                toneDataSet.PTA_AC_Changed += ToneDataSetOnPtaAcChanged;
                return;
            }
            toneDataSet = null;
        }

        /// <summary>
        /// Copies the new PTA_AC value to every SpeechData whose ear side equals the changed ear.
        /// Binaural data, keyed by Both, matches neither Left nor Right.
        /// </summary>
        private void ToneDataSetOnPtaAcChanged(EarSide earSide, double value)
        {
            foreach (var speechData in speechDataSet.Where(data => data.EarSide == earSide))
            {
                speechData.PTA_AC = value;
            }
        }

        /// <summary>
        /// Drops a cache entry that points at removed data. If channel 1's entry matched, the
        /// method returns without checking channel 2.
        /// </summary>
        private void SpeechDataSetOnSpeechDataRemoved(SpeechDataSet dataSet, SpeechData speechData)
        {
            if (currentSpeechData == speechData)
            {
                currentSpeechData = null;
                return;
            }
            if (currentSpeechData2 == speechData)
            {
                currentSpeechData2 = null;
            }
        }

        /// <summary>
        /// Availability is rebuilt first because the outputs are chosen from it, and the outputs
        /// are set before the inputs because input availability is keyed by output. The protocol's
        /// output or input is kept when it is offered; otherwise the first offered one is used, or
        /// the enum default when none is offered.
        /// </summary>
        private void OnCurrentProtocolChanged(Protocol newProtocol)
        {
            protocol = newProtocol;
            speechTableMode = protocol.SpeechSettings.SpeechTableMode;
            filterMode = mainLogic.GeneralSettings.FilterMode.GetAsFilterType();
            DeterminAvailebelOutputs();
            FireAvailebelOutputsChangedChannel1(availebelOutputs[Channel.Ch1]);
            FireAvailebelOutputsChangedChannel2(availebelOutputs[Channel.Ch2]);
            FireAvailebelInputChangedChannel1(availebelSignals[Channel.Ch1].ContainsKey(outputChannel1) ? availebelSignals[Channel.Ch1][outputChannel1] : new List<InputChannel>());
            FireAvailebelInputChangedChannel2(availebelSignals[Channel.Ch2].ContainsKey(outputChannel2) ? availebelSignals[Channel.Ch2][outputChannel2] : new List<InputChannel>());

            if (AvailebelOutputs(Channel.Ch1).Contains(protocol.SpeechSettings.OutputChannel1))
            {
                OutputChannel1 = protocol.SpeechSettings.OutputChannel1;
            }
            else
            {
                OutputChannel1 = AvailebelOutputs(Channel.Ch1).Any() ? AvailebelOutputs(Channel.Ch1).First() : default(OutputChannel);
            }
            if (AvailebelOutputs(Channel.Ch2).Contains(protocol.SpeechSettings.OutputChannel2))
            {
                OutputChannel2 = protocol.SpeechSettings.OutputChannel2;
            }
            else
            {
                OutputChannel2 = AvailebelOutputs(Channel.Ch2).Any() ? AvailebelOutputs(Channel.Ch2).First() : default(OutputChannel);
            }

            // Example: if the protocol asks for CD1 but the map for channel 1's output lists only
            // Mic1 and WN, the first entry, Mic1, is used. An output missing from the map gives
            // default(InputChannel).
            InputChannel1 = availebelSignals[Channel.Ch1].ContainsKey(outputChannel1) && availebelSignals[Channel.Ch1][outputChannel1].Contains(protocol.SpeechSettings.InputChannel1)
                ? protocol.SpeechSettings.InputChannel1
                : availebelSignals[Channel.Ch1].ContainsKey(outputChannel1) ? availebelSignals[Channel.Ch1][outputChannel1].FirstOrDefault() : default(InputChannel);
            InputChannel2 = availebelSignals[Channel.Ch2].ContainsKey(outputChannel2) && availebelSignals[Channel.Ch2][outputChannel2].Contains(protocol.SpeechSettings.InputChannel2)
                ? protocol.SpeechSettings.InputChannel2
                : availebelSignals[Channel.Ch2].ContainsKey(outputChannel2) ? availebelSignals[Channel.Ch2][outputChannel2].FirstOrDefault() : default(InputChannel);

            // The measurement type is applied before the sub-measurement type, because the
            // SubMeasurementType setter checks the current measurement type.
            SpeechMeasurementType = protocol.SpeechSettings.SpeechMeasurementTypes;
            SubMeasurementType = protocol.SpeechSettings.SpeechSubMeasurementTypes;
            THCondition = protocol.SpeechSettings.Aided ? THCondidtion.Aided : THCondidtion.Unaided;
            // Binaural is applied after the measurement keys so that its cache drop comes last.
            // With audiometer present, the free-field mode follows.
            Binaural = protocol.SpeechSettings.Binaural;
            SycronMode = protocol.SpeechSettings.Synchrone;
            PresentationStateChannel1 = protocol.SpeechSettings.PresentationStateChannel1;
            PulseType = protocol.SpeechSettings.PulseTypeChannel1;
            PresentationStateChannel2 = protocol.SpeechSettings.PresentationStateChannel2;
            // Announces channel 1's inputs again, now that outputs and inputs are final.
            FireAvailebelInputChangedChannel1(AvailebelSignals(Channel.Ch1));

            // Start intensities apply only while the test is inactive, so a running test keeps its
            // levels; a channel 1 default of -1000 keeps that level too.
            if (!active)
            {
                // -1000 marks "no default intensity"; channel 1 keeps its level in that case,
                // while channel 2 always takes Ch2StartIntensity.
                if ((int)protocol.CommonSettings.DefaultIntensityWhenChangingOutput != -1000) { intensictyChannel1 = protocol.CommonSettings.DefaultIntensityWhenChangingOutput.AsInt(); }
                intensityChannel2 = protocol.CommonSettings.Ch2StartIntensity.AsInt();
            }
            if (TalkBackLogic != null)
            {
                TalkBackLogic.Enabled = protocol.SpeechSettings.TalkBack;
            }
            // Masking comes straight from the protocol, after Binaural has run. A binaural
            // protocol with masking enabled therefore ends with masking on.
            IsChannel2Masking = protocol.SpeechSettings.Masking;
            // OnTime and OffTime of channel 1's pulse are set to one shared length from
            // CommonSettings. Which length is used depends on channel 1's pulse type.
            if (audiometer != null)
                audiometer.VirtualChannel1.Pulse.OffTime = audiometer.VirtualChannel1.Pulse.OnTime = protocol.SpeechSettings.PulseTypeChannel1 == PulseType.SinglePulse
                    ? protocol.CommonSettings.MultiPulseLength
                    : protocol.CommonSettings.SinglePulseLength;
            SpeechStoreType = protocol.GetSpeechStoreType();
        }

        #endregion

        #region OutputChannelChanges

        #region Overrided Properties

        #region Output Channels
        /// <summary>
        /// Ignored while wave playback is playing, so the output cannot change under a running
        /// track.
        /// </summary>
        public override OutputChannel OutputChannel1
        {
            set
            {
                if (waveLogic != null && waveLogic.PlayBackState == PlayBackState.Playing) { return; }
				if (outputChannel1 == value) { return; }
                // Entering HF_HLS_Sockets, Bone or Insert_Mask from any other output saves the
                // previous output in devOutputChannel. Moving between those three keeps the saved
                // value.
                if (value == OutputChannel.HF_HLS_Sockets || value == OutputChannel.Bone || value == OutputChannel.Insert_Mask)
                {
                    if (this.outputChannel1 != OutputChannel.HF_HLS_Sockets && this.outputChannel1 != OutputChannel.Bone && this.outputChannel1 != OutputChannel.Insert_Mask)
                    {
                        this.devOutputChannel = this.outputChannel1;
                    }
                }



				// Channel 2 follows channel 1 only when channel 2 is on and the protocol sets
				// Ch2OppositeCh1Output; otherwise only channel 1 changes.
				if (this.outputChannel2 == OutputChannel.Off || !this.protocol.CommonSettings.Ch2OppositeCh1Output)
				{
					base.OutputChannel1 = value;
				}
				else 
				{
					base.OutputChannel1 = value;
					if (this.outputChannel1.IsBone())
					{
						// For bone output, the masker depends on BoneMaskingOutput. Contralateral
						// takes the ear opposite channel 1 and Ipsilateral the same ear: a right-ear
						// bone output gives Left or Bone_Right. A masker not available on channel 2
						// switches channel 2 to None.
						OutputChannel masker;
						switch (protocol.CommonSettings.BoneMaskingOutput)
						{
                            case ZALNERO.AUD.AUDCommon.Enums.BoneMasking.Both:
								masker = OutputChannel.AudiometricHeadPhones;
								break;
							case ZALNERO.AUD.AUDCommon.Enums.BoneMasking.Ipsilateral:
                                masker = this.outputChannel1.GetEarSide() == ZenveNo.GeneralSuiteAndModuleInterface.EarSide.Left ? OutputChannel.Bone_Left : OutputChannel.Bone_Right;
								break;
							case ZALNERO.AUD.AUDCommon.Enums.BoneMasking.Contralateral:
                                masker = this.outputChannel1.GetEarSide() == ZenveNo.GeneralSuiteAndModuleInterface.EarSide.Right ? OutputChannel.Left : OutputChannel.Right;
								break;
							default:
								throw new ArgumentOutOfRangeException();
						}
						OutputChannel2 = (availebelOutputs[Channel.Ch2].Contains(masker)) ? masker : OutputChannel.Off;
					}
					else { OutputChannel2 = value.GetOppesiteOutputChannel(); }
				}
                // The channel 1 maximum depends on the output's hardware channel, so it is
                // recomputed here. The caches are then looked up again, because conduction and ear
                // side in the key come from the outputs.
                CalculateMaxIntensityChannel1();

                currentSpeechData = CurrentSpeechData(Channel.Ch1);
                currentSpeechData2 = CurrentSpeechData(Channel.Ch2);
			}
		}

        public override OutputChannel OutputChannel2
        {
            set
            {
                // Ignored while waveLogic reports IsPlaying, and when the value is unchanged.
                if (waveLogic != null && waveLogic.IsPlaying) { return; }
                if (outputChannel2 == value) { return; }
                base.OutputChannel2 = value;

                // Recomputes channel 2's maximum, which is fixed at 120 when the output is Off.
                CalculateMaxIntensityChannel2();
            }
        }

        public override EarSide PrimaryEarSide
        {
            set
            {
                if (primaryEarSide == value) { return; }
                base.PrimaryEarSide = value;
                // Only wave inputs are remapped, and only when a fragment is loaded. Wavefile and
                // Wavefile2 become Wavefile2 for a right primary channel and Wavefile1 otherwise.
                // Wavefile1 becomes Wavefile1 for right and Wavefile2 otherwise.
                if (inputChannel1.IsWave() && waveLogic != null && waveLogic.CurrentSpeechFragment != null)
                {
                    switch (inputChannel1)
                    {
                        case InputChannel.Wavefile:
                        case InputChannel.Wavefile2:
                            InputChannel1 = waveLogic.CurrentSpeechFragment.PrimaryChannel == EarSide.Right
    ? InputChannel.Wavefile2
    : InputChannel.Wavefile1;
                            break;
                        case InputChannel.Wavefile1:
                            InputChannel1 = waveLogic.CurrentSpeechFragment.PrimaryChannel == EarSide.Right
                                ? InputChannel.Wavefile1
                                : InputChannel.Wavefile2;
                            break;
                    }
                    // Channel 2 is remapped by the same rule. Its setter rejects a wave input
                    // unless channel 1 is already a wave input.
                    switch (inputChannel2)
                    {
                        case InputChannel.Wavefile:
                        case InputChannel.Wavefile2:
                            InputChannel2 = waveLogic.CurrentSpeechFragment.PrimaryChannel == EarSide.Right
    ? InputChannel.Wavefile2
    : InputChannel.Wavefile1;
                            break;
                        case InputChannel.Wavefile1:
                            InputChannel2 = waveLogic.CurrentSpeechFragment.PrimaryChannel == EarSide.Right
                                ? InputChannel.Wavefile1
                                : InputChannel.Wavefile2;
                            break;
                    }
                }
            }
        }
        #endregion

        #region Input Channels

        public override InputChannel InputChannel1
        {
            set
            {
                // A playing track blocks the change. Any other playback state is stopped first, so
                // a paused track does not continue on the new input.
                if (waveLogic != null && waveLogic.PlayBackState == PlayBackState.Playing) { return; }
                if (waveLogic != null) { waveLogic.Stop(); }
                // True when the change crosses between wave and non-wave input. Only such a change
                // rebuilds the presentation-state and pulse-type lists below.
                var doit = inputChannel1.IsWave() != value.IsWave();
                // Applies the same primary-channel mapping as the PrimaryEarSide setter. Example:
                // asking for Wavefile1 while the fragment's primary channel is Left stores
                // Wavefile2.
                if (value.IsWave() && waveLogic != null && waveLogic.CurrentSpeechFragment != null)
                {
                    switch (value)
                    {
                        case InputChannel.Wavefile:
                        case InputChannel.Wavefile2:
                            value = waveLogic.CurrentSpeechFragment.PrimaryChannel == EarSide.Right
                                ? InputChannel.Wavefile2
                                : InputChannel.Wavefile1;
                            break;
                        case InputChannel.Wavefile1:
                            value = waveLogic.CurrentSpeechFragment.PrimaryChannel == EarSide.Right
                                ? InputChannel.Wavefile1
                                : InputChannel.Wavefile2;
                            break;
                    }
                }
                // Channel 1 is muted while the signal, filter and levels are changed on a running
                // audiometer, and unmuted once they are all set.
                if (audiometer != null && audiometer.Running) { audiometer.VirtualChannel1.Mute = true; }
                base.InputChannel1 = value;

                if (audiometer != null && audiometer.Running) { UpdateFilter(); }

                UpdateMaxIntensities(Channel.Ch1);
                // Sends the current level again after the maximum may have changed with the new
                // signal.
                UpdateIntensictyChannel1(this.intensictyChannel1);

                if (audiometer != null && audiometer.Running) { audiometer.VirtualChannel1.Mute = false; }

                // These setters run while input1WavFile still holds the old state. When switching
                // into wave, the forced external state and continuous pulse are therefore accepted
                // before the lists are narrowed.
                if (doit)
                {
                    if (value.IsWave())
                    {
                        PresentationStateChannel1 = PresentationState.ExternaOnChannel1;
                        PulseType = PulseType.Continuous;
                        SetAvailebelPresentationStates(Channel.Ch1, new List<PresentationState>() { PresentationState.ExternaOnChannel1 });
                        SetAvailebelPulsTypes(new List<PulseType>() { PulseType.Continuous });
                    }
                    else
                    {
                        // Leaving wave input discards the wave-based score and restores the
                        // internal presentation state and all three pulse types.
                        ResetScore();
                        SetAvailebelPresentationStates(Channel.Ch1, new List<PresentationState>() { PresentationState.ExternaOnChannel1, PresentationState.InternaOnChannel1 });
                        SetAvailebelPulsTypes(new List<PulseType>() { PulseType.Continuous, PulseType.MultiPulse , PulseType.SinglePulse});
                    }

                    // The InputChannel2 setter rejects wave inputs unless channel 1 is wave. A
                    // wave input left on channel 2 is therefore replaced with WN once channel 1
                    // leaves wave.
                    if (!value.IsWave() && inputChannel2.IsWave())
                    {
                        InputChannel2 = InputChannel.WN;
                    }
                    UpdateAvailebelInputSignal(Channel.Ch2);
                }
                input1WavFile = value.IsWave();
                // Runs after input1WavFile is updated. For a wave input, its
                // PresentationStateChannel1 assignment is ignored by the setter.
                SetVoltageLine();
            }
        }

        /// <summary>
        /// CD1, Mic1 and Tone select the internal channel 1 state, and every other input selects
        /// the external state. Each change happens only when that state is in the available list.
        /// </summary>
        private void SetVoltageLine()
        {
            switch (this.InputChannel1)
            {
                case InputChannel.CD1:
                case InputChannel.Mic1:
                case InputChannel.Tone:
                    if (AvailebelPresentationStates(Channel.Ch1).Contains(PresentationState.InternaOnChannel1))
                    { 
                        this.PresentationStateChannel1 = PresentationState.InternaOnChannel1;
                    }
                    break;
                default:
                    if (AvailebelPresentationStates(Channel.Ch1).Contains(PresentationState.ExternaOnChannel1))
                    {
                        this.PresentationStateChannel1 = PresentationState.ExternaOnChannel1;
                    }
                    break;
            }

        }

		public override InputChannel InputChannel2 {
			set {
                if (waveLogic != null && waveLogic.PlayBackState == PlayBackState.Playing) { return; }
                // Channel 2 cannot take a wave input while channel 1 is not wave; such a request
                // is dropped silently.
                if (value.IsWave() && !inputChannel1.IsWave()) { return; }
                var doit = inputChannel2.IsWave() != value.IsWave();
                // Same mute-update-unmute sequence as channel 1, applied to channel 2 and its
                // filter.
                if (audiometer != null && audiometer.Running) { audiometer.VirtualChannel2.Mute = true; }
				base.InputChannel2 = value;
                
                if (audiometer != null && audiometer.Running) { UpdateFilter2(); }

                CalculateMaxIntensityChannel2();
                UpdateIntensictyChannel2(this.intensityChannel2);

                if (audiometer != null && audiometer.Running) { audiometer.VirtualChannel2.Mute = false; }

                // A change into wave locks channel 2 to the external state. A change out of wave
                // offers the external and internal states of both channels.
                if (doit)
                {
                    if (value.IsWave())
                    {
                        PresentationStateChannel2 = PresentationState.ExternaOnChannel2;
                        SetAvailebelPresentationStates(Channel.Ch2, new List<PresentationState>() { PresentationState.ExternaOnChannel2 });
                    }
                    else
                    {
                        SetAvailebelPresentationStates(Channel.Ch2,
                            new List<PresentationState>()
                        {
                                PresentationState.ExternaOnChannel1,
                            PresentationState.InternaOnChannel1,
                                    PresentationState.ExternaOnChannel2,
                                    PresentationState.InternaOnChannel2,

                        });
                    }
                }
                input2WavFile = value.IsWave();

                // Channel 2 counts as masking exactly when its new input is a noise signal.
                IsChannel2Masking = InputChannelExtensions.IsNoise(value);
            }
		}

        #endregion

        #region PresentationState and Pulse

        /// <summary>
        /// Blocked while a track plays or while channel 1's input is wave. A wave input keeps the
        /// external state set by the InputChannel1 setter.
        /// </summary>
        public override PresentationState PresentationStateChannel1
        {
            set
            {
                if (waveLogic != null && waveLogic.PlayBackState == PlayBackState.Playing) { return; }
                if (input1WavFile) { return; }
                base.PresentationStateChannel1 = value;
            }
        }

        public override PresentationState PresentationStateChannel2
        {
            set
            {
                if (waveLogic != null && waveLogic.PlayBackState == PlayBackState.Playing) { return; }
                if (input2WavFile) { return; }
                base.PresentationStateChannel2 = value;
            }
        }

        /// <summary>
        /// The pulse type is tied to channel 1's input, so it is locked by the same two conditions
        /// as channel 1's presentation state.
        /// </summary>
        public override PulseType PulseType
        {
            set
            {
                if (waveLogic != null && waveLogic.PlayBackState == PlayBackState.Playing) { return; }
                if (input1WavFile) { return; }
                base.PulseType = value;
            }
        }

        #endregion

        #region Intensity
        public override int IntensityChannel1
        {
            set
            {
                // Rounds to the nearest intensity step, with halves rounding up. With step 5, 62
                // becomes 60 and 63 becomes 65. C# % keeps the sign, so -3 becomes 0 and -8
                // becomes -5.
                if (value % intensityStep < intensityStep / 2d)
                {
                    value = value - value % intensityStep;
                }
                else
                {
                    value = value - (value % intensityStep) + intensityStep;
                }
                // Below the minimum the value is raised to it; EarLevel mode makes the minimum 0.
                if (value < GetMinIntensity(Channel.Ch1)) { value = GetMinIntensity(Channel.Ch1); }

                else if (value > maxIntensityChannel1)
                {
                    // Above the maximum, if automatic extended range is allowed and available,
                    // extended range is switched on and the method returns without applying the
                    // requested level. Otherwise the level is capped at the maximum and listeners
                    // are told the maximum was exceeded.
                    if (!extendedRange && activateExtendedRangeAutomatically && extendedRangeAvailebel)
                    {
                        ExtendedRange = true;

                        if (value > maxIntensityChannel1)
                        {
                            FireIntensityTriesToExcisedMax(Channel.Ch1);
                        }
                        return;
                    }
                    else
                    {
                        value = maxIntensityChannel1;
                        FireIntensityTriesToExcisedMax(Channel.Ch1);
                    }
                }

                // Synchronous mode shortens the step until channel 2 stays in its range. Example:
                // ch1 40, ch2 100, ch2 max 110, request 60 gives diff 20. Since 120 exceeds 110,
                // the value becomes 60-(20-10)=50. Channel 1 is set to 50 and channel 2 to 110.
                if (syncronMode && outputChannel2 != OutputChannel.Off)
                {
                    var diff = value - intensictyChannel1;
                    if (intensityChannel2 + diff < GetMinIntensity(Channel.Ch2))
                    {
                        value = value - (diff - (GetMinIntensity(Channel.Ch2) - intensityChannel2));
                    }
                    else if (intensityChannel2 + diff > maxIntensityChannel2)
                    {
                        value = value - (diff - (maxIntensityChannel2 - intensityChannel2));
                    }

                    diff = value - intensictyChannel1;
                    base.IntensityChannel1 = value;
                    // Channel 2 moves through its own setter after channel 1 is stored, using the
                    // corrected difference.
                    IntensityChannel2 = IntensityChannel2 + diff;
                }
                else
                {
                    base.IntensityChannel1 = value;
                }

                // With this option on, every accepted level change restarts scoring for the new
                // level.
                if (protocol.SpeechSettings.ResetSpeechScoreOnIntensityChange)
                {
                    ResetScore();
                }

                // Posted after every level change that gets this far, including a reset score.
                PostCursorMovedMessage();
            }
        }






        private void PostCursorMovedMessage()
        {
            // Frequency is fixed at 1000 for speech. Side is Right only for a right-ear output,
            // and Left for every other ear side, including Both.
            messageBoard.PostMessage(new CursorMovedMessage() { Frequency = 1000, Intensity = IntensityChannel1, Side = outputChannel1.GetEarSide() == EarSide.Right ? CursorMovedMessage.EarSide.Right : CursorMovedMessage.EarSide.Left, });
        }


        public override int IntensityChannel2
        {
            set
            {
                // Unlike channel 1, no rounding, clamping or sync is done here; only the optional
                // score reset is added.
                base.IntensityChannel2 = value;
                if (protocol.SpeechSettings.ResetSpeechScoreOnIntensityChange)
                {
                    ResetScore();
                }
            }
        }

        #endregion

        #region Tone Switch

        public override bool ToneSwitchChannel1
        {
            set
            {
                // Tone switching is ignored while channel 1 plays a wave file, so presentation
                // stays under playback control.
                if (!inputChannel1.IsWave())
                {
                    base.ToneSwitchChannel1 = value;
                }
            }
        }

        public override bool ToneSwitchChannel2
        {
            set
            {
                if (!inputChannel2.IsWave()) { base.ToneSwitchChannel2 = value; }
            }
        }

        /// <summary>
        /// Internal path that sets channel 1's tone switch without the wave-input check in the
        /// override.
        /// </summary>
        internal void SetToneSwitchChannel1(bool value)
        {
            base.ToneSwitchChannel1 = value;
        }

        #endregion

        public override int GetMinIntensity(Channel channel)
        {
            // EarLevel mode, used for free-field output under the Ice standard, starts at 0.
            // Otherwise the base minimum applies.
            if (channel == Channel.Ch1 && LevelModeCh1 == LevelMode.EarLevel) { return 0; }
            if (channel == Channel.Ch2 && LevelModeCh2 == LevelMode.EarLevel) { return 0; }
            return base.GetMinIntensity(channel);
        }

        public override void Dispose()
        {
            if (audiometer != null)
            {
                // Exceptions from detaching hardware events are swallowed so that base disposal
                // and wave logic disposal still run.
                try
                {
                    audiometer.VirtualChannel1.HardwareChannel1.VuMeterData -= VuMeterDataCh1;
                    audiometer.VirtualChannel2.HardwareChannel1.VuMeterData -= VuMeterDataCh2;
                    audiometer.VirtualChannel2.HardwareChannel1.SoundChange -= MaskingOnOffDetected;
                }
                catch (Exception)
                {
                }
            }
            base.Dispose();
            if (waveLogic != null) { waveLogic.Dispose(); }
        }
        /// <summary>
        /// Channel.Multi recomputes both channels; Ch1 or Ch2 recomputes only that one.
        /// </summary>
        protected override void UpdateMaxIntensities(Channel channel)
        {
            #region Calcullate
            if (channel == Channel.Ch1 || channel == Channel.Multi) { CalculateMaxIntensityChannel1(); }
            if (channel == Channel.Ch2 || channel == Channel.Multi) { CalculateMaxIntensityChannel2(); }
            #endregion
        }

        /// <summary>
        /// The output field is set first, because AvailebelSignals is keyed by channel 1's output.
        /// An input the new output does not offer is replaced with the first offered input.
        /// </summary>
        protected override void UpdateOutputChannel1(OutputChannel value)
        {
            outputChannel1 = value;
            if (AvailebelSignals(Channel.Ch1).Any() && !AvailebelSignals(Channel.Ch1).Contains(inputChannel1))
            {
                InputChannel1 = AvailebelSignals(Channel.Ch1).Any() ? AvailebelSignals(Channel.Ch1).First() : InputChannel.Undefined;
            }
            // On a running audiometer, channel 1 is muted while the transducer, level mode,
            // filter, maximum and level are applied. The transducer uses the alternative
            // high-frequency headset when switching is enabled, and Diffuse otherwise.
            if (audiometer != null && audiometer.Running)
            {
                this.audiometer.VirtualChannel1.Mute = true;
                this.audiometer.VirtualChannel1.HardwareChannel1.Output = value.GetAsOutputTransducer(this.GetSwitchHeadsetToAlternativeHeadSet() ? GetAlternativeHighFrequencyHeadset() : OutputTransducer.Diffuse);
                this.LevelModeCh1 = this.outputChannel1.IsFreeField() && this.standard == Standard.Ice ? LevelMode.EarLevel : LevelMode.TLLevel;

                UpdateFilter();

                UpdateMaxIntensities(Channel.Ch1);
                UpdateIntensictyChannel1(this.IntensityChannel1);

                this.audiometer.VirtualChannel1.Mute = false;
            }
            // Uses the IntensityChannel1 setter, so rounding, clamping, sync and score reset all
            // apply; -1000 leaves the level unchanged.
            if ((int)protocol.CommonSettings.DefaultIntensityWhenChangingOutput != -1000) { this.IntensityChannel1 = this.protocol.CommonSettings.DefaultIntensityWhenChangingOutput.AsInt(); }
            FireOutputChangedChannel1(value);
            FireAvailebelInputChangedChannel1(AvailebelSignals(Channel.Ch1));
        }



		/// <summary>
		///     This method have to be over ridable and update the following things:
		///     TransducerType,
		///     LevelModeCh2,
        ///     Calculate MaxIntensity for channel 2.
        ///     Appliy changes to the audiometer of channel 2.
		/// </summary>
		protected override void UpdateOutputChannel2(OutputChannel value) {
            // Records whether channel 2 was Off before this change. Coming from Off, channel 2
            // takes the start intensity instead of the default.
            bool dt = outputChannel2 == OutputChannel.Off;
			this.outputChannel2 = value;
            if (AvailebelSignals(Channel.Ch2).Any() && !AvailebelSignals(Channel.Ch2).Contains(inputChannel2))
            {
                InputChannel2 = AvailebelSignals(Channel.Ch2).Any() ? AvailebelSignals(Channel.Ch2).First() : InputChannel.Undefined;
            }
            if (audiometer != null && audiometer.Running)
                {
                audiometer.VirtualChannel2.Mute = true;
                                this.audiometer.VirtualChannel2.HardwareChannel1.Output = value.GetAsOutputTransducer(this.GetSwitchHeadsetToAlternativeHeadSet() ? GetAlternativeHighFrequencyHeadset() : OutputTransducer.Diffuse);
					this.LevelModeCh2 = this.outputChannel2.IsFreeField() && this.standard == Standard.Ice ? LevelMode.EarLevel : LevelMode.TLLevel;

                UpdateFilter2();

				UpdateMaxIntensities(Channel.Ch2);
				UpdateIntensictyChannel2(this.IntensityChannel2);
				// When the audiometer is not running, only the maximum is recomputed; the hardware
				// is updated on a later running change or on Activate.
				this.audiometer.VirtualChannel2.Mute = false;
			}
			else { UpdateMaxIntensities(Channel.Ch2); }

            if (dt)
            {
                this.IntensityChannel2 = mainLogic.ProtocolManager.CurrentProtocol.CommonSettings.Ch2StartIntensity.AsInt();
            }
            else if ((int)protocol.CommonSettings.DefaultIntensityWhenChangingOutput != -1000) { this.IntensityChannel2 = this.protocol.CommonSettings.DefaultIntensityWhenChangingOutput.AsInt(); }
            FireOutputChangedChannel2(value);
            FireAvailebelInputChangedChannel2(AvailebelSignals(Channel.Ch2));
        }

        /// <summary>
        /// This methos is overridable and update the IeatSignalType for channel.
        /// </summary>
        protected override void UpdateInputChannel1(InputChannel value, bool alwaysExecute)
        {
            // The signal type is pushed when alwaysExecute is set or the audiometer is running.
            // primaryEarSide chooses the wave track side.
            this.inputChannel1 = value;
            if (audiometer != null)
            {
                if (alwaysExecute || audiometer.Running)
                {
                    this.audiometer.VirtualChannel1.SignalType = value.GetAsSignalType(primaryEarSide);
                    UpdateFilter();
                }
            }
            FireInputChannel1Changed(InputChannel1);
        }

        /// <summary>
        /// This methos is overridable and update the IeatSignalType for channel.
        /// </summary>
        protected override void UpdateInputChannel2(InputChannel value, bool alwaysExecute)
        {
            // Same as channel 1, but for channel 2's virtual channel and filter.
            this.inputChannel2 = value;
            if (audiometer != null)
            {
                if (alwaysExecute || audiometer.Running)
                {
                    this.audiometer.VirtualChannel2.SignalType = value.GetAsSignalType(this.primaryEarSide);
                    UpdateFilter2();
                }
            }
            FireInputChannel2Changed(value);
        }

        public override bool RequestDeactivate()
        {
            if (waveLogic != null)
            {
                // Stops wave playback before the base decides on deactivation, so a track does not
                // keep playing.
                waveLogic.Stop();
            }
            return base.RequestDeactivate();
        }

        #endregion
        #endregion

        #region Availebel Signal

        /// <summary>
        /// Determine the availebel signals for given OutputChannel
        /// </summary>
        protected override List<InputChannel> DeterminAvailebelSignals(OutputChannel outputChannel, Channel channel)
        {
            // No audiometer means no inputs; an Off output returns the feature's base inputs for
            // channel 2, sorted.
            if (audiometer == null) { return new List<InputChannel>(); }
            if (outputChannel == OutputChannel.Off)
            {
                return mainLogic.FeatureAvailability.BaseInputs(ZenveNo.AudiogramSuiteAndModuleInterface.TestType.Speech, AUDCommon.Enums.Channel.Ch2).OrderBy(x => x).ToList();
            }
            // Each supported hardware signal maps to one input: Noise to WN,
            // ExternalSignalIpsilateral to CD2, ExternalSignalContralateral to Mic2,
            // ExternalPulseSwitch to CD1, InternalPulseSwitch to Mic1, SpeechWaveRight to
            // Wavefile1, SpeechWaveLeft to Wavefile2. An input is offered only when exactly one
            // frequency is calibrated for it under channel 1's filter type.
            var availebelInputs = new List<InputChannel>();
            foreach (var signalType in audiometer.SupportedSignals)
            {
                switch (signalType)
                {
                    case ZenveNo.GeneralHardware.Audiometer.SignalType.SpeechNoise:
                        // SpeechNoise also passes filter checks. Without linear support, Linear
                        // mode excludes it. Without free-field equivalence, FreeField mode
                        // excludes it. With linear support, Hearingloss mode excludes it.
                        bool dcB = audiometer.GetSupportsLinear(outputChannel.GetAsOutputTransducer(), ZenveNo.GeneralHardware.Audiometer.SignalType.SpeechNoise);
                        if (dcB || filterMode != ZenveNo.GeneralHardware.Audiometer.FilterType.Linear)
                        {
                            if (audiometer.GetSupportsEquivalentFreeField(outputChannel.GetAsOutputTransducer(), ZenveNo.GeneralHardware.Audiometer.SignalType.SpeechNoise) || filterMode != ZenveNo.GeneralHardware.Audiometer.FilterType.FreeField)
                            {
                                if (!dcB || filterMode != ZenveNo.GeneralHardware.Audiometer.FilterType.Hearingloss)
                                {
                                    IEnumerable<int> availebelFrequencies;
                                    try
                                    {
                                        availebelFrequencies = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.SpeechNoise, audiometer.VirtualChannel1.FilterType);
                                    }
                                    catch (NotCalibratedException)
                                    {
                                        availebelFrequencies = new List<int>();
                                    }
                                    if (availebelFrequencies.Count() == 1 || outputChannel== OutputChannel.Off) { availebelInputs.Add(InputChannel.SN); }
                                }
                            }
                        }
                        break;
                    case ZenveNo.GeneralHardware.Audiometer.SignalType.Noise:
                        IEnumerable<int> availebelFrequencies2;
                        try
                        {
                            availebelFrequencies2 = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.Noise, audiometer.VirtualChannel1.FilterType);
                        }
                        catch (NotCalibratedException)
                        {
                            availebelFrequencies2 = new List<int>();
                        }
                        if (availebelFrequencies2.Count() == 1 || outputChannel == OutputChannel.Off) { availebelInputs.Add(InputChannel.WN); }
                        break;
                    case ZenveNo.GeneralHardware.Audiometer.SignalType.ExternalSignalIpsilateral:
                        IEnumerable<int> availebelFrequencies5;
                        try
                        {
                            availebelFrequencies5 = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.ExternalSignalIpsilateral, audiometer.VirtualChannel1.FilterType);
                        }
                        catch (NotCalibratedException)
                        {
                            availebelFrequencies5 = new List<int>();
                        }
                        if (availebelFrequencies5.Count() == 1 || outputChannel == OutputChannel.Off) { availebelInputs.Add(InputChannel.CD2); }
                        break;
                    case SignalType.ExternalSignalContralateral:
                        IEnumerable<int> availebelFrequencies6;
                        try
                        {
                            availebelFrequencies6 = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.ExternalSignalContralateral, audiometer.VirtualChannel1.FilterType);
                        }
                        catch (NotCalibratedException)
                        {
                            availebelFrequencies6 = new List<int>();
                        }
                        if (availebelFrequencies6.Count() == 1 || outputChannel == OutputChannel.Off) { availebelInputs.Add(InputChannel.Mic2); }
                        break;
                    case ZenveNo.GeneralHardware.Audiometer.SignalType.ExternalPulseSwitch:
                        IEnumerable<int> availebelFrequencies4;
                        try
                        {
                            availebelFrequencies4 = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.ExternalPulseSwitch, audiometer.VirtualChannel1.FilterType);
                        }
                        catch (NotCalibratedException)
                        {
                            availebelFrequencies4 = new List<int>();
                        }
                        if (availebelFrequencies4.Count() == 1 || outputChannel == OutputChannel.Off) { availebelInputs.Add(InputChannel.CD1); }
                        break;
                    case ZenveNo.GeneralHardware.Audiometer.SignalType.InternalPulseSwitch:
                        IEnumerable<int> availebelFrequencies13;
                        try
                        {
                            availebelFrequencies13 = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.InternalPulseSwitch, audiometer.VirtualChannel1.FilterType);
                        }
                        catch (NotCalibratedException)
                        {
                            availebelFrequencies13 = new List<int>();
                        }
                        if (availebelFrequencies13.Count() == 1 || outputChannel == OutputChannel.Off) { availebelInputs.Add(InputChannel.Mic1); }
                        break;
                    case SignalType.SpeechWaveRight:
                        IEnumerable<int> availebelFrequencies9;
                        try
                        {
                            availebelFrequencies9 = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.SpeechWaveRight, audiometer.VirtualChannel1.FilterType);
                        }
                        catch (NotCalibratedException)
                        {
                            availebelFrequencies9 = new List<int>();
                        }
                        if (availebelFrequencies9.Count() == 1 || outputChannel == OutputChannel.Off) { availebelInputs.Add(InputChannel.Wavefile1); }
                        break;
                    case SignalType.SpeechWaveLeft:
                        IEnumerable<int> availebelFrequencies10;
                        try
                        {
                            availebelFrequencies10 = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.SpeechWaveLeft, audiometer.VirtualChannel1.FilterType);
                        }
                        catch (NotCalibratedException)
                        {
                            availebelFrequencies10 = new List<int>();
                        }
                        if (availebelFrequencies10.Count() == 1 || outputChannel == OutputChannel.Off) { availebelInputs.Add(InputChannel.Wavefile2); }
                        break;

                    default:
                        // A defined signal type that is not listed is skipped; only a value
                        // outside the enum throws.
                        if (!Enum.IsDefined(typeof(SignalType), signalType))
                        {
                            throw new ArgumentOutOfRangeException();
                        }
                        break;
                }
            }
            // Sorted by enum value, so callers that pick First get a stable choice.
            return availebelInputs.OrderBy(x => x).ToList();
        }
        #endregion

        #region Test Start/Stop

        public override void Activate()
        {
            // Filters and maximum levels are applied before base.Activate; filters only with an
            // audiometer.
            if (audiometer != null)
            {
                UpdateFilter();
                UpdateFilter2();
            }
            UpdateMaxIntensities(Channel.Multi);
            base.Activate();

            // Removing before adding keeps one subscription per event across repeated Activate
            // calls. Both output-change events recompute the ear-difference level.
            OutputChannel1Changed -= SpeechLogic_OutputChannel1Changed;
            OutputChannel2Changed -= SpeechLogic_OutputChannel1Changed;
            OutputChannel1Changed += SpeechLogic_OutputChannel1Changed;
            OutputChannel2Changed += SpeechLogic_OutputChannel1Changed;

            // Runs after base.Activate so that the PTA-based level replaces the level the base
            // applied; the cursor message then reports it.
            ApplyCh1EarDifferenceOnIntensity();
            PostCursorMovedMessage();
        }

        void SpeechLogic_OutputChannel1Changed(OutputChannel value)
        {
            // Reapplies the PTA-based level whenever either output changes after activation.
            ApplyCh1EarDifferenceOnIntensity();
        }
        #endregion

        #region Speech Logic

        /// <summary>
        ///     Increases the wordcounter by one
        /// </summary>
        /// <param name="score">Score with the metod</param>
        public void AddWordScore(int score)
        {
            // A wave input accepts a score only while wave logic waits for one; otherwise the call
            // is ignored.
            if (inputChannel1.IsWave() && !waveLogic.WaitingForScore) { return; }
            if (score < 0 || score > 3)
            {
                throw new ArgumentOutOfRangeException("score", @"Score must be between 0 and 3");
            }
            // Without the phoneme scheme, scores are all-or-nothing: 1 and 2 become 0, so only 0
            // and 3 remain.
            if (!protocol.SpeechSettings.PhonemScoreScheme && score < 3) { score = 0; }
            // When wave logic ignores scoring, and when the word limit is reached outside a
            // retest, listeners only receive the response status. Score 3 is reported as
            // NoResponse and any other score as Heard.
            if (waveLogic != null && waveLogic.IgnoreScoreing)
            {
                if (ScoreValueAdded != null) { ScoreValueAdded(score == 3 ? ThresholdStatus.NoResponse : ThresholdStatus.Heard); }
                return;
            }
            if (CurrentSpeechPoint.WordCount >= protocol.SpeechSettings.NumberOfWords && (waveLogic == null || !waveLogic.IsRetesting))
            {
                if (ScoreValueAdded != null) { ScoreValueAdded(score == 3 ? ThresholdStatus.NoResponse : ThresholdStatus.Heard); }
                return;
            }
            // For wave input, the word is added only during playback, with track name, fragment
            // word, score and index. The point then computes its own wave score.
            if (inputChannel1.IsWave())
            {
                if (waveLogic.PlayBackState != PlayBackState.Playing) { return; }
                CurrentSpeechPoint.AddWord(new SpeechWord(waveLogic.SpeechTrack.Name, waveLogic.CurrentSpeechFragment.Word, score, score == 3, 3, waveLogic.CurrentSpeechFragment.Index));
                CurrentSpeechPoint.CalculateWaveScore(protocol.SpeechSettings.PhonemScoreScheme);
            }
            else
            {
                CurrentSpeechPoint.WordCount++;
                wordScoreAverage += score;
                // Percentage of the maximum, truncated. Example: scores 3, 3, 0 give sum 6 over 3
                // words, so 600/9 = 66.
                CurrentSpeechPoint.Score = (int)((wordScoreAverage * 100) / (CurrentSpeechPoint.WordCount * 3));
                // Reaching NumberOfWords stores and resets automatically. The return skips the
                // events below, because the reset inside Store already reports the new score and
                // word count.
                if (protocol.SpeechSettings.StopWhenNumberOfWordsIsReached && CurrentSpeechPoint.WordCount == Protocol.SpeechSettings.NumberOfWords)
                {
                    Store(true, ThresholdStatus.NoResponse);
                    return;
                }
            }


            if (ScoreChanged != null) { ScoreChanged(CurrentSpeechPoint.Score); }
            if (ScoreValueAdded != null) { ScoreValueAdded(score == 3 ? ThresholdStatus.NoResponse : ThresholdStatus.Heard); }
            if (WordcountChagned != null) { WordcountChagned(CurrentSpeechPoint.WordCount); }
        }

        /// <summary>
        ///     Resets the speechScore
        /// </summary>
        public void ResetScore()
        {
            // A wave track waiting for a score is answered with Heard before the point is
            // replaced.
            if (waveLogic != null && waveLogic.WaitingForScore && ScoreValueAdded != null)
            {
                ScoreValueAdded(ThresholdStatus.Heard);
            }
            // A new instance is created, so a point already handed to a SpeechData by Store is not
            // changed by later scoring.
            currentSpeechPoint = new SpeechPoint();
            if (CurrentSpeechPointChanged != null)
            {
                CurrentSpeechPointChanged(CurrentSpeechPoint);
            }
            if (CurrentSpeechDataChanged != null)
            {
                CurrentSpeechDataChanged(CurrentSpeechData(Channel.Ch1));
            }
            if (ScoreChanged != null)
            {
                ScoreChanged(CurrentSpeechPoint.Score);
            }
            if (WordcountChagned != null)
            {
                WordcountChagned(CurrentSpeechPoint.WordCount);
            }
            wordScoreAverage = 0;
            // Score also sets WordCount to 0. It raises ScoreChanged again only if the new point's
            // score differs from 0.
            Score = 0;
            if (CurrentSpeechPointHasBeenReset != null)
            {
                CurrentSpeechPointHasBeenReset(CurrentSpeechPoint);
            }
        }

        ///<summary>
        ///     Stores the Speech Point
        ///</summary>
        ///<param name="reset">Rest the speechScore</param>
        ///<param name="thresholdStatus">Red or gree response</param>
        public void Store(bool reset, ThresholdStatus thresholdStatus)
        {
            // Uses the SpeechData that matches the current key, or creates and subscribes a new
            // one, so the first Store for a key creates its data.
            currentSpeechData = CurrentSpeechData(Channel.Ch1) ?? CreateSpeechData(Channel.Ch1);

            CurrentSpeechPoint.Intensity = intensictyChannel1;
            // int.MinValue marks the point as unmasked. A masked level is recorded only when
            // masking sound was detected and channel 2 is set up as a masker.
            if (masked2 && IsChannel2Masking)
            {
                CurrentSpeechPoint.IntensityMasked = intensityChannel2;
            }
            else
            {
                CurrentSpeechPoint.IntensityMasked = int.MinValue;
            }
            CurrentSpeechPoint.Status = thresholdStatus;
            if (waveLogic != null)
            {
                // Without a wave track or without wave input, the word list name falls back to the
                // NotAvailable resource.
                if (waveLogic.SpeechCD != null) { CurrentSpeechPoint.ISF440ListName = waveLogic.SpeechCD.ToString(); }

                CurrentSpeechPoint.WordList = waveLogic.SpeechTrack != null && InputChannel1.IsWave()
                    ? waveLogic.SpeechTrack.Name
                    : ZALNERO.AUD.AUDCommon.Resource.NotAvailable;
            }

            // The message gets the ear side of the target data, which is Both when binaural, the
            // levels, the masked flag, the score and the store type.
            messageBoard.PostMessage(SpeechPointFactory.CreateSpeechPoint(currentSpeechData.EarSide, CurrentSpeechPoint.Intensity, masked2 && IsChannel2Masking, CurrentSpeechPoint.IntensityMasked, Score, SpeechStoreType));


            if (speechTableMode)
            {
                currentSpeechData.Clear();
            }

            // Added after the optional Clear, so in table mode the data ends with exactly this
            // point.
            currentSpeechData.AddThreshold(CurrentSpeechPoint);
            if (reset)
            {
                // Reset comes after adding, so listeners of ScoreStored see a fresh, empty point.
                ResetScore();
            }
            if (ScoreStored != null)
            {
                ScoreStored();
            }
        }


        #endregion

        #region private Properties
        /// <summary>
        /// Writes channel 1's filter to the audiometer only when it differs from the last one
        /// written, or none has been written yet, and then raises FilterTypeChangedChannel1Event.
        /// </summary>
        private void UpdateFilter()
        {
            var desired = GetDesiredFilterCheck(outputChannel1, InputChannel1);

            if (lastFilterType == Common.GeneralHardware.Audiometer.FilterType.Undefined || desired != lastFilterType)
            {
                audiometer.VirtualChannel1.FilterType = desired;
                lastFilterType = desired;
                if (FilterTypeChangedChannel1Event != null) FilterTypeChangedChannel1Event(desired);
            }
        }

        /// <summary>
        /// Channel 2 counterpart of UpdateFilter, keyed by channel 2's output and input.
        /// </summary>
        private void UpdateFilter2()
        {
            var desired = GetDesiredFilterCheck(outputChannel2, InputChannel2);

            if (lastFilterTypeCh2 == Common.GeneralHardware.Audiometer.FilterType.Undefined || desired != lastFilterTypeCh2)
            {
                audiometer.VirtualChannel2.FilterType = desired;
                lastFilterTypeCh2 = desired;
                if (FilterTypeChangedChannel2Event != null) FilterTypeChangedChannel2Event(desired);
            }
        }

        /// <summary>
        /// FreeField is chosen only if the filter mode is FreeField and the hardware supports
        /// free-field equivalence for this transducer and signal. Wave signals use the fragment's
        /// primary channel, or Left when none is loaded. Otherwise the result is Hearingloss in
        /// Hearingloss mode and Standard in all other modes, Linear included.
        /// </summary>
        private Common.GeneralHardware.Audiometer.FilterType GetDesiredFilterCheck(OutputChannel outputChannel, InputChannel inputChannel)
        {
            if (filterMode == Common.GeneralHardware.Audiometer.FilterType.FreeField)
            {
                if (audiometer.GetSupportsEquivalentFreeField(outputChannel.GetAsOutputTransducer(), inputChannel.GetAsSignalType(waveLogic == null || waveLogic.CurrentSpeechFragment == null ? EarSide.Left : waveLogic.CurrentSpeechFragment.PrimaryChannel)))
                {
                    return ZenveNo.GeneralHardware.Audiometer.FilterType.FreeField;
                }
            }
            if (filterMode != Common.GeneralHardware.Audiometer.FilterType.Hearingloss)
                return Common.GeneralHardware.Audiometer.FilterType.Standard;
            else
                return Common.GeneralHardware.Audiometer.FilterType.Hearingloss;
        }
        #endregion

        #region PhonController Events

        private void MaskingOnOffDetected(bool enabled)
        {
            // Feeds masked2, which Store reads to decide whether to record a masked level.
            this.masked2 = enabled;
        }

        private void VuMeterDataCh1(double value)
        {
            if (VuMeterDataChanel1 != null)
            {
                VuMeterDataChanel1(value);
            }
        }

        private void VuMeterDataCh2(double value)
        {
            if (VuMeterDataChanel2 != null)
            {
                VuMeterDataChanel2(value);
            }
        }
        #endregion

        #region Private method

        private SpeechData CreateSpeechData(Channel channel)
        {
            // The key ear side is Both when binaural, otherwise the ear of the given channel's
            // output. Both output ears, both conduction types, the measurement types and
            // THCondition are stored with it.
            var speechData = new SpeechData(Binaural ? EarSide.Both : channel == Channel.Ch1 ? outputChannel1.GetEarSide() : outputChannel2.GetEarSide(), this.outputChannel1.GetEarSide(), outputChannel2.GetEarSide(), GetCurrentCh2EarSide(), THCondition, outputChannel1.GetConductionType(), outputChannel2.GetConductionType(), SpeechMeasurementType, SubMeasurementType, false);
            // For the three tone types, the comment text and the first selected stimulus's
            // syllabic and material types come from protocol lists 1, 2 or 3. A null or empty list
            // stores a cast of -1 instead.
            switch (speechMeasurmentType)
            {
                case SpeechMeasurementTypes.SRT_WRS_Tone:
                    speechData.WrxComment = protocol.SpeechSettings.TextWR1;
                    speechData.SyllabicType = protocol.SpeechSettings.SelectedSpeechStimulusSDS1 == null || protocol.SpeechSettings.SelectedSpeechStimulusSDS1.Count <= 0 ? (Syllabic)(-1) : protocol.SpeechSettings.SelectedSpeechStimulusSDS1[0].GetWaveSpeechSyllabicTypeForSRT();
                    speechData.SpeechType = protocol.SpeechSettings.SelectedSpeechStimulusSDS1 == null || protocol.SpeechSettings.SelectedSpeechStimulusSDS1.Count <= 0 ? (SpeechMaterial)(-1) : protocol.SpeechSettings.SelectedSpeechStimulusSDS1[0].GetWaveSpeechTypeForSRT();
                    break;
                case SpeechMeasurementTypes.SD_WRS_Tone:
                    speechData.WrxComment = protocol.SpeechSettings.TextWR2;
                    speechData.SyllabicType = protocol.SpeechSettings.SelectedSpeechStimulusSDS2 == null || protocol.SpeechSettings.SelectedSpeechStimulusSDS2.Count <= 0 ? (Syllabic)(-1) : protocol.SpeechSettings.SelectedSpeechStimulusSDS2[0].GetWaveSpeechSyllabicTypeForSRT();
                    speechData.SpeechType = protocol.SpeechSettings.SelectedSpeechStimulusSDS2 == null || protocol.SpeechSettings.SelectedSpeechStimulusSDS2.Count <= 0 ? (SpeechMaterial)(-1) : protocol.SpeechSettings.SelectedSpeechStimulusSDS2[0].GetWaveSpeechTypeForSRT();
                    break;
                case SpeechMeasurementTypes.SD_SpeechTable_Tone:
                    speechData.WrxComment = protocol.SpeechSettings.TextWR3;
                    speechData.SyllabicType = protocol.SpeechSettings.SelectedSpeechStimulusSDS3 == null || protocol.SpeechSettings.SelectedSpeechStimulusSDS3.Count <= 0 ? (Syllabic)(-1) : protocol.SpeechSettings.SelectedSpeechStimulusSDS3[0].GetWaveSpeechSyllabicTypeForSRT();
                    speechData.SpeechType = protocol.SpeechSettings.SelectedSpeechStimulusSDS3 == null || protocol.SpeechSettings.SelectedSpeechStimulusSDS3.Count <= 0 ? (SpeechMaterial)(-1) : protocol.SpeechSettings.SelectedSpeechStimulusSDS3[0].GetWaveSpeechTypeForSRT();
                    break;
             }
            // The PTA is always taken for the channel's output ear, even when the data is keyed
            // Both.
            speechData.PTA_AC = mainLogic.SessionManager.CurrentSession.TestDataSet.ToneDataSet.GetPTA_AC_Value(channel == Channel.Ch1 ? outputChannel1.GetEarSide() : outputChannel2.GetEarSide());
            speechDataSet.Add(speechData);
            // Subscribed after being added, so later changes to this data reach the
            // CurrentSpeechPointChanged and CurrentSpeechDataChanged listeners.
            speechData.SpeechDataChanged += OnSpeechDataChanged;
            return speechData;
        }

        public Ch2EarSide GetCurrentCh2EarSide()
        {
            // Always None, so every SpeechData created here records no channel 2 ear side.
            return Ch2EarSide.None;
        }

        private void ApplyCh1EarDifferenceOnIntensity()
        {
            // Works only when the protocol shows the Fletcher AC index. It sets channel 1's level
            // to the PTA of channel 1's ear, plus PTAAddition when that is positive.
            if (!protocol.ToneSettings.ShowFletcherACIndexOnAudiogram) { return; }
            var leftValue = mainLogic.SessionManager.CurrentSession.TestDataSet.ToneDataSet.GetPTA_AC_Value(EarSide.Left);
            var rightValue = mainLogic.SessionManager.CurrentSession.TestDataSet.ToneDataSet.GetPTA_AC_Value(EarSide.Right);

            // double.MinValue marks a missing PTA. Adding a small addition to it leaves it equal
            // to MinValue within double precision, so the checks below still skip it.
            if (protocol.ToneSettings.PTAAddition > 0)
            {
                leftValue += protocol.ToneSettings.PTAAddition;
                rightValue += protocol.ToneSettings.PTAAddition;
            }

            // The cast truncates, so a PTA of 32.7 gives 32. An output whose ear is neither Left
            // nor Right leaves the level unchanged.
            if (leftValue != double.MinValue && outputChannel1.GetEarSide() == EarSide.Left)
            {
                UpdateIntensictyChannel1((int)leftValue);
            }
            if (rightValue != double.MinValue && outputChannel1.GetEarSide() == EarSide.Right)
            {
                UpdateIntensictyChannel1((int)rightValue);
            }
        }

        void OnSpeechDataChanged(SpeechData speechData, SpeechDataChangeType change, SpeechPoint speechPoint)
        {
            // Forwards a change in any subscribed SpeechData as the current point and channel 1's
            // cached data, whichever data raised it.
            if (CurrentSpeechPointChanged != null)
            {
                CurrentSpeechPointChanged(CurrentSpeechPoint);
            }
            if (CurrentSpeechDataChanged != null)
            {
                CurrentSpeechDataChanged(currentSpeechData);
            }
        }



        #endregion

        #region Private Methods


        private SpeechData CurrentSpeechData(Channel channel)
        {
            // Returns the first entry matching ear side (Both when binaural), channel 1's
            // conduction type, sub-measurement, threshold condition and measurement type, or null.
            // Channel 2's lookup differs only in ear side.
            return speechDataSet.FirstOrDefault(toneData => toneData.EarSide == (Binaural ? EarSide.Both : channel == Channel.Ch1 ? outputChannel1.GetEarSide() : outputChannel2.GetEarSide()) &&
                               toneData.Conduction == outputChannel1.GetConductionType() &&
                               toneData.SubMeasurementType == subMeasuretementType &&
                               toneData.THCondition == thCondition &&
                               toneData.Measurementtype == speechMeasurmentType);
        }

        /// <summary>
        ///     Calculats the MaxIntensityChannel1
        /// </summary>
        private void CalculateMaxIntensityChannel1()
        {
            // Without an audiometer the maximum is 120. Otherwise it is the hardware maximum less
            // 20 unless extended range is on or the extended range mode is not NoExtendedRange.
            // Example: MaxLevel 120 gives 100 normally and 120 with extended range.
            var newValue = audiometer == null
                               ? 120
                               : (int)audiometer.VirtualChannel1.HardwareChannel1.MaxLevel - (extendedRange || GetExtendedRangeModeChannel1() != ZenveNo.GeneralHardware.Audiometer.ExtendedRangeMode.NoExtendedRange ? 0 : 20);
            if (maxIntensityChannel1 == newValue) { return; }
            maxIntensityChannel1 = newValue;
            if (MaxLevelChangedChannel1 != null) { MaxLevelChangedChannel1(maxIntensityChannel1); }
        }
        /// <summary>
        ///     Calculats the MaxIntensityChannel2
        /// </summary>
        private void CalculateMaxIntensityChannel2()
        {
            // An Off channel 2 keeps the maximum at 120; otherwise it uses channel 1's formula
            // with channel 2's hardware and extended range mode.
            var newValue = 120;
            if (outputChannel2 != OutputChannel.Off)
            {
                newValue = audiometer == null ? 120 : (int)audiometer.VirtualChannel2.HardwareChannel1.MaxLevel - (extendedRange || GetExtendedRangeModeChannel2() != ZenveNo.GeneralHardware.Audiometer.ExtendedRangeMode.NoExtendedRange ? 0 : 20);
            }
            if (maxIntensityChannel2 == newValue) { return; }
            maxIntensityChannel2 = newValue;
            if (MaxLevelChangedChannel2 != null) { MaxLevelChangedChannel2(maxIntensityChannel2); }
        }


        #endregion

        #region Events

        public event MaxIntensityChangedDelegate MaxLevelChangedChannel1;

        public event MaxIntensityChangedDelegate MaxLevelChangedChannel2;

        /// <summary>
        /// Raised with the new percentage from AddWordScore, the Score setter and ResetScore.
        /// </summary>
        public event ScoreChangedDelegate ScoreChanged;

        public event WordcountChangedDelegate WordcountChagned;

        public event SpeechMeasuermentTypesChangedDelegate SpeechMeasurementTypesChanged;

        public event WaveSpeechStimulusTypeChangedDelegate WaveSpeechStimulusTypeChanged;

        public event SyncronModeChangedDelegate SyncronModeChanged;

        /// <summary>
        /// Raised per scored word with Heard, or NoResponse for score 3, and by ResetScore with
        /// Heard when a track waits.
        /// </summary>
        public event ScoreValueAddedDelegate ScoreValueAdded;

        public event VuMeterDataChangedDelegate VuMeterDataChanel1;

        public event VuMeterDataChangedDelegate VuMeterDataChanel2;

        /// <summary>
        /// Raised at the end of Store, after any reset.
        /// </summary>
        public event StoreScoredDelegate ScoreStored;

        public event CurrentSpeechPointChangedDelegate CurrentSpeechPointChanged;

        /// <summary>
        /// Raised last in ResetScore, once the new point, the word sum and the score are all
        /// cleared.
        /// </summary>
        public event CurrentSpeechPointChangedDelegate CurrentSpeechPointHasBeenReset;

        public event CurrentSpeechDataChangedDelegate CurrentSpeechDataChanged;

        public event FilterTypeChangedChannel1 FilterTypeChangedChannel1Event;

        public event FilterTypeChangedChannel2 FilterTypeChangedChannel2Event;

        public event SpeechStoreTypeChangedDelegate SpeechStoreTypeChanged;
        #endregion
    }
}
