/*
 * Drives a pure-tone audiometry test: it holds the current frequency, the intensities of two
 * channels, their outputs and inputs, and whether high-frequency and multi-frequency ranges are
 * open, and it posts stored threshold points and cursor positions to the message board. A protocol
 * change rebuilds the frequency list and a jump strategy in UpdateAvailebelFrequncies, then the
 * per-frequency maximum-level curves in UpdateMaxIntensities, then resets the frequency. The
 * Frequency setter uses interpolated limits from those curves to mute, clamp and lower both
 * intensities before the audiometer plays the new frequency. Output and input setters recompute
 * high-frequency availability, which can rebuild the frequency list again, so the jump strategy
 * and curves must exist before Frequency is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AudiometryToneMapping;
using ZALNERO.AUD.AUDCommon;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDData;
using ZALNERO.AUD.AUDData.DataSets;
using ZALNERO.AUD.AUDLogic.FeatureStrategies;
using ZALNERO.AUD.AUDLogic.JumpStrategyBase;
using ZALNERO.AUD.SettingsData;
using AuditBaseCommunication;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.GeneralHardware;
using ZenveNo.Logic.Tools;
using ExtendedRangeMode = ZenveNo.GeneralHardware.Audiometer.ExtendedRangeMode;
using FilterType = ZenveNo.GeneralHardware.Audiometer.FilterType;
using SignalType = ZenveNo.GeneralHardware.Audiometer.SignalType;
#pragma warning disable 1591

namespace ZALNERO.AUD.AUDLogic.TestLogic
{
    /// <summary>
    /// Most intensity and output fields used here (intensictyChannel1, intensityChannel2,
    /// maxIntensityChannel1/2, outputChannel1/2, extendedRange) belong to TestLogicBase; the
    /// setters below read and change them directly and then hand the final value to the base
    /// setter.
    /// </summary>
    public class ToneLogic : TestLogicBase
    {
        #region Eventhändler
        private ToneStoreType toneStoreType;
        /// <summary>
        /// The set of frequencies that an HF output must have all calibrated before
        /// DeterminAvailebelSignals offers the plain tone signal on it.
        /// </summary>
        private readonly List<int> multiFrequencies = new List<int>{8000, 9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000};
        private readonly ToneDataSet store;
        private bool playSignaleSecend;
        private bool binaural = true;
        private ToneData endData;
        private ToneData secendData;
        /// <summary>
        /// The current frequency; the setter keeps it on a value accepted by the jump strategy.
        /// </summary>
        protected double frequency;
        private bool first = true;
        private bool hFAvailebel;
        private HighFrequencyState highFrequencyState = HighFrequencyState.Normal;
        /// <summary>
        /// Lower and upper bounds for the frequency list, set together by updateHFstate and applied
        /// as the where filter in UpdateAvailebelFrequncies.
        /// </summary>
        private int highFrequencyStartFrequency;
        protected IJumpStrategy jumpStrategy;
        private int smallesKnowenHighFrequency = 8000;
        /// <summary>
        /// Amount in dB taken from the intensity on each frequency change; it comes from the
        /// protocol's IntensityDecreseFrequencySteps.
        /// </summary>
        private int soft6kHz;
        /// <summary>
        /// Hardware minimum level of Channel 1, returned by GetMinIntensity only above 8000.
        /// </summary>
        private int minLevelChannel1;
        /// <summary>
        /// Hardware minimum level of Channel 2, returned by GetMinIntensity for Channel 2 only
        /// above 8000.
        /// </summary>
        private int softHighFrequency;
        private bool sycronMode;
        private SubMeasurementTypes toneAudiometryType;
        /// <summary>
        /// Last sound-on state reported by Channel 2 events; it is passed into every stored tone
        /// point.
        /// </summary>
        private bool tt;
        private THCondidtion tymType = (THCondidtion) (-1);
        private OutputChannel devOutputChannel;
        /// <summary>
        /// Set when the high-frequency range is reached through the alternative headset instead of
        /// the current transducer; it keeps 12500 out of the HF frequency list and limits the
        /// multi-frequency check to 8000 and below.
        /// </summary>
        private bool zw;
        private bool multiFrequencyAvailebel;
        /// <summary>
        /// Ascending frequency tables; in a multi-frequency test the one chosen by
        /// MultiFrequencyResolution replaces the frequency list, clipped to the list's first and
        /// last values. The 40 table also stands in for calibrated frequencies when no audiometer
        /// exists, and the 20 table is the required set in the multi-frequency availability check.
        /// </summary>
        private readonly int[] _40HzResolution = { 125, 178, 250, 355, 500, 710, 750, 1000, 1410, 1500, 2000, 2820, 3000, 4000, 5600, 6000, 8000, 9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000 };
        private readonly int[] _10HzResolution = { 125, 141, 160, 178, 200, 224, 250, 282, 315, 355, 400, 447, 500, 560, 630, 710, 750, 800, 890, 1000, 1120, 1250, 1410, 1500, 1600, 1780, 2000, 2240, 2500, 2820, 3000, 3150, 3550, 4000, 4470, 5000, 5600, 6000, 6300, 7100, 8000, 9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000 };
        private readonly int[] _20HzResolution = { 125, 160, 200, 250, 315, 400, 500, 630, 750, 800, 1000, 1250, 1500, 1600, 2000, 2500, 3000, 3150, 4000, 5000, 6000, 6300, 8000, 9000, 10000, 11200, 12500, 14000, 16000, 18000, 20000 };
        private readonly int[] _4HzResolution = { 125, 133, 141, 150, 160, 168, 178, 188, 200, 211, 224, 237, 250, 266, 282, 299, 315, 335, 355, 376, 400, 422, 447, 473, 500, 530, 560, 600, 630, 670, 710, 750, 800, 840, 890, 940, 1000, 1060, 1120, 1190, 1250, 1330, 1410, 1500, 1600, 1680, 1780, 1880, 2000, 2110, 2240, 2370, 2500, 2660, 2820, 3000, 3150, 3350, 3550, 3760, 4000, 4220, 4470, 4730, 5000, 5300, 5600, 6000, 6300, 6700, 7100, 7500, 8000, 8400, 9000, 9400, 10000, 10600, 11200, 11900, 12500, 13300, 14000, 15000, 16000, 16800, 18000, 18800, 20000 };
        private readonly int[] _1HzResolution = { 125, 130, 133, 137, 141, 145, 150, 154, 160, 163, 168, 173, 178, 183, 188, 194, 200, 205, 211, 218, 224, 230, 237, 244, 250, 259, 266, 274, 282, 290, 299, 307, 315, 325, 335, 345, 355, 365, 376, 387, 400, 410, 422, 434, 447, 460, 473, 487, 500, 520, 530, 550, 560, 580, 600, 610, 630, 650, 670, 690, 710, 730, 750, 770, 800, 820, 840, 870, 890, 920, 940, 970, 1000, 1030, 1060, 1090, 1120, 1150, 1190, 1220, 1250, 1300, 1330, 1370, 1410, 1450, 1500, 1540, 1600, 1630, 1680, 1730, 1780, 1830, 1880, 1940, 2000, 2050, 2110, 2180, 2240, 2300, 2370, 2440, 2500, 2590, 2660, 2740, 2820, 2900, 3000, 3070, 3150, 3250, 3350, 3450, 3550, 3650, 3760, 3870, 4000, 4100, 4220, 4340, 4470, 4600, 4730, 4870, 5000, 5200, 5300, 5500, 5600, 5800, 6000, 6100, 6300, 6500, 6700, 6900, 7100, 7300, 7500, 7700, 8000, 8200, 8400, 8700, 9000, 9200, 9400, 9700, 10000, 10300, 10600, 10900, 11200, 11500, 11900, 12200, 12500, 13000, 13300, 13700, 14000, 14500, 15000, 15400, 16000, 16300, 16800, 17300, 18000, 18300, 18800, 19400, 20000 };
        public ToneStoreType ToneStoreType
        {
            get
            {
                return toneStoreType;
            }
            // Raises ToneStoreTypeChangedEvent on every assignment, even when the value does not
            // change.
            set
            {
                toneStoreType = value;
                if (ToneStoreTypeChangedEvent != null) ToneStoreTypeChangedEvent(value);
            }
        }
        #endregion

        #region Contructer
        /// <summary>
        /// Applies the current protocol at once, so the frequency list, jump strategy, outputs and
        /// intensities are ready before any caller uses the object.
        /// </summary>
        public ToneLogic(MainLogic mainLogic, IGeneralHardware hardware, IMessageBoard messageBoard)
            : base(mainLogic, hardware, messageBoard)
        {
            CurrentProtocolChanged += ProtocolManagerCurrentProtocolChanged;
            ProtocolManagerCurrentProtocolChanged(mainLogic.ProtocolManager.CurrentProtocol);
            UpdateMaxIntensities(Channel.Multi);

            // Prefers MX42 over MX41 as the alternative headset for high frequencies; with neither
            // supported the field keeps its base value.
            if (audiometer != null)
            {
                IEnumerable<OutputTransducer> tansdusers = audiometer.SupportedOutputs;
                if (tansdusers.Contains(OutputTransducer.MX42))
                    alternativHighFrequencyHeadset = OutputTransducer.MX42;
                else if (tansdusers.Contains(OutputTransducer.MX41))
                    alternativHighFrequencyHeadset = OutputTransducer.MX41;

                UpdateHighFrequencyAvailability(outputChannel1, outputChannel2);
                SoundChangedChannel2 += ToneLogicSoundChangedChannel2;
            }
            standard = Standard.Ice;
        }

        protected override void GeneralSettingsOnSettingsSaved(GeneralSettings generalSettings)
        {
        }

        /// <summary>
        /// Order matters: UpdateAvailebelFrequncies builds the jump strategy that the Frequency
        /// assignment below relies on, and outputs must be known before the inputs and intensities
        /// are set.
        /// </summary>
        protected virtual void ProtocolManagerCurrentProtocolChanged(Protocol protocol)
        {
            // Read before the frequency list is rebuilt, so the Frequency reset below already
            // lowers intensities by the new step.
            soft6kHz = (int)protocol.ToneSettings.IntensityDecreseFrequencySteps;

            UpdateAvailebelFrequncies();
            if (availebelOutputs.Count == 0)
                DeterminAvailebelOutputs();

            Frequency = jumpStrategy.Reset();

            // A stored output that the device cannot drive falls back to the first available one,
            // or to Undefined when the channel has none.
            if (AvailebelOutputs(Channel.Ch1).Contains(protocol.ToneSettings.OutputChannel1))
                OutputChannel1 = protocol.ToneSettings.OutputChannel1;
            else
                OutputChannel1 = AvailebelOutputs(Channel.Ch1).Any() ? AvailebelOutputs(Channel.Ch1).First() : OutputChannel.Undefined;
            if (AvailebelOutputs(Channel.Ch2).Contains(protocol.ToneSettings.OutputChannel2))
                OutputChannel2 = protocol.ToneSettings.OutputChannel2;
            else
                OutputChannel2 = AvailebelOutputs(Channel.Ch2).Any() ? AvailebelOutputs(Channel.Ch2).First() : OutputChannel.Undefined;

            InputChannel1 = protocol.ToneSettings.InputChannel1;
            InputChannel2 = protocol.ToneSettings.InputChannel2;

            // A setting of exactly -1000 keeps the present Channel 1 intensity; any other value
            // becomes the start intensity.
            if ((int)protocol.CommonSettings.DefaultIntensityWhenChangingOutput != -1000)
                IntensityChannel1 = protocol.CommonSettings.DefaultIntensityWhenChangingOutput.AsInt();
            IntensityChannel2 = protocol.CommonSettings.Ch2StartIntensity.AsInt();
            Binaural = protocol.ToneSettings.Binaural;
            SycronMode = protocol.ToneSettings.Synchrone;
            PresentationStateChannel1 = protocol.ToneSettings.PresentationStateChannel1;
            PulseType = protocol.ToneSettings.PulseTypeChannel1;
            // On and off time are set to the same length, taken from the multi-pulse or
            // single-pulse setting according to the Channel 1 pulse type.
            if (audiometer != null)
                audiometer.VirtualChannel1.Pulse.OffTime = audiometer.VirtualChannel1.Pulse.OnTime = protocol.ToneSettings.PulseTypeChannel1 == PulseType.MultiPulse ? protocol.CommonSettings.MultiPulseLength : protocol.CommonSettings.SinglePulseLength;
            PresentationStateChannel2 = protocol.ToneSettings.PresentationStateChannel2;

            // Without an audiometer the warble, monitor, sound-change and talk-back settings are
            // not applied.
            if (audiometer == null)
                return;
            audiometer.WarbleFrequency = protocol.ToneSettings.WarbleFrequency;

            if (MonitorLogic != null)
            {
                MonitorLogic.Channel1Enabled = protocol.ToneSettings.MonitorChannel1;
                MonitorLogic.Channel2Enabled = protocol.ToneSettings.MonitorChannel2;
            }

            // Feeds tt from the first hardware channel behind virtual Channel 2, the same flag the
            // SoundChangedChannel2 handler sets.
            audiometer.VirtualChannel2.HardwareChannel1.SoundChange += ToneHardwareChannel1SoundChange;
            if (TalkBackLogic != null)
                TalkBackLogic.Enabled = protocol.ToneSettings.TalkBack;
        }

        protected void ToneLogicSoundChangedChannel2(Boolean on)
        {
            tt = on;
        }

        protected void ToneHardwareChannel1SoundChange(bool soundOn)
        {
            tt = soundOn;
        }

        /// <summary>
        /// Last output that Channel 1 had before it switched from a non-insert to an insert output;
        /// OutputChannel1 fills it.
        /// </summary>
        public OutputChannel DevOutputChannel
        {
            get
            {
                return devOutputChannel;
            }
        }

        public double Frequency
        {
            get
            {
                return frequency;
            }
            // Any value is first snapped by the jump strategy; an unchanged result returns before
            // limits, events or messages.
            set
            {
                value = jumpStrategy.ValidateFrequncy(value);
                if (frequency == value)
                    return;

                // Limits are interpolated from the max-level curves for the new frequency, so they
                // can differ for each channel.
                int ch1Limit = MaxIntensityForFrequency(value, Channel.Ch1);
                int ch2Limit = MaxIntensityForFrequency(value, Channel.Ch2);

                // In synchronous mode a change is refused when a channel is over its new limit and
                // the overshoot test holds. Example: ch1Limit 100, Channel 1 at 110, so ch1Limit
                // minus intensity is -10; this exceeds intensityChannel2 - 10 only when Channel 2
                // is below 0, and then the frequency stays.
                if (intensictyChannel1 > ch1Limit && ch1Limit - intensictyChannel1 > intensityChannel2 - 10 && sycronMode)
                    return;
                if (intensityChannel2 > ch2Limit && ch2Limit - intensityChannel2 > intensictyChannel1 - 10 && sycronMode)
                    return;

                frequency = value;

                // Channels above their new limit are muted and lowered before the frequency switch
                // and unmuted after it, so the device never plays the new frequency at the old
                // level; Channel 2 is touched only when its output is not Off.
                if (audiometer != null)
                {
                    if (intensictyChannel1 > ch1Limit)
                    {
                        audiometer.VirtualChannel1.Mute = true;
                        audiometer.VirtualChannel1.Level = ch1Limit;
                    }
                    if (intensityChannel2 > ch2Limit && outputChannel2 != OutputChannel.Off)
                    {
                        audiometer.VirtualChannel2.Mute = true;
                        audiometer.VirtualChannel2.Level = ch2Limit;
                    }

                    audiometer.VirtualChannel1.Frequency = (int)value;
                    audiometer.VirtualChannel2.Frequency = (int)value;

                    if (intensictyChannel1 > ch1Limit)
                        audiometer.VirtualChannel1.Mute = false;
                    if (intensityChannel2 > ch2Limit && outputChannel2 != OutputChannel.Off)
                        audiometer.VirtualChannel2.Mute = false;
                }

                maxIntensityChannel1 = ch1Limit;
                maxIntensityChannel2 = ch2Limit;

                // Int32.MinValue in this setting means Channel 2 keeps its intensity across
                // frequency changes.
                if (protocol.CommonSettings.DefaultIntensityWhenChangingFrequencyCh2 != Int32.MinValue)
                    IntensityChannel2 = protocol.CommonSettings.DefaultIntensityWhenChangingFrequencyCh2;

                // Synchronous mode lowers Channel 1 by the larger of the two overshoots and
                // soft6kHz; the IntensityChannel1 setter then moves Channel 2 by the same delta.
                // Example: Channel 1 90 with limit 80, Channel 2 70 with limit 75, soft6kHz 5:
                // ch1DB is 10, so Channel 1 becomes 80 and Channel 2 becomes 60.
                if (sycronMode && outputChannel2 != OutputChannel.Off)
                {
                    var ch1DB = 0;
                    if (intensictyChannel1 > maxIntensityChannel1) ch1DB = intensictyChannel1 - maxIntensityChannel1;
                    if (ch1DB < Math.Max(0, (intensityChannel2 - maxIntensityChannel2))) ch1DB = intensityChannel2 - maxIntensityChannel2;
                    IntensityChannel1 = IntensityChannel1 - Math.Max(ch1DB, soft6kHz);
                }
                else
                {
                    // Channel 1 drops by soft6kHz or to its limit if it would still be above it.
                    // Example: soft6kHz 5, intensity 60, limit 100 gives 55; intensity 110, limit
                    // 100 gives 100.
                    if (intensictyChannel1 - soft6kHz > maxIntensityChannel1)
                        IntensityChannel1 = maxIntensityChannel1;
                    else
                        IntensityChannel1 = IntensityChannel1 - soft6kHz;

                    // Channel 2 is only clamped to its limit, never lowered by the step.
                    if (intensityChannel2 - soft6kHz > maxIntensityChannel2)
                        IntensityChannel2 = maxIntensityChannel2;
                }

                if (FrequencyChanged != null)
                    FrequencyChanged((int)frequency);
                CheckExtendedRangeAvailebilety(Channel.Multi);

                displayFrequencyAndIntensity();

                // Turns masking back to continuous presentation after each frequency change when
                // the protocol asks for it.
                if (protocol.ToneSettings.SwitchOffMaskingAtFrequencyChanged)
                    PresentationStateChannel2 = PresentationState.Continuous;
            }
        }

        /// <summary>
        /// Reports Channel 1's intensity with the current frequency; any ear side other than Left
        /// is sent as Right.
        /// </summary>
        private void displayFrequencyAndIntensity()
        {
            messageBoard.PostMessage(new CursorMovedMessage
            {
                Frequency = (int)Frequency,
                Intensity = IntensityChannel1,
                Side = GetEarsideOutputChannel1 == EarSide.Left ? CursorMovedMessage.EarSide.Left : CursorMovedMessage.EarSide.Right
            });
        }

        public int[] AvailebelFrequencies { get; set; }

        /// <summary>
        /// SyncronModeChanged fires only on a real change.
        /// </summary>
        public bool SycronMode
        {
            get
            {
                return sycronMode;
            }
            set
            {
                if (sycronMode == value) return;
                sycronMode = value;
                if (SyncronModeChanged != null) SyncronModeChanged(value);
            }
        }

        public IEnumerable<MaxLevelItem> MaxIntensitiesChannel1 { get; private set; }

        public IEnumerable<MaxLevelItem> MaxIntensitiesChannel2 { get; private set; }

        /// <summary>
        /// Turning binaural on first clears channel 2 masking, which the IsChannel2Masking override
        /// then blocks while binaural stays on; the free-field mode and max levels follow the new
        /// value.
        /// </summary>
        public bool Binaural
        {
            get
            {
                return binaural;
            }
            set
            {
                if (binaural == value) return;
                binaural = value;
                if (value)
                    IsChannel2Masking = false;
                if (audiometer != null)
                    audiometer.FreeFieldMode = value ? FreeFieldMode.FreeField : FreeFieldMode.NoFreeField;
                UpdateMaxIntensities(Channel.Multi);
            }
        }
        /// <summary>
        /// The jump strategy picks the next frequency and the Frequency setter still validates it
        /// and adjusts intensities.
        /// </summary>
        public void NextFrequency()
        {
            Frequency = jumpStrategy.GetNextFrequency(frequency);
        }

        public void PreviousFrequency()
        {
            Frequency = jumpStrategy.GetPreviousFrequency(frequency);
        }

        /// <summary>
        /// Stores a heard point for Channel 1, then optionally moves to the strategy's follow-up
        /// frequency.
        /// </summary>
        public void Store(bool jump)
        {
            StoreToneChannel1(ThresholdStatus.Heard);
            if (jump)
                Frequency = jumpStrategy.GetStoreFrequency(frequency);
            if (protocol.ToneSettings.SwitchOffMaskingAtStore && IsChannel2Masking
                && PresentationStateChannel2 == PresentationState.Alternate)
                PresentationStateChannel2 = PresentationState.Continuous;
        }

        /// <summary>
        /// Nothing is stored and no jump happens while Channel 2 is masking or switched off.
        /// </summary>
        public void StoreChannel2(bool jump)
        {
            if (IsChannel2Masking || outputChannel2 == OutputChannel.Off)
                return;
            storeQtoneChannel2(ThresholdStatus.Heard);
            if (jump)
                Frequency = jumpStrategy.GetStoreFrequency(frequency);
        }

        public virtual void StoreManualThreshold(ThresholdStatus status, bool maskedThreshold)
        {
        }
        public void NotHeard(bool jump)
        {
            StoreToneChannel1(ThresholdStatus.NotHeard);
            if (jump)
                Frequency = jumpStrategy.GetStoreFrequency(frequency);
        }
        public void NotHeardChannel2(bool jump)
        {
            if (IsChannel2Masking || outputChannel2 == OutputChannel.Off)
                return;
            storeQtoneChannel2(ThresholdStatus.NotHeard);
            if (jump)
                Frequency = jumpStrategy.GetStoreFrequency(frequency);
        }
        /// <summary>
        /// Only snaps the value through the jump strategy; the current frequency does not change.
        /// </summary>
        public int ValidateFrequency(double frequency)
        {
            return jumpStrategy.ValidateFrequncy(frequency);
        }

        /// <summary>
        /// Rounds to the nearest multiple of intensityStep with halves going away from zero, then
        /// clamps to Channel 1's range. C# % keeps the sign, so with step 5: -7 gives remainder -2
        /// and becomes -5, -8 gives -3 and becomes -10, 7 becomes 5, 8 becomes 10.
        /// </summary>
        public int ValidateIntensity(double intensity)
        {
            if (intensity < 0 && Math.Abs(intensity % intensityStep) < intensityStep / 2.0)
                intensity -= intensity % intensityStep;
            else if (intensity < 0)
                intensity = intensity - intensity % intensityStep - intensityStep;
            else if (intensity % intensityStep < intensityStep / 2.0)
                intensity -= intensity % intensityStep;
            else
                intensity = intensity - intensity % intensityStep + intensityStep;
            // Unlike the IntensityChannel1 setter this clamp never switches on extended range or
            // raises a warning.
            if (intensity < GetMinIntensity(Channel.Ch1))
                intensity = GetMinIntensity(Channel.Ch1);
            else if (intensity > maxIntensityChannel1)
                intensity = maxIntensityChannel1;
            return (int)intensity;
        }

        public event FrequencyChangedDelegate FrequencyChanged;

        public event SyncronModeChangedDelegate SyncronModeChanged;

        public event SubMeasuermentTypeChangedDelegate SubMeasuermentTypeChanged;

        public event ToneStoreTypeChangedDelegate ToneStoreTypeChangedEvent;
        #endregion
        #region properties
        /// <summary>
        /// While binaural is on, requests to turn masking on are ignored; turning it off always
        /// passes.
        /// </summary>
        public override bool IsChannel2Masking
        {
            set
            {
                if (binaural & value)
                    return;
                base.IsChannel2Masking = value;
            }
        }

        public override TestType TestType
        {
            get
            {
                return TestType.Tone;
            }
        }

        public EarSide GetEarsideOutputChannel1
        {
            get
            {
                return outputChannel1.GetEarSide();
            }
        }

        public ConductionTypes GetConductionTypesOutputChannel1
        {
            get
            {
                return outputChannel1.GetConductionType();
            }
        }
        public EarSide GetEarsideOutputChannel2
        {
            get
            {
                return outputChannel2.GetEarSide();
            }
        }
        public ConductionTypes GetConductionTypesOutputChannel2
        {
            get
            {
                return outputChannel2.GetConductionType();
            }
        }

        /// <summary>
        /// Rounds to the step, clamps to the minimum, may switch on extended range above the
        /// maximum, and in synchronous mode moves Channel 2 by the same amount.
        /// </summary>
        public override int IntensityChannel1
        {
            set
            {
                // % keeps the sign, so negative values always round up toward zero: with step 5,
                // -7 and -8 both become -5, while 7 becomes 5 and 8 becomes 10.
                if (value % intensityStep < intensityStep / 2.0)
                    value -= value % intensityStep;
                else
                    value = value - value % intensityStep + intensityStep;

                if (value < GetMinIntensity(Channel.Ch1))
                    value = GetMinIntensity(Channel.Ch1);
                else if (value > maxIntensityChannel1)
                {
                    // When extended range can start automatically it is switched on and the setter
                    // returns without applying the requested value.
                    if (!extendedRange &&
                        activateExtendedRangeAutomatically &&
                        extendedRangeAvailebel &&
                        !restrictAutomaticallyExtendedRange)
                    {
                        ExtendedRange = true;
                        if (value > maxIntensityChannel1) // if after activating extendes range the intesty was still too hight, then print an message
                            FireIntensityTriesToExcisedMax(Channel.Ch1);
                        return;
                    }
                    value = maxIntensityChannel1;
                    FireIntensityTriesToExcisedMax(Channel.Ch1);
                }

                // The delta is cut so Channel 2 stays inside its own range. Example: Channel 1
                // from 50 to 60 (delta 10), Channel 2 at 95 with maximum 100: value becomes 60 -
                // (10 - 5) = 55, delta 5, and Channel 2 ends at 100.
                if (sycronMode && outputChannel2 != OutputChannel.Off)
                {
                    int delta = value - intensictyChannel1;
                    if (intensityChannel2 + delta < GetMinIntensity(Channel.Ch2))
                        value = value - (delta - (GetMinIntensity(Channel.Ch2) - intensityChannel2));
                    else if (intensityChannel2 + delta > maxIntensityChannel2)
                        value = value - (delta - (maxIntensityChannel2 - intensityChannel2));
                    delta = value - intensictyChannel1;

                    base.IntensityChannel1 = value;
                    IntensityChannel2 = IntensityChannel2 + delta;
                }
                else
                    base.IntensityChannel1 = value;
                displayFrequencyAndIntensity();
            }
        }

        /// <summary>
        /// Same rounding and clamping as Channel 1, but automatic extended range ignores
        /// restrictAutomaticallyExtendedRange and gives no warning when it is switched on.
        /// </summary>
        public override int IntensityChannel2
        {
            set
            {
                if (value % intensityStep < intensityStep / 2.0)
                    value -= value % intensityStep;
                else
                    value = value - value % intensityStep + intensityStep;

                if (value < GetMinIntensity(Channel.Ch2))
                    value = GetMinIntensity(Channel.Ch2);
                else if (value > maxIntensityChannel2)
                {
                    // Enabling extended range here returns without storing the requested value.
                    if (!extendedRange &&
                        activateExtendedRangeAutomatically &&
                        extendedRangeAvailebel)
                    {
                        ExtendedRange = true;
                        return;
                    }
                    value = maxIntensityChannel2;
                    FireIntensityTriesToExcisedMax(Channel.Ch2);
                }

                base.IntensityChannel2 = value;
            }
        }

        /// <summary>
        /// Channel 1 output change; depending on the protocol Channel 2 then follows with a
        /// matching masking or opposite output.
        /// </summary>
        public override OutputChannel OutputChannel1
        {
            set
            {
                if (outputChannel1 == value) return;

                // Only a switch from a non-insert output to an insert output records
                // devOutputChannel; switches between insert outputs keep the earlier value.
                if (value == OutputChannel.Insert_Mask || value == OutputChannel.InsertLeft || value == OutputChannel.InsertRight)
                    if (outputChannel1 != OutputChannel.Insert_Mask && outputChannel1 != OutputChannel.InsertLeft && outputChannel1 != OutputChannel.InsertRight)
                        devOutputChannel = outputChannel1;

                // Go to 1kHz if needed.
                if (protocol.ToneSettings.JumpToOneKHzByOutputChange)
                    Frequency = jumpStrategy.Reset();

                // With Channel 2 off or the opposite-output option off, only Channel 1 changes.
                if (outputChannel2 == OutputChannel.Off || !protocol.CommonSettings.Ch2OppositeCh1Output)
                {
                    base.OutputChannel1 = value;
                    UpdateHighFrequencyAvailability(outputChannel1, outputChannel2);
                    return;
                }
                
                base.OutputChannel1 = value;
                UpdateHighFrequencyAvailability(outputChannel1, outputChannel2);

                // A bone output picks Channel 2 by the bone masking setting; a choice that Channel
                // 2 cannot drive becomes Off. Example: left bone with Contralateral gives Right,
                // with Both gives HfRight.
                if (outputChannel1.IsBone())
                {
                    OutputChannel boneMasking;
                    switch (protocol.CommonSettings.BoneMaskingOutput)
                    {
                        case BoneMasking.Ipsilateral:
                            boneMasking = outputChannel1.GetEarSide() == EarSide.Left ? OutputChannel.Left : OutputChannel.Right;
                            break;
                        case BoneMasking.Both:
                            boneMasking = outputChannel1.GetEarSide() == EarSide.Left ? OutputChannel.HfRight : OutputChannel.HfLeft;
                            break;
                        case BoneMasking.Contralateral:
                            boneMasking = outputChannel1.GetEarSide() == EarSide.Left ? OutputChannel.Right : OutputChannel.Left;
                            break;
                        case BoneMasking.NoMasking:
                            boneMasking = OutputChannel.Off;
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    OutputChannel2 = availebelOutputs[Channel.Ch2].Contains(boneMasking) ? boneMasking : OutputChannel.Off;
                }
                else
                    OutputChannel2 = value.GetOppesiteOutputChannel();                
            }
        }

        /// <summary>
        /// An unavailable output is replaced by NextValidOutput; high-frequency availability is
        /// recomputed with the result either way.
        /// </summary>
        public override OutputChannel OutputChannel2
        {
            set
            {
                if (outputChannel2 == value) return;

                if (availebelOutputs[Channel.Ch2].Contains(value))
                {
                    UpdateHighFrequencyAvailability(outputChannel1, value);
                    base.OutputChannel2 = value;
                }
                else
                    base.OutputChannel2 = NextValidOutput(value, Channel.Ch2);

                UpdateHighFrequencyAvailability(outputChannel1, outputChannel2);
            }
        }

        /// <summary>
        /// While the audiometer runs, Channel 1 is muted during the change so no tone plays before
        /// the limits for the new signal are rebuilt and the current intensity is passed to
        /// UpdateIntensictyChannel1.
        /// </summary>
        public override InputChannel InputChannel1
        {
            set
            {
                if (audiometer != null && audiometer.Running)
                    audiometer.VirtualChannel1.Mute = true;
                base.InputChannel1 = value;
                UpdateHighFrequencyAvailability(outputChannel1, outputChannel2);

                UpdateMaxIntensities(Channel.Ch1);
                UpdateIntensictyChannel1(intensictyChannel1);
                if (audiometer != null && audiometer.Running)
                    audiometer.VirtualChannel1.Mute = false;
            }
        }

        /// <summary>
        /// An input not offered for the current Channel 2 output is ignored, except Undefined,
        /// which means take the first offered input; if that is still Undefined nothing changes.
        /// </summary>
        public override InputChannel InputChannel2
        {
            set
            {
                if (!availebelSignals[Channel.Ch2][outputChannel2].Contains(value))
                {
                    if (value == InputChannel.Undefined)
                        value = availebelSignals[Channel.Ch2][outputChannel2].FirstOrDefault();
                    else
                        return;
                    if (value == InputChannel.Undefined)
                        return;
                }

                if (audiometer != null && audiometer.Running)
                    audiometer.VirtualChannel2.Mute = true;
                base.InputChannel2 = value;
                UpdateMaxIntensities(Channel.Ch2);
                UpdateIntensictyChannel2(intensityChannel2);

                // Channel 2 counts as masking whenever its input is a noise; in binaural mode the
                // override refuses to set it true.
                IsChannel2Masking = value.IsNoise();
                if (audiometer != null && audiometer.Running)
                    audiometer.VirtualChannel2.Mute = false;
            }
        }

        public override bool Channel2NonMaskingCapebility
        {
            get
            {
                return true;
            }
        }

        #region Properties Created By Settings
        public bool HighFrequencyAvailebel
        {
            get
            {
                return hFAvailebel;
            }
        }

        public bool MultiFrequencyAvailebel
        {
            get
            {
                return multiFrequencyAvailebel;
            }
        }
        #endregion
        #endregion
        /// <summary>
        /// At or below 8000 the floor is -10 for both channels; above it the hardware minimum of
        /// the given channel applies.
        /// </summary>
        public override int GetMinIntensity(Channel channel)
        {
            return frequency <= 8000 ? -10 : (channel == Channel.Ch1 ? minLevelChannel1 : softHighFrequency);
        }

        /// <summary>
        /// Only the first activation loads the Channel 2 start intensity, and it writes the field
        /// directly, skipping the setter's rounding, clamping and hardware update.
        /// </summary>
        public override void Activate()
        {
            if (first)
            {
                intensityChannel2 = protocol.CommonSettings.Ch2StartIntensity.AsInt();
                first = false;
            }

            displayFrequencyAndIntensity();
            
            base.Activate();
        }

        /// <summary>
        /// Builds the input list for one output: each signal the audiometer supports is offered
        /// only if the feature set allows its input for this test and channel and calibration data
        /// exist for it. An empty list returns when there is no audiometer.
        /// </summary>
        protected override List<InputChannel> DeterminAvailebelSignals(OutputChannel outputChannel, Channel channel)
        {
            var reult = new List<InputChannel>();

            if (audiometer == null)
                return reult;

            // An Off output gets the feature's Channel 2 base inputs whatever channel is asked
            // for.
            if (outputChannel == OutputChannel.Off)
                return mainLogic.FeatureAvailability.BaseInputs(TestType.Tone, Channel.Ch2).ToList();

            foreach (var audiomterSignal in audiometer.SupportedSignals)
            {
                IEnumerable<int> frequcies;
                switch (audiomterSignal)
                {
                    case SignalType.Tone:
                        if (!mainLogic.FeatureAvailability.BaseInputs(TestType.Tone, channel).Contains(InputChannel.Tone))
                            break;
                        frequcies = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.Tone, audiometer.VirtualChannel1.FilterType);
                        // HF outputs need every frequency of multiFrequencies calibrated; other
                        // outputs need all available frequencies calibrated, and bone outputs may
                        // miss one. Calibration is always queried with Channel 1's filter type.
                        if (outputChannel == OutputChannel.HfLeft || outputChannel == OutputChannel.HfRight)
                        {
                            if (!multiFrequencies.Except(frequcies).Any())
                                reult.Add(InputChannel.Tone);
                        }
                        else if (AvailebelFrequencies.Except(frequcies).Count() <= ((outputChannel.IsBone() ? 1 : 0)))
                            reult.Add(InputChannel.Tone);
                        break;
                    case SignalType.WarbleTone:
                        if (!mainLogic.FeatureAvailability.BaseInputs(TestType.Tone, channel).Contains(InputChannel.Wable_tone))
                            break;
                        frequcies = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.WarbleTone, audiometer.VirtualChannel1.FilterType);
                        if (frequcies.Count() != 0)
                            reult.Add(InputChannel.Wable_tone);
                        break;
                    case SignalType.FrequencyModulatedTone:
                        // Frequency-modulated, external and sweep signals all map to
                        // InputChannel.Undefined when calibrated.
                        if (!mainLogic.FeatureAvailability.BaseInputs(TestType.Tone, channel).Contains(InputChannel.Undefined))
                            break;
                        frequcies = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.FrequencyModulatedTone, audiometer.VirtualChannel1.FilterType);
                        if (frequcies.Count() != 0)
                            reult.Add(InputChannel.Undefined);
                        break;
                    case SignalType.NarrowBandNoise:
                        if (!mainLogic.FeatureAvailability.BaseInputs(TestType.Tone, channel).Contains(InputChannel.NB))
                            break;
                        frequcies = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.NarrowBandNoise, audiometer.VirtualChannel1.FilterType);
                        if (frequcies.Count() != 0)
                            reult.Add(InputChannel.NB);
                        break;
                    case SignalType.ExternalInput:
                        if (!mainLogic.FeatureAvailability.FeatureSupported(FeatureType.ExternalInput))
                            break;
                        if (!mainLogic.FeatureAvailability.BaseInputs(TestType.Tone, channel).Contains(InputChannel.Undefined))
                            break;
                        // External input is only offered on Channel 2.
                        if (channel == Channel.Ch1)
                            break;
                        frequcies = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.ExternalInput, audiometer.VirtualChannel1.FilterType);
                        if (frequcies.Count() != 0)
                            reult.Add(InputChannel.Undefined);
                        break;
                    case SignalType.CalibrationSweepSignal:
                        if (!mainLogic.FeatureAvailability.BaseInputs(TestType.Tone, channel).Contains(InputChannel.Undefined))
                            break;
                        frequcies = audiometer.GetCalibratedFrequencies(outputChannel.GetAsOutputTransducer(), SignalType.CalibrationSweepSignal, audiometer.VirtualChannel1.FilterType);
                        if (frequcies.Count() != 0)
                            reult.Add(InputChannel.Undefined);
                        break;
                    default:
                        // Signal values outside the enum throw; defined signals without a case are
                        // skipped.
                        if (!Enum.IsDefined(typeof(SignalType), audiomterSignal))
                            throw new ArgumentOutOfRangeException();
                        break;
                }
            }
            return reult;
        }

        /// <summary>
        /// The output table is filled lazily on first use.
        /// </summary>
        public override IEnumerable<OutputChannel> AvailebelOutputs(Channel channel)
        {
            if (availebelOutputs.Count == 0)
                DeterminAvailebelOutputs();
            return availebelOutputs[channel];
        }

        /// <summary>
        /// Builds the max-level curves for the chosen channel or both, stores the limit at the
        /// current frequency and, for Channel 1, narrows the jump strategy to the curve's range.
        /// AvailebelFrequencies must hold at least one value, since First and Last throw on an
        /// empty sequence.
        /// </summary>
        protected override void UpdateMaxIntensities(Channel channel)
        {
            if (channel.IsOneOf(Channel.Ch1, Channel.Multi))
            {
                if (audiometer != null)
                    minLevelChannel1 = (int)audiometer.VirtualChannel1.HardwareChannel1.MinLevel;
                // Without an audiometer the curve is flat at 120 between the first and last
                // available frequency.
                if (audiometer == null)
                    MaxIntensitiesChannel1 = new List<int> { AvailebelFrequencies.First(), AvailebelFrequencies.Last() }.Select(freq => new MaxLevelItem(120, freq));
                else
                {
                    // Hardware limits inside the frequency list's range are lowered by 20 unless
                    // extended range is on or the channel's extended range mode is not
                    // NoExtendedRange. Example: a hardware level of 120 at 1000 gives 100 in
                    // normal range.
                    MaxIntensitiesChannel1 = audiometer.VirtualChannel1.HardwareChannel1.MaxLevels
                        .Where(a => a.Frequency >= AvailebelFrequencies.First() && a.Frequency <= AvailebelFrequencies.Last())
                        .Select(a => new MaxLevelItem(a.Level - (extendedRange || GetExtendedRangeModeChannel1() != ExtendedRangeMode.NoExtendedRange ? 0 : 20), a.Frequency));
                    // If the hardware has no points in that range, its single MaxLevel is used at
                    // the first and last available frequency.
                    if (!MaxIntensitiesChannel1.Any())
                        MaxIntensitiesChannel1 = new List<int> { AvailebelFrequencies.First(), AvailebelFrequencies.Last() }.Select(freq => new MaxLevelItem(audiometer.VirtualChannel1.HardwareChannel1.MaxLevel - (extendedRange || GetExtendedRangeModeChannel1() != ExtendedRangeMode.NoExtendedRange ? 0 : 20), freq));
                }

                maxIntensityChannel1 = MaxIntensityForFrequency(frequency, Channel.Ch1);
                if (jumpStrategy != null)
                {
                    jumpStrategy.SetMinMaxFrequency((int)MaxIntensitiesChannel1.First().Frequency, (int)MaxIntensitiesChannel1.Last().Frequency);
                    Frequency = Frequency; // update the frequency to make sure it's not out of bounds.
                }
            }
            // Channel 2 follows the same rules, but its fallback curve uses the points 125, 8000
            // and 16000.
            if (channel.IsOneOf(Channel.Ch2, Channel.Multi))
            {
                if (audiometer != null)
                    softHighFrequency = (int)audiometer.VirtualChannel2.HardwareChannel1.MinLevel;
                if (audiometer == null)
                    MaxIntensitiesChannel2 = new List<int> { AvailebelFrequencies.First(), AvailebelFrequencies.Last() }.Select(freq => new MaxLevelItem(120, freq));
                else
                {
                    MaxIntensitiesChannel2 = audiometer.VirtualChannel2.HardwareChannel1.MaxLevels
                        .Where(a => a.Frequency >= AvailebelFrequencies.First() && a.Frequency <= AvailebelFrequencies.Last())
                        .Select(a => new MaxLevelItem(a.Level - (extendedRange || GetExtendedRangeModeChannel2() != ExtendedRangeMode.NoExtendedRange ? 0 : 20), a.Frequency));
                    if (!MaxIntensitiesChannel2.Any())
                    {
                        var level = audiometer.VirtualChannel2.HardwareChannel1.MaxLevel - (extendedRange || GetExtendedRangeModeChannel2() != ExtendedRangeMode.NoExtendedRange ? 0 : 20);
                        MaxIntensitiesChannel2 = new List<int> { 125, 8000, 16000 }.Select(freq => new MaxLevelItem(level, freq));
                    }
                }
                maxIntensityChannel2 = MaxIntensityForFrequency(frequency, Channel.Ch2);
            }
        }

        /// <summary>
        /// Sets the frequency bounds: 0 to 8000 without HF or in Normal, 8000 to 20000 in HFZoom, 0
        /// to 20000 in HF; Unknown leaves the previous bounds.
        /// </summary>
        private void updateHFstate()
        {
            if (hFAvailebel)
                switch (highFrequencyState)
                {
                    case HighFrequencyState.Unknown:
                        break;
                    case HighFrequencyState.Normal:
                        highFrequencyStartFrequency = 0;
                        smallesKnowenHighFrequency = 8000;
                        break;
                    case HighFrequencyState.HFZoom:
                        highFrequencyStartFrequency = 8000;
                        smallesKnowenHighFrequency = 20000;
                        break;
                    case HighFrequencyState.HF:
                        highFrequencyStartFrequency = 0;
                        smallesKnowenHighFrequency = hFAvailebel ? 20000 : 8000;
                        break;
                    default:
                        break;
                }
            else
            {
                highFrequencyStartFrequency = 0;
                smallesKnowenHighFrequency = 8000;
            }
        }

        /// <summary>
        /// Rebuilds the frequency list from the protocol, then the max-level curves and a new jump
        /// strategy over that list; any method that depends on the jump strategy sees the new one
        /// only after this returns.
        /// </summary>
        protected void UpdateAvailebelFrequncies()
        {
            updateHFstate();

            var hfFrequencies = new List<int>();
            // 1000 is added in every case except HFZoom, which adds 12500 instead; HF adds 12500
            // as well unless zw is set.
            if (hFAvailebel)
            {
                switch (highFrequencyState)
                {
                    case HighFrequencyState.Unknown:
                    case HighFrequencyState.Normal:
                        hfFrequencies.Add(1000);
                        break;
                    case HighFrequencyState.HFZoom:
                        hfFrequencies.Add(12500);
                        break;
                    case HighFrequencyState.HF:
                        hfFrequencies.Add(1000);
                        if (!zw)
                            hfFrequencies.Add(12500);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            else
                hfFrequencies.Add(1000);

            // The union removes duplicates, and the bounds then drop values outside the HF state.
            // Example: protocol list 250, 500, 1000, 4000, 8000, 12500 in Normal keeps 250 through
            // 8000; in HFZoom only 8000 and 12500 remain.
            if (toneAudiometryType == SubMeasurementTypes.HLM ||
                toneAudiometryType == SubMeasurementTypes.HLMShort ||
                toneAudiometryType == SubMeasurementTypes.BekketYlllekviss)
                AvailebelFrequencies =
                    (from a in mainLogic.ProtocolManager.CurrentProtocol.ToneSettings.ToneAudiometriHLMCL.Union(hfFrequencies)
                     where a >= highFrequencyStartFrequency && a <= smallesKnowenHighFrequency
                     orderby a
                     select a).ToArray();
            else
                AvailebelFrequencies =
                    (from a in mainLogic.ProtocolManager.CurrentProtocol.ToneSettings.ToneAudiometriUCL.Union(hfFrequencies)
                     where a >= highFrequencyStartFrequency && a <= smallesKnowenHighFrequency
                     orderby a
                     select a).ToArray();

            // In a multi-frequency test the list is replaced by the chosen resolution table, kept
            // between the old list's first and last values.
            if (isMultiFreuencyTest)
                switch (mainLogic.ProtocolManager.CurrentProtocol.MultifrequencySettings.MultiFrequencyResolution)
                {
                    case MultiFrequencyResolution._1Hz:
                        AvailebelFrequencies =
                            (from a in _1HzResolution
                             where a >= AvailebelFrequencies.First() && a <= AvailebelFrequencies.Last()
                             orderby a
                             select a).ToArray();
                        break;
                    case MultiFrequencyResolution._4Hz:
                        AvailebelFrequencies =
                            (from a in _4HzResolution
                             where a >= AvailebelFrequencies.First() && a <= AvailebelFrequencies.Last()
                             orderby a
                             select a).ToArray();
                        break;
                    case MultiFrequencyResolution._10Hz:
                        AvailebelFrequencies =
                            (from a in _10HzResolution
                             where a >= AvailebelFrequencies.First() && a <= AvailebelFrequencies.Last()
                             orderby a
                             select a).ToArray();
                        break;
                    case MultiFrequencyResolution._20Hz:
                        AvailebelFrequencies =
                            (from a in _20HzResolution
                             where a >= AvailebelFrequencies.First() && a <= AvailebelFrequencies.Last()
                             orderby a
                             select a).ToArray();
                        break;
                    case MultiFrequencyResolution._40Hz:
                        AvailebelFrequencies =
                            (from a in _40HzResolution
                             where a >= AvailebelFrequencies.First() && a <= AvailebelFrequencies.Last()
                             orderby a
                             select a).ToArray();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            // Curves are rebuilt before the new strategy exists, so the jump strategy inside
            // UpdateMaxIntensities is still the previous one, or null on the first call.
            UpdateMaxIntensities(Channel.Multi);
            jumpStrategy = JumpStrategyFactory.CreateJumpStrategy(protocol.ToneSettings.JumpStrategy, AvailebelFrequencies);
            // Without HF the strategy always sees the Normal state.
            jumpStrategy.HighFrequencyState = hFAvailebel ? highFrequencyState : HighFrequencyState.Normal;
            jumpStrategy.SetMinMaxFrequency((int)MaxIntensitiesChannel1.First().Frequency, (int)MaxIntensitiesChannel1.Last().Frequency);
        }

        /// <summary>
        /// Linearly interpolates the channel's limit at a frequency from curve points expected in
        /// ascending order. Example: points 4000/110 and 8000/100 at 6000 give 110 + (2000/4000) *
        /// (-10) = 105. The cast truncates toward zero.
        /// </summary>
        public int MaxIntensityForFrequency(double frequency, Channel channel)
        {
            MaxLevelItem item = null, lastItem = null;

            // The loop stops at the first point at or above the frequency, keeping the previous
            // point in lastItem.
            foreach (MaxLevelItem lvlItem in channel == Channel.Ch1 ? MaxIntensitiesChannel1 : MaxIntensitiesChannel2)
            {
                lastItem = item;
                item = lvlItem;

                if (lvlItem.Frequency >= frequency)
                    break;
            }
            // An empty curve returns the minimum intensity.
            if (item == null)
            {
                return GetMinIntensity(channel);
            }

            if (item.Frequency == frequency)
                return (int)item.Intensity;
            // A frequency below the first point has no lower neighbour and gets the minimum
            // intensity.
            if (lastItem == null)
                return GetMinIntensity(channel);
            // Past the last point the last two points are extended linearly; with a single point
            // the minimum is returned instead.
            return (int)(lastItem.Intensity +
                        ((frequency - lastItem.Frequency) / (item.Frequency - lastItem.Frequency)) *
                        (item.Intensity - lastItem.Intensity));
        }

        #region Store
        /// <summary>
        /// Posts one threshold point with Channel 1's ear, frequency and intensity, tt, Channel 2's
        /// intensity, the status, store type and conduction type, then optionally returns masking
        /// to continuous presentation.
        /// </summary>
        private void StoreToneChannel1(ThresholdStatus status)
        {
            messageBoard.PostMessage(ToneMessageFactory.CreateTonePointMessage(
                GetEarsideOutputChannel1,
                Frequency,
                IntensityChannel1,
                tt,
                IntensityChannel2,
                status,
                ToneStoreType,
                GetConductionTypesOutputChannel1));
            if (protocol.ToneSettings.SwitchOffMaskingAtStore && IsChannel2Masking
                && PresentationStateChannel2 == PresentationState.Alternate)
                PresentationStateChannel2 = PresentationState.Continuous;
        }


        private void storeQtoneChannel2(ThresholdStatus status)
        {
        }
        #endregion

        /// <summary>
        /// Decides from the calibration of Channel 1's output and signal whether frequencies above
        /// 8000 can be offered, rebuilds the frequency list when that changes, and recomputes
        /// multi-frequency availability.
        /// </summary>
        private void UpdateHighFrequencyAvailability(OutputChannel leftOutput, OutputChannel rightOutput)
        {
            IEnumerable<int> candFrequecies;
            // Without an audiometer the 40 table serves as calibrated frequencies, and it contains
            // values above 8000.
            if (audiometer != null)
                candFrequecies = audiometer.GetCalibratedFrequencies(
                    leftOutput.GetAsOutputTransducer(),
                    inputChannel1.GetAsSignalType(leftOutput.GetEarSide()),
                    FilterType.Undefined);
            else
                candFrequecies = _40HzResolution;

            var highFrequencyAvailebel = false;
            // Without the HFToneOutputMatrix feature HF is never available.
            if (mainLogic.FeatureAvailability.FeatureSupported(FeatureType.HFToneOutputMatrix))
            {
                highFrequencyAvailebel = candFrequecies.Any(a => a > 8000);
                // For TDH39 or DD45 without own high-frequency calibration, the alternative
                // headset's calibration decides, and zw marks that case; any other result with
                // native calibration or other transducers clears zw.
                if (!highFrequencyAvailebel &&
                    (leftOutput.GetAsOutputTransducer() == OutputTransducer.TDH39 || leftOutput.GetAsOutputTransducer() == OutputTransducer.DD45))
                {
                    highFrequencyAvailebel = GetAlternativeHighFrequencyHeadset() != OutputTransducer.Unknown &&
                                 audiometer.GetCalibratedFrequencies(GetAlternativeHighFrequencyHeadset(),
                                                                     inputChannel1.GetAsSignalType(leftOutput.GetEarSide()),
                                                                     FilterType.Undefined).Any(a => a > 8000);
                    if (highFrequencyAvailebel)
                        zw = true;
                }
                else
                    zw = false;

                // HF also requires Channel 2 to be an air output or Off.
                highFrequencyAvailebel = highFrequencyAvailebel && (rightOutput.GetConductionType() == ConductionTypes.Air || rightOutput == OutputChannel.Off);
            }

            // Only a change of availability rebuilds the list; on losing HF a frequency above 8000
            // is first set back to 8000.
            if (HighFrequencyAvailebel != highFrequencyAvailebel)
            {
                hFAvailebel = highFrequencyAvailebel;
                if (!hFAvailebel && frequency > 8000)
                    Frequency = 8000;
                UpdateAvailebelFrequncies();
            }

            IEnumerable<int> multiFreq;
            // The required multi-frequency set follows the HF state: values up to 8000 in Normal
            // or HF with zw, the whole 20 table in HF, values from 8000 up in HFZoom.
            switch (highFrequencyState)
            {
                case HighFrequencyState.Normal:
                    multiFreq = _20HzResolution.Where(a => a <= 8000);
                    break;
                case HighFrequencyState.HF:
                    multiFreq = zw
                                    ? _20HzResolution.Where(a => a <= 8000)
                                    : _20HzResolution;
                    break;
                case HighFrequencyState.HFZoom:
                    multiFreq = _20HzResolution.Where(a => a >= 8000);
                    break;
                default:
                    multiFreq = _20HzResolution;
                    break;
            }

            // Available only with the MultifrequencyTest feature and every required frequency
            // calibrated; Intersect returns distinct values, so the counts match exactly when none
            // is missing.
            var multifrequencyAvailbel = mainLogic.FeatureAvailability.FeatureSupported(FeatureType.MultifrequencyTest) && candFrequecies.Intersect(multiFreq).Count() == multiFreq.Count();

            if (multifrequencyAvailbel == MultiFrequencyAvailebel)
                return;
            multiFrequencyAvailebel = multifrequencyAvailbel;
        }

        #region Other
        private bool isMultiFreuencyTest;
        #endregion
    }
}
