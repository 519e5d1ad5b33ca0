/*
 * Keeps the state of a two-channel audiometer test (outputs, inputs, intensities, presentation,
 * pulse type and extended range) and mirrors every change to the hardware audiometer and to
 * subscribers through events. The constructor gets the audiometer and its optional interfaces when
 * the hardware is connected or simulated, subscribes to settings and protocol changes, and runs
 * both handlers once so the protocol and intensity step exist before the channel defaults are
 * written. Activate builds the output and signal tables, applies the stored state to the muted
 * hardware and starts it; RequestDeactivate and Dispose undo this. Setters cascade: an output
 * change re-picks the input, asks the subclass for new maximum intensities and re-applies the
 * intensity, which rounds to the step, clamps, and moves the channel into or out of extended
 * range.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using AuditBaseCommunication;
using ZALNERO.AUD.AUDCommon;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic.CommonLogic;
using ZALNERO.AUD.AUDLogic.FeatureStrategies;
using ZALNERO.AUD.SettingsData;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.GeneralSuiteAndModuleInterface;
using OutputChannel = ZALNERO.AUD.AUDCommon.Enums.OutputChannel;
using Channel = ZALNERO.AUD.AUDCommon.Enums.Channel;
using HardwarePatientResponse = ZenveNo.GeneralHardware.Audiometer.PatientResponse;

namespace ZALNERO.AUD.AUDLogic.TestLogic
{
    /// <summary>
    /// Shared base for the concrete test types; subclasses supply the signal table per output, the
    /// maximum intensities and the settings reaction, and the public properties here do the
    /// validation and hardware writes on their behalf.
    /// </summary>
    public abstract class TestLogicBase : IDisposable
    {
        #region abstract methodes

        /// <summary>
        /// Runs once from the constructor before the protocol is loaded, so on that first call the
        /// protocol field is still null and the audiometer may be null too; it runs again on every
        /// SettingsSaved of the general settings until Dispose unsubscribes it.
        /// </summary>
        protected abstract void GeneralSettingsOnSettingsSaved(GeneralSettings generalSettings);
        public abstract TestType TestType { get; }
        /// <summary>
        /// Implementations are expected to refresh maxIntensityChannel1/2 for Ch1, Ch2 or Multi;
        /// the clamping and extended-range thresholds in the intensity update methods read those
        /// fields, so callers run this before re-applying an intensity.
        /// </summary>
        protected abstract void UpdateMaxIntensities(Channel channel);

        #endregion



        #region constructor
        /// <summary>
        /// mainLogic is dereferenced without a check and must be non-null; hardware may be null, in
        /// which case audiometer and both interfaces stay null and every hardware write in this
        /// class is skipped.
        /// </summary>
        protected TestLogicBase(MainLogic mainLogic, IGeneralHardware hardware, IMessageBoard messageBoard)
        {
            this.mainLogic = mainLogic;
            this.hardware = hardware;
            this.messageBoard = messageBoard;

            // When the hardware is absent, or disconnected and not simulated, audiometer,
            // powerInterface and switchControlInterface keep their null defaults; the last two are
            // readonly, so this is the only place they can be set.
            if (hardware != null)
            #region Hardware connected, create objects for mesurment and attach events
                if (hardware.Connected || hardware.ConnectionType == ConnectionType.Simulated)
                {
                    audiometer = hardware.CreateMeasurement<IAudiometer>();

                    if (audiometer != null)
                    {

                        // Each helper object is created only when the audiometer exposes the
                        // component it drives; otherwise its property returns null, so callers of
                        // MonitorLogic, TalkBackLogic and TalkForwardLogic must allow for that.
                        if (audiometer.Monitor1 != null)
                        {
                            monitorLogic = new MonitorLogic(audiometer, this);
                        }

                        if (audiometer.TalkBack != null)
                        {
                            talkBackLogic = new TalkBackLogic(audiometer, mainLogic);
                        }

                        if (audiometer.TalkForward != null)
                        {
                            talkForwardLogic = new TalkForwardLogic(audiometer, this, mainLogic);
                        }
                    }

                    powerInterface = hardware.GetInterface<IPower>();
                    if (powerInterface != null)
                    {
                        // Power changes re-run the extended-range check, which matters where the
                        // DdB275 feature makes extended range depend on external power.
                        powerInterface.PowerStatusChanged += PowerInterfacePowerStatusChanged;
                    }

                    switchControlInterface = hardware.GetInterface<ISwitchControl>();
                }
            #endregion

            // Subscribing and then calling the handler directly keeps this object in step with
            // both the current settings and later saves.
            mainLogic.GeneralSettings.SettingsSaved += GeneralSettingsOnSettingsSaved;

            GeneralSettingsOnSettingsSaved(mainLogic.GeneralSettings);

            mainLogic.ProtocolManager.CurrentProtocolChanged += ProtocolManagerCurrentProtocolChanged;

            // Loads the current protocol through the same path as a later change: it stores the
            // protocol, sets the step, copies the automatic extended-range flag and may apply the
            // protocol's default intensity to channel 1.
            ProtocolManagerCurrentProtocolChanged(mainLogic.ProtocolManager.CurrentProtocol);
            // Stores the same integer step that the IntensityStep setter wrote through GetAsInt
            // during the protocol handler.
            intensityStep = protocol.CommonSettings.IntensitySteps.GetAsInt();

            


            #region attach events for outputs, inputs and intensities and set default values
            if (audiometer != null)
            {
                // The first transducer and signal-type writes use the field defaults (channel 1
                // Right, channel 2 Off, channel 2 input Wavefile) unless the handlers above
                // changed them, and are made without the alternative-headset argument that
                // Activate and the output updates pass.
                audiometer.VirtualChannel1.HardwareChannel1.Output = outputChannel1.GetAsOutputTransducer();

                audiometer.VirtualChannel2.HardwareChannel1.Output = outputChannel2.GetAsOutputTransducer();

                audiometer.VirtualChannel1.SignalType = inputChannel1.GetAsSignalType(primaryEarSide);

                audiometer.VirtualChannel2.SignalType = inputChannel2.GetAsSignalType(primaryEarSide);

                // Subscribed here rather than in Activate, so button presses are tracked even
                // while the test is inactive; only Dispose removes the subscription.
                audiometer.OnPatientResponse += OnPatientResponse; 
            } 
            #endregion
        }
        #endregion

        /// <summary>
        /// The channel argument is not used by CheckExtendedRangeAvailebilety, which always
        /// evaluates both channels.
        /// </summary>
        private void PowerInterfacePowerStatusChanged(PowerStatus powerStatus)
        {
            CheckExtendedRangeAvailebilety(Channel.Multi);
        }

        /// <summary>
        /// Keeps a bit set of the buttons currently held: a press sets its bit and a release clears
        /// it. Example: press 1, press 2, release 1 leaves only Response2 set. Values outside the
        /// four cases leave the set unchanged, but PatientResponseChanged still fires with it.
        /// </summary>
        private void OnPatientResponse(HardwarePatientResponse response)
        {
            switch (response)
            {
                case HardwarePatientResponse.Response1Pressed:
                    patientResponse |= AUDCommon.Enums.PatientResponse.Response1;
                    break;
                case HardwarePatientResponse.Response1Unpressed:
                    patientResponse &= ~AUDCommon.Enums.PatientResponse.Response1;
                    break;
                case HardwarePatientResponse.Response2Pressed:
                    patientResponse |= AUDCommon.Enums.PatientResponse.Response2;
                    break;
                case HardwarePatientResponse.Response2Unpressed:
                    patientResponse &= ~AUDCommon.Enums.PatientResponse.Response2;
                    break;
            }

            if (PatientResponseChanged != null)
            {
                PatientResponseChanged(patientResponse);
            }
        }

        /// <summary>
        /// val is dereferenced without a check and must be non-null. The IntensityStep setter runs
        /// before the default intensity is applied, so both channels are first re-rounded to the
        /// new step.
        /// </summary>
        protected void ProtocolManagerCurrentProtocolChanged(Protocol val)
        {

            protocol = val;
            IntensityStep = val.CommonSettings.IntensitySteps;
            activateExtendedRangeAutomatically = val.CommonSettings.ActivteExtendedRangeAutomatic;

            // Every protocol change resets channel 1 to the protocol default, unless that is -1000,
            // which keeps it; channel 2 keeps its intensity.
            if ((int)val.CommonSettings.DefaultIntensityWhenChangingOutput != -1000)
                IntensityChannel1 = val.CommonSettings.DefaultIntensityWhenChangingOutput.AsInt();

            if (audiometer != null)
            {
                // Only when an audiometer exists: on and off times of channel 1 pulses are both
                // set to the single-pulse length, whatever the current pulse type is.
                singlePulseLength = val.CommonSettings.SinglePulseLength;

                audiometer.VirtualChannel1.Pulse.OffTime = audiometer.VirtualChannel1.Pulse.OnTime = singlePulseLength;
            }

            if (CurrentProtocolChanged != null)
            {
                CurrentProtocolChanged(val);
            }
        }

        /// <summary>
        /// Records the hardware sound state of channel 1 and raises the event on every
        /// notification, including repeats of the same value; the channel 2 handler below drops
        /// repeats.
        /// </summary>
        protected void HardwareChannel1SoundChange(bool soundOn)
        {
            soundOn1 = soundOn;

            if (SoundChangedChannel1 != null)
            {
                SoundChangedChannel1(soundOn);
            }
        }

        protected void HardwareChannel2SoundChange(bool soundOn)
        {
            if (soundOn2 == soundOn)
            {
                return;
            }
            soundOn2 = soundOn;

            if (SoundChangedChannel2 != null)
            {
                SoundChangedChannel2(soundOn);
            }
        }

        #region events

        /// <summary>
        /// Each event is raised synchronously from inside the setter or update method, after a null
        /// check, so a handler that writes back to the same property re-enters that setter before
        /// the first call returns.
        /// </summary>
        public event CurrentProtocolChangedDelegate CurrentProtocolChanged;
        public event OutputChannelChangedDelegate OutputChannel1Changed;
        public event OutputChannelChangedDelegate OutputChannel2Changed;
        public event InputChannelChangedDelegate InputChannel1Changed;
        public event InputChannelChangedDelegate InputChannel2Changed;
        public event PresentationStateChannel1ChangedDelegate PresentationStateChannel1Change;
        public event PresentationStateChannel2ChangedDelegate PresentationStateChannel2Change;
        public event AvailebelOutputsChangedDelegate AvailebelOutputsChangedChannel1;
        public event AvailebelOutputsChangedDelegate AvailebelOutputsChangedChannel2;
        public event AvailebelInputsChangedDelegate AvailebelInputsCangedChannel1;
        public event AvailebelInputsChangedDelegate AvailebelInputsCangedChannel2;
        public event PatientResponseChangedDelegate PatientResponseChanged;
        public event IntensityChangedDelegate IntensityChannel1Changed;
        public event IntensityChangedDelegate IntensityChannel2Changed;
        public event SoundChangedDeleagte SoundChangedChannel1;
        public event SoundChangedDeleagte SoundChangedChannel2;
        public event AvailebelPresentationStatesChangedDelegate AvailebelPresentationStatesChangedChannel1;
        public event AvailebelPresentationStatesChangedDelegate AvailebelPresentationStatesChangedChannel2;
        public event AvailebelPulseTypesChangedDelegate AvailebelPulseTypesChanged;
        public event PulseTypeChangedDelegate PulseTypeChanged;
        public event IntensityStepChangedDelegate IntensityStepChanged;

        public event ExtendedRangeChangedDelegate ExtendedRangeChanged;
        public event ExtendedRangeAvailebelChangedDelegate ExtendedRangeAvailebelChanged;
        public event IntensityTriesToExcisedMaxDelegate IntensityTriesToExcisedMax;
        public event IsChannel2MaskingChangedDelegate IsChannel2MaskingChanged;
        public event ExtendedRangeChangedDelegate ExtendedRangeChannel1Changed;
        public event ExtendedRangeChangedDelegate ExtendedRangeChannel2Changed;
        public event ToneSwitchChangedChannel2 ToneSwitchChangedChannel2Event;
        public event LevelModeChangedDelegate LevelModeCh1Changed;
        public event LevelModeChangedDelegate LevelModeCh2Changed;
        #endregion

        #region other properties

        /// <summary>
        /// Reflects the last SoundChange notification from the hardware, not the ToneSwitchChannel2
        /// flag.
        /// </summary>
        public bool IsSoundChannel2On
        {
            get { return soundOn2; }
        }

        public bool IsSoundChannel1On
        {
            get { return soundOn1; }
        }

        public Protocol Protocol
        {
            get { return protocol; }
        }

        public IAvailability FeatureAvailability
        {
            get { return mainLogic.FeatureAvailability; }
        }

        /// <summary>
        /// A requested output not offered for channel 1 is replaced by NextValidOutput before being
        /// applied; the equality check is made on the requested value, before that replacement.
        /// </summary>
        public virtual OutputChannel OutputChannel1
        {
            get
            {
                return outputChannel1;
            }
            set
            {
                if (outputChannel1 == value)
                {
                    return;
                }
                if (!AvailebelOutputs(Channel.Ch1).Contains(value))
                {
                    value = NextValidOutput(value, Channel.Ch1);
                }
                UpdateOutputChannel1(value);

                // Channel 2 is moved to the output opposite channel 1 when channel 1 is not bone,
                // channel 2 is on and the protocol asks for opposite outputs, or when the two
                // channels mix air and bone conduction. Example: channel 1 Right (air) with
                // channel 2 Bone_Left triggers the move. The OutputChannel2 setter has its own
                // coupling back to channel 1; the equality checks at the top of both setters end
                // the exchange once a write no longer changes the stored value.
                if ((!outputChannel1.IsBone() && outputChannel2 != OutputChannel.Off && protocol.CommonSettings.Ch2OppositeCh1Output) ||
                    (outputChannel1.GetConductionType() == ConductionTypes.Air &&
                     outputChannel2.GetConductionType() == ConductionTypes.Bone) ||
                    (outputChannel1.GetConductionType() == ConductionTypes.Bone &&
                     outputChannel2.GetConductionType() == ConductionTypes.Air))
                {
                    OutputChannel2 = outputChannel1.GetOppesiteOutputChannel();
                }

            }
        }

        public virtual OutputChannel OutputChannel2
        {
            get
            {
                return outputChannel2;
            }
            set
            {
                if (outputChannel2 == value)
                {
                    return;
                }
                // As for channel 1, an unavailable output is replaced by the next valid one before
                // UpdateOutputChannel2 stores it and re-picks the input and intensity.
                if (!AvailebelOutputs(Channel.Ch2).Contains(value))
                {
                    value = NextValidOutput(value, Channel.Ch2);
                }
                UpdateOutputChannel2(value);

                

                // Only the concrete ear outputs are coupled here: air Right/Left on one channel
                // with Bone_Right/Bone_Left on the other makes channel 1 take the output opposite
                // channel 2.
                if ((outputChannel1 == OutputChannel.Right || outputChannel1 == OutputChannel.Left) &&
                    (outputChannel2 == OutputChannel.Bone_Right || outputChannel2 == OutputChannel.Bone_Left) ||
                    (outputChannel1 == OutputChannel.Bone_Right || outputChannel1 == OutputChannel.Bone_Left) &&
                    (outputChannel2 == OutputChannel.Right || outputChannel2 == OutputChannel.Left))
                {
                    OutputChannel1 = outputChannel2.GetOppesiteOutputChannel();
                }

            }
        }

        public virtual InputChannel InputChannel1
        {
            get
            {
                return inputChannel1;
            }
            // The equality check comes before the availability substitution, so a request for an
            // unavailable input always goes on to UpdateInputChannel1 with its replacement, even
            // when that replacement is the current input.
            set
            {
                if (inputChannel1 == value)
                {
                    return;
                }
                if (!AvailebelSignals(Channel.Ch1).Contains(value))
                {
                    value = NextValidInput(value, Channel.Ch1);
                    Trace.WriteLine(value + " manual select input");
                }

                // alwaysExecute is false, so the hardware signal type is written only while the
                // audiometer runs; the field and InputChannel1Changed are updated either way, and
                // Activate applies the stored input later.
                UpdateInputChannel1(value, false);
            }
        }

        public virtual InputChannel InputChannel2
        {
            get
            {
                return inputChannel2;
            }
            // Unlike channel 1, substitution happens before the equality check, so a request that
            // maps to the current input is a no-op with no event.
            set
            {
                if (!AvailebelSignals(Channel.Ch2).Contains(value))
                {
                    value = NextValidInput(value, Channel.Ch2);
                }

                if (inputChannel2 == value)
                {
                    return;
                }
                
                UpdateInputChannel2(value, false);
            }
        }

        /// <summary>
        /// The guard compares the raw request; UpdateIntensictyChannel1 then rounds, clamps and may
        /// switch extended range, so the value read back can differ from the value written.
        /// </summary>
        public virtual int IntensityChannel1
        {
            get
            {
                return intensictyChannel1;
            }
            set
            {
                if (intensictyChannel1 == value)
                {
                    return;
                }

                UpdateIntensictyChannel1(value);
            }
        }

        public virtual int IntensityChannel2
        {
            get
            {
                return intensityChannel2;
            }
            set
            {
                if (intensityChannel2 == value)
                {
                    return;
                }
                UpdateIntensictyChannel2(value);
            }
        }

        public virtual bool ToneSwitchChannel1
        {
            get
            {
                return toneSwitchChannel1;
            }
            // The flag is stored first, the hardware is written only while running, and any
            // hardware exception is swallowed, so the stored flag can differ from the hardware;
            // channel 1 raises no event.
            set
            {
                if (toneSwitchChannel1 == value)
                {
                    return;
                }
                toneSwitchChannel1 = value;
                try
                {
                    if (audiometer != null && audiometer.Running)
                    {
                        audiometer.VirtualChannel1.ToneSwitch = value;
                    }
                }
                catch (System.Exception)
                { }
            }
        }

        public virtual bool ToneSwitchChannel2
        {
            get
            {
                return toneSwitchChannel2;
            }
            // Unlike channel 1, the hardware write does not depend on Running, and
            // ToneSwitchChangedChannel2Event fires after every change of the flag.
            set
            {
                if (toneSwitchChannel2 == value)
                {
                    return;
                }
                toneSwitchChannel2 = value;
                try
                {
                    if (audiometer != null)
                    {
                        audiometer.VirtualChannel2.ToneSwitch = value;
                    }
                }
                catch (System.Exception)
                { }

                if (ToneSwitchChangedChannel2Event != null)
                {
                    ToneSwitchChangedChannel2Event(value);
                }
            }
        }

        public virtual PresentationState PresentationStateChannel1
        {
            get
            {
                return presentationStateChannel1;
            }
            set
            {
                if (presentationStateChannel1 == value)
                {
                    return;
                }
                // A state missing from the channel 1 list is dropped silently with no event; by
                // default that list holds Continuous and Interrupted only.
                if (!availebelPresnetationStates[Channel.Ch1].Contains(value))
                {
                    return;
                }
                presentationStateChannel1 = value;
                if (audiometer != null)
                {
                    // Continuous maps to continuous tone-switch mode; every other accepted state
                    // maps to plain tone switching.
                    audiometer.VirtualChannel1.ToneSwitchMode = (value == PresentationState.Continuous ? ToneSwitchMode.Continuous : ToneSwitchMode.ToneSwitch);
                }

                if (PresentationStateChannel1Change != null)
                {
                    PresentationStateChannel1Change(value);
                }
            }
        }

        public virtual PresentationState PresentationStateChannel2
        {
            get
            {
                return presentationStateChannel2;
            }
            set
            {
                if (presentationStateChannel2 == value)
                {
                    return;
                }
                // The setter only adds the equality guard; SetPresentationStateChannel2 does the
                // list check, hardware mapping and event.
                SetPresentationStateChannel2(value);
            }
        }

        public IEnumerable<PulseType> AvailebelPulseTypes { get { return availebelPulseTypes; } }

        public MonitorLogic MonitorLogic
        {
            get { return monitorLogic; }
        }

        public TalkBackLogic TalkBackLogic
        {
            get { return talkBackLogic; }
        }

        public TalkForwardLogic TalkForwardLogic
        {
            get { return talkForwardLogic; }
        }

        /// <summary>
        /// While running, channel 1 is muted (and channel 2 when its presentation is Pulse or
        /// Warble) during the reconfiguration and unmuted afterwards, so intermediate pulse
        /// settings are not heard. Continuous changes only the pulse presentation and leaves the
        /// timing alone.
        /// </summary>
        public virtual PulseType PulseType
        {
            get { return pulseType; }
            set
            {
                if (pulseType == value)
                {
                    return;
                }
                pulseType = value;

                if (audiometer != null)
                {
                    if (audiometer.Running)
                    {
                        audiometer.VirtualChannel1.Mute = true;
                        if (presentationStateChannel2 == PresentationState.Pulse || presentationStateChannel2 == PresentationState.Warble)
                        {
                            audiometer.VirtualChannel2.Mute = true;
                        }
                    }
                    if (value != PulseType.Continuous)
                    {
                        // MultiPulse takes MultiPulseLength, SinglePulse takes SinglePulseLength,
                        // and any other non-continuous type leaves offtime at 0. Example:
                        // switching to MultiPulse with a length of 100 while OffTime is 200 writes
                        // 100 to both on and off time; an equal value skips the write.
                        int offtime = 0;
                        switch (value)
                        {
                            case PulseType.MultiPulse:
                                offtime = protocol.CommonSettings.MultiPulseLength;
                                break;
                            case PulseType.SinglePulse:
                                offtime = protocol.CommonSettings.SinglePulseLength;
                                break;
                        }


                        if (offtime != audiometer.VirtualChannel1.Pulse.OffTime)
                        {
                            audiometer.VirtualChannel1.Pulse.OffTime = audiometer.VirtualChannel1.Pulse.OnTime = offtime;
                            singlePulseLength = offtime;
                        }
                    }
                    audiometer.VirtualChannel1.Pulse.PulsePresentation = EnumConverter.PulseType2PulsePresentation(value);


                    if (audiometer.Running)
                    {
                        audiometer.VirtualChannel1.Mute = false;
                        if (presentationStateChannel2 == PresentationState.Pulse || presentationStateChannel2 == PresentationState.Warble)
                        {
                            audiometer.VirtualChannel2.Mute = false;
                        }
                    }
                }

                if (PulseTypeChanged != null)
                {
                    PulseTypeChanged(pulseType);
                } 
            }
        }

        public IntensitySteps IntensityStep
        {
            get
            {
                // The step is stored as an int; 1, 2 and 5 map back to One_dB, Two_dB and
                // Five_dB, and any other value reads as One_dB.
                switch (intensityStep)
                {
                    case 1:
                        return IntensitySteps.One_dB;
                    case 2:
                        return IntensitySteps.Two_dB;
                    case 5:
                        return IntensitySteps.Five_dB;
                }
                return IntensitySteps.One_dB;
            }
            set
            {
                // Returns early when the new step equals the stored one, so no rounding and no
                // IntensityStepChanged happen for a repeat.
                if (intensityStep == value.GetAsInt())
                {
                    return;
                }

                intensityStep = value.GetAsInt();

                int tem = intensictyChannel1;
                // A remainder below half a step rounds down, otherwise up. Example with step 5: 37
                // has remainder 2 < 2.5 and becomes 35; 38 has remainder 3 and becomes 40. C#
                // remainders keep the sign, so -7 gives -2 and becomes -5. The result goes through
                // the IntensityChannel1 property, so clamping and extended-range switching apply
                // as well.
                if (tem % intensityStep < intensityStep / 2d)
                {
                    tem = tem - tem % intensityStep;
                }
                else
                {
                    tem = (tem - tem % intensityStep) + intensityStep;

                }
                IntensityChannel1 = tem;

                tem = intensityChannel2;
                if (tem % intensityStep < intensityStep / 2d)
                {
                    tem = tem - tem % intensityStep;
                }
                else
                {
                    tem = (tem - tem % intensityStep) + intensityStep;
                }
                IntensityChannel2 = tem;

                if (IntensityStepChanged != null)
                {
                    IntensityStepChanged(value);
                }
            }
        }

        /// <summary>
        /// Only stores the flag and raises the event; nothing here reaches the hardware.
        /// </summary>
        public virtual bool IsChannel2Masking
        {
            get { return isChannel2Masking; }
            set
            {
                if (isChannel2Masking == value)
                {
                    return;
                }
                isChannel2Masking = value;
                if (IsChannel2MaskingChanged != null)
                {
                    IsChannel2MaskingChanged(value);
                }
            }
        }

        /// <summary>
        /// The base reports no non-masking capability for channel 2; the property is virtual for
        /// test types that differ.
        /// </summary>
        public virtual bool Channel2NonMaskingCapebility
        {
            get { return false; }
        }

        public virtual bool ExtendedRange
        {
            get { return extendedRange; }
            set
            {
                if (extendedRange == value)
                {
                    return;
                }

                // Turning extended range on is refused silently while
                // CheckExtendedRangeAvailebilety has not marked it available; turning it off is
                // always accepted.
                if (value && !extendedRangeAvailebel)
                {
                    return;
                }

                extendedRange = value;
                
                if (value)
                {
                    // A channel switches its hardware to extended range only when its intensity is
                    // within 50 of its maximum, and channel 2 only when its output is on. Example
                    // with a maximum of 120: 75 qualifies (75 ≥ 70), 65 does not.
                    if (intensictyChannel1 >= maxIntensityChannel1 - 50)
                    {
                        if (audiometer != null)
                        {
                            audiometer.VirtualChannel1.ExtendedRange = true;
                        }


                        SetExtendedRangeChannel1(true);
                    }
                    if (outputChannel2 != OutputChannel.Off)
                    {
                        if (intensityChannel2 >= maxIntensityChannel2 - 50)
                        {
                            if (audiometer != null)
                            {
                                audiometer.VirtualChannel2.ExtendedRange = true;
                            }


                            SetExtendedRangeChannel2(true);
                        }
                    }
                }
                else
                {
                    // On disable, an intensity above max − 20 is lowered to max − 20 truncated to
                    // a whole step. Example: max 118, step 5 gives 98 / 5 * 5 = 95. This goes
                    // through the intensity property with extendedRange already false.
                    if (intensictyChannel1 > maxIntensityChannel1 - 20)
                    {
                        IntensityChannel1 = (maxIntensityChannel1 - 20) / intensityStep * intensityStep;
                    }
                    if (audiometer != null)
                    {
                        audiometer.VirtualChannel1.ExtendedRange = false;
                    }


                    SetExtendedRangeChannel1(false);
                    if (intensityChannel2 > maxIntensityChannel2 - 20)
                    {
                        IntensityChannel2 = (maxIntensityChannel2 - 20) / intensityStep * intensityStep;
                    }
                    if (audiometer != null)
                    {
                        audiometer.VirtualChannel2.ExtendedRange = false;
                    }

                    SetExtendedRangeChannel2(false);
                }

                // Maxima are refreshed for both channels after the mode change because the
                // subclass may set different maxima depending on extended range.
                UpdateMaxIntensities(AUDCommon.Enums.Channel.Multi);

                // Channel 2 gets an explicit notification here, while channel 1 is notified only
                // by SetExtendedRangeChannel1 when its flag changes.
                if (ExtendedRangeChanged != null)
                {
                    ExtendedRangeChanged(ExtendedRange);
                }

                if (ExtendedRangeChannel2Changed != null)
                {
                    ExtendedRangeChannel2Changed(ExtendedRangeChannel2);
                }

            }
        }

        public bool ExtendedRangeAvailebel { get { return extendedRangeAvailebel; } }
        #endregion

        #region load/set values

        /// <summary>
        /// The output is stored first because AvailebelSignals reads outputChannel1 to find the
        /// signal list.
        /// </summary>
        protected virtual void UpdateOutputChannel1(AUDCommon.Enums.OutputChannel value)
        {
            outputChannel1 = value;

            // The outer test asks whether any channel 1 output has a signal table entry, while the
            // ternary looks at the list for the new output; when that list is empty, the input
            // becomes the value (InputChannel)(-1).
            if (availebelSignals[Channel.Ch1].Any() && !AvailebelSignals(Channel.Ch1).Contains(inputChannel1))
            {
                InputChannel1 = AvailebelSignals(Channel.Ch1).Any() ? AvailebelSignals(Channel.Ch1).First() : (InputChannel)(-1);
            }

            // All hardware steps here run only while the audiometer runs: mute, write the
            // transducer (with the alternative headset when switching is on), set switch AR1 when
            // either channel is free field, pick SPL for free field under ANSI and HL otherwise,
            // refresh the maximum, re-apply the intensity against it, then unmute. When stopped,
            // Activate applies these later.
            if (audiometer != null && audiometer.Running)
            {
                audiometer.VirtualChannel1.Mute = true;

                audiometer.VirtualChannel1.HardwareChannel1.Output = value.GetAsOutputTransducer(switchHeadsetToAlternativeHeadSet ? alternativHighFrequencyHeadset : OutputTransducer.Off);

                if (switchControlInterface != null)
                {
                    switchControlInterface.SetSwitch(ArmstongSwitch.AR1, outputChannel1.IsFreeField() || outputChannel2.IsFreeField());
                }

                LevelModeCh1 = outputChannel1.IsFreeField() && standard == Standard.Ansi ? LevelMode.DB_SPL : LevelMode.Db_HL;

                UpdateMaxIntensities(AUDCommon.Enums.Channel.Ch1);

                UpdateIntensictyChannel1(IntensityChannel1);

                audiometer.VirtualChannel1.Mute = false;
            }

            // Runs on every channel 1 output change, running or not, so a protocol default
            // intensity replaces whatever intensity the channel had.
            if ((int)protocol.CommonSettings.DefaultIntensityWhenChangingOutput != -1000)
            {
                IntensityChannel1 = protocol.CommonSettings.DefaultIntensityWhenChangingOutput.AsInt();
            }

            if (OutputChannel1Changed != null)
            {
                OutputChannel1Changed(value);
            }

            if (AvailebelInputsCangedChannel1 != null)
            {
                AvailebelInputsCangedChannel1(AvailebelSignals(AUDCommon.Enums.Channel.Ch1));
            }
        }

        /// <summary>
        /// The old output is captured before it is overwritten so that turning channel 2 on from
        /// Off can be told apart from switching between two outputs.
        /// </summary>
        protected virtual void UpdateOutputChannel2(OutputChannel value)
        {
            bool wasNoSignal = outputChannel2 == OutputChannel.Off;
            outputChannel2 = value;

            if (AvailebelSignals(AUDCommon.Enums.Channel.Ch2).Any() && !AvailebelSignals(AUDCommon.Enums.Channel.Ch2).Contains(inputChannel2))
            {
                InputChannel2 = AvailebelSignals(AUDCommon.Enums.Channel.Ch2).Any() ? AvailebelSignals(AUDCommon.Enums.Channel.Ch2).First() : (InputChannel)(-1);
            }

            if (audiometer != null && audiometer.Running)
            {
                audiometer.VirtualChannel2.Mute = true;

                audiometer.VirtualChannel2.HardwareChannel1.Output = value.GetAsOutputTransducer(switchHeadsetToAlternativeHeadSet ? alternativHighFrequencyHeadset : OutputTransducer.Off);

                if (switchControlInterface != null)
                {
                    switchControlInterface.SetSwitch(ArmstongSwitch.AR1, outputChannel1.IsFreeField() || outputChannel2.IsFreeField());
                }

                LevelModeCh2 = outputChannel2.IsFreeField() && standard == Standard.Ansi ? LevelMode.DB_SPL : LevelMode.Db_HL;

                UpdateMaxIntensities(AUDCommon.Enums.Channel.Ch2);

                UpdateIntensictyChannel2(IntensityChannel2);

                audiometer.VirtualChannel2.Mute = false;
            }
            else
            {
                // Unlike channel 1, the channel 2 maximum is refreshed even when the audiometer is
                // stopped, before the start or default intensity below is clamped against it.
                UpdateMaxIntensities(AUDCommon.Enums.Channel.Ch2);
            }

            // Coming from Off, channel 2 starts at Ch2StartIntensity, read from the protocol
            // manager rather than the cached protocol field; otherwise the protocol default
            // applies unless it is the -1000 value.
            if (wasNoSignal)
            {
                IntensityChannel2 = mainLogic.ProtocolManager.CurrentProtocol.CommonSettings.Ch2StartIntensity.AsInt();
            }
            else if ((int)protocol.CommonSettings.DefaultIntensityWhenChangingOutput != -1000)
            {
                IntensityChannel2 = protocol.CommonSettings.DefaultIntensityWhenChangingOutput.AsInt();
            }

            if (OutputChannel2Changed != null)
            {
                OutputChannel2Changed(value);
            }

            if (AvailebelInputsCangedChannel2 != null)
            {
                AvailebelInputsCangedChannel2(AvailebelSignals(AUDCommon.Enums.Channel.Ch2));
            }
        }

        /// <summary>
        /// Steps: round to the step as in the IntensityStep setter, raise to the minimum, handle a
        /// value above the maximum, move the hardware into or out of extended range, then store,
        /// write the level and re-check availability. Example: step 5, min -10, request -13 rounds
        /// to -10 (remainder -3 &lt; 2.5) and stays at the minimum.
        /// </summary>
        protected void UpdateIntensictyChannel1(int value)
        {
            if (value % intensityStep < intensityStep / 2d)
            {
                value = value - value % intensityStep;
            }
            else
            {
                value = (value - value % intensityStep) + intensityStep;
            }

            if (value < GetMinIntensity(AUDCommon.Enums.Channel.Ch1))
            {
                value = GetMinIntensity(AUDCommon.Enums.Channel.Ch1);
            }
            else if (value > maxIntensityChannel1)
            {
                // With extended range unavailable and the output on, the intensity is parked at
                // max − 50 and availability is re-checked; that value meets the max − 50
                // threshold, so with the hardware in Cut mode availability can turn on and let the
                // next branch run. Example: max 120 parks at 70.
                if (!extendedRangeAvailebel && outputChannel1 != OutputChannel.Off)
                {
                    intensictyChannel1 = maxIntensityChannel1 - 50;
                    CheckExtendedRangeAvailebilety(AUDCommon.Enums.Channel.Ch1);
                }
                // Automatic path: park at max − 50 (not below the minimum), write that level, then
                // turn ExtendedRange on, which re-enters its setter and refreshes the maxima. If
                // the subclass raised maxIntensityChannel1 the request may now fit; otherwise it
                // is clamped and IntensityTriesToExcisedMax fires.
                if (!extendedRange && activateExtendedRangeAutomatically && extendedRangeAvailebel && !RestrictAutomaticallyExtendedRange)
                {
                    intensictyChannel1 = maxIntensityChannel1 - 50;

                    if (intensictyChannel1 < GetMinIntensity(AUDCommon.Enums.Channel.Ch1))
                    {
                        intensictyChannel1 = GetMinIntensity(AUDCommon.Enums.Channel.Ch1);
                    }
                    if (audiometer != null)
                    {
                        audiometer.VirtualChannel1.Level = intensictyChannel1;
                    }

                    ExtendedRange = true;
                    if (value > maxIntensityChannel1)
                    {
                        value = maxIntensityChannel1;

                        if (IntensityTriesToExcisedMax != null)
                        {
                            IntensityTriesToExcisedMax(AUDCommon.Enums.Channel.Ch1);
                        }
                    }
                }
                else
                {
                    value = maxIntensityChannel1;

                    if (IntensityTriesToExcisedMax != null)
                    {
                        IntensityTriesToExcisedMax(AUDCommon.Enums.Channel.Ch1);
                    }
                }
            }

            if (extendedChannel1Activ)//channel 1 in ext ramge
            {
                // Leaving extended range: at or below max − 50 (max − 70 with extended range on)
                // the hardware first gets max − 40 (max − 60) with extended range off. Example:
                // max 120, extended range off, request 70 writes 80 here and then 70 at the end,
                // since 80 > 70 takes the downward branch below.
                if (value <= maxIntensityChannel1 - (extendedRange ? 70 : 50))
                {
                    if (audiometer != null)
                    {
                        audiometer.VirtualChannel1.Level = maxIntensityChannel1 - (extendedRange ? 60 : 40);
                        audiometer.VirtualChannel1.ExtendedRange = false;
                        SetExtendedRangeChannel1(false);

                        intensictyChannel1 = maxIntensityChannel1 - (extendedRange ? 60 : 40);
                    }
                }
            }

            // The level at which the channel enters extended range: the maximum, or 20 below it
            // while extended range is on. Example: max 140 with extended range on gives 120; a
            // request of 125 writes 120 with extended range on here, then 125 at the end.
            int outExpMax = maxIntensityChannel1 - (extendedRange ? 20 : 0);
            if (!extendedChannel1Activ && value > outExpMax)
            {//go into ext range
                if (audiometer != null)
                {
                    audiometer.VirtualChannel1.Level = outExpMax;
                    audiometer.VirtualChannel1.ExtendedRange = true;
                    SetExtendedRangeChannel1(true);

                    intensictyChannel1 = outExpMax;
                }

            }

            // Going down, the field is stored and availability re-checked before the lower level
            // reaches the hardware; going up or staying level, the level is written first and the
            // check follows.
            if (intensictyChannel1 > value)
            {
                intensictyChannel1 = value;

                CheckExtendedRangeAvailebilety(AUDCommon.Enums.Channel.Ch1);
                if (audiometer != null)
                {
                    audiometer.VirtualChannel1.Level = intensictyChannel1;
                }
            }
            else
            {
                intensictyChannel1 = value;
                if (audiometer != null)
                {
                    audiometer.VirtualChannel1.Level = intensictyChannel1;
                }
                CheckExtendedRangeAvailebilety(AUDCommon.Enums.Channel.Ch1);
            }



            if (IntensityChannel1Changed != null)
            {
                IntensityChannel1Changed(intensictyChannel1);
            }
        }

        /// <summary>
        /// Same sequence as channel 1, with differences: the upper limit only applies while channel
        /// 2's output is on, the RestrictAutomaticallyExtendedRange flag is not consulted, and
        /// leaving extended range needs a value strictly below the threshold. Example: max 120 with
        /// extended range off, 70 stays in extended range and 65 leaves it.
        /// </summary>
        protected void UpdateIntensictyChannel2(int value)
        {
            if (value % intensityStep < intensityStep / 2d)
            {
                value = value - value % intensityStep;
            }
            else
            {
                value = (value - value % intensityStep) + intensityStep;
            }

            if (value < GetMinIntensity(AUDCommon.Enums.Channel.Ch2))
            {
                value = GetMinIntensity(AUDCommon.Enums.Channel.Ch2);
            }
            else if (value > maxIntensityChannel2 && outputChannel2 != OutputChannel.Off)
            {
                if (!extendedRangeAvailebel)
                {
                    intensityChannel2 = maxIntensityChannel2 - 50;
                    CheckExtendedRangeAvailebilety(AUDCommon.Enums.Channel.Ch2);
                }
                // In the automatic path, the pending request is replaced by the previous channel 2
                // intensity, so the switch to extended range ends with channel 2 back at the level
                // it had, not at the requested one.
                if (!extendedRange && activateExtendedRangeAutomatically && extendedRangeAvailebel)
                {
                    if (outputChannel2 != OutputChannel.Off)
                    {
                        value = intensityChannel2;
                    }
                    intensityChannel2 = maxIntensityChannel2 - 50;

                    if (intensityChannel2 < GetMinIntensity(AUDCommon.Enums.Channel.Ch2))
                    {
                        intensityChannel2 = GetMinIntensity(AUDCommon.Enums.Channel.Ch2);
                    }
                    if (audiometer != null)
                    {
                        audiometer.VirtualChannel2.Level = intensityChannel2;
                    }

                    ExtendedRange = true;
                    if (value > maxIntensityChannel2)
                    {
                        value = maxIntensityChannel2;

                        if (IntensityTriesToExcisedMax != null)
                        {
                            IntensityTriesToExcisedMax(AUDCommon.Enums.Channel.Ch2);
                        }
                    }
                }
                else
                {
                    value = maxIntensityChannel2;

                    if (IntensityTriesToExcisedMax != null)
                    {
                        IntensityTriesToExcisedMax(AUDCommon.Enums.Channel.Ch2);
                    }
                }
            }

            if (extendedChannel2Activ)//channel 2 in ext range
            {
                if (value < maxIntensityChannel2 - (extendedRange ? 70 : 50))
                {
                    if (audiometer != null)
                    {
                        audiometer.VirtualChannel2.Level = maxIntensityChannel2 - (extendedRange ? 60 : 40);
                        audiometer.VirtualChannel2.ExtendedRange = false;
                        SetExtendedRangeChannel2(false);

                        intensityChannel2 = maxIntensityChannel2 - (extendedRange ? 60 : 40);
                    }
                }
            }

            int outExpMax = maxIntensityChannel2 - (extendedRange ? 20 : 0);
            if (!extendedChannel2Activ && value > outExpMax)
            {//go into ext range
                if (audiometer != null)
                {
                    audiometer.VirtualChannel2.Level = outExpMax;
                    audiometer.VirtualChannel2.ExtendedRange = true;
                    SetExtendedRangeChannel2(true);

                    intensityChannel2 = outExpMax;
                }

            }

            if (intensityChannel2 > value)
            {
                intensityChannel2 = value;

                CheckExtendedRangeAvailebilety(AUDCommon.Enums.Channel.Ch2);
                if (audiometer != null)
                {
                    audiometer.VirtualChannel2.Level = value;
                }
            }
            else
            {
                intensityChannel2 = value;
                if (audiometer != null)
                {
                    audiometer.VirtualChannel2.Level = value;
                }

                CheckExtendedRangeAvailebilety(AUDCommon.Enums.Channel.Ch2);
            }

            if (IntensityChannel2Changed != null)
            {
                IntensityChannel2Changed(value);
            }
        }

        /// <summary>
        /// Skips the equality guard of the property, so internal callers re-send the mode and event
        /// even for the current state. The state is stored before the hardware mapping, so an
        /// unmapped state throws ArgumentOutOfRangeException only when an audiometer exists, after
        /// the field has already changed.
        /// </summary>
        internal void SetPresentationStateChannel2(PresentationState value)
        {
            if (!availebelPresnetationStates[Channel.Ch2].Contains(value))
            {
                return;
            }
            presentationStateChannel2 = value;
            if (audiometer != null)
            {
                switch (value)
                {
                    case PresentationState.Continuous:
                        audiometer.VirtualChannel2.ToneSwitchMode = ToneSwitchMode.Continuous;
                        break;
                    case PresentationState.Interrupted:
                        audiometer.VirtualChannel2.ToneSwitchMode = ToneSwitchMode.ToneSwitch;
                        break;
                    case PresentationState.Pulse:
                        audiometer.VirtualChannel2.ToneSwitchMode = ToneSwitchMode.Pulse;
                        break;
                    case PresentationState.Warble:
                        audiometer.VirtualChannel2.ToneSwitchMode = ToneSwitchMode.Warble;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }

            if (PresentationStateChannel2Change != null)
            {
                PresentationStateChannel2Change(value);
            }
        }

        /// <summary>
        /// Keeps the caller's list reference, so later changes to that list show up through
        /// AvailebelPulseTypes without an event.
        /// </summary>
        protected void SetAvailebelPulsTypes(List<PulseType> pulseTypes)
        {
            availebelPulseTypes = pulseTypes;

            if (AvailebelPulseTypesChanged != null)
            {
                AvailebelPulseTypesChanged(pulseTypes);
            }
        }



        #endregion

        #region other methodes
        /// <summary>
        /// active is set even without an audiometer. Order matters: tables are built, sound
        /// handlers attached, both channels muted, transducers and inputs applied with
        /// alwaysExecute true (the audiometer is not running yet), maxima then intensities
        /// re-applied, and only then Start, talk defaults and unmute.
        /// </summary>
        public virtual void Activate()
        {
            active = true;
            if (audiometer == null)
            {
                return;
            }
            if (!availebelOutputs.Any())
            {
                DeterminAvailebelOutputs();
            }

            audiometer.VirtualChannel1.HardwareChannel1.SoundChange += HardwareChannel1SoundChange;
            audiometer.VirtualChannel2.HardwareChannel1.SoundChange += HardwareChannel2SoundChange;

            audiometer.VirtualChannel1.Mute = true;
            audiometer.VirtualChannel2.Mute = true;

            audiometer.VirtualChannel1.HardwareChannel1.Output = outputChannel1.GetAsOutputTransducer(switchHeadsetToAlternativeHeadSet ? alternativHighFrequencyHeadset : OutputTransducer.Off);
            audiometer.VirtualChannel2.HardwareChannel1.Output = outputChannel2.GetAsOutputTransducer(switchHeadsetToAlternativeHeadSet ? alternativHighFrequencyHeadset : OutputTransducer.Off);


            // First throws InvalidOperationException if channel 1 has no signal for its output,
            // while channel 2 falls back to the enum default through FirstOrDefault.
            if (!AvailebelSignals(AUDCommon.Enums.Channel.Ch1).Contains(inputChannel1))
            {
                inputChannel1 = AvailebelSignals(AUDCommon.Enums.Channel.Ch1).First();
            }
            UpdateInputChannel1(inputChannel1, true);

            if (!AvailebelSignals(AUDCommon.Enums.Channel.Ch2).Contains(inputChannel2))
            {
                inputChannel2 = AvailebelSignals(AUDCommon.Enums.Channel.Ch2).FirstOrDefault();
            }
            UpdateInputChannel2(inputChannel2, true);

            UpdateMaxIntensities(AUDCommon.Enums.Channel.Multi);
            UpdateIntensictyChannel1(intensictyChannel1);
            UpdateIntensictyChannel2(intensityChannel2);

            audiometer.Start();
            TryingAllTalkPosibilities();

            audiometer.VirtualChannel1.Mute = false;
            audiometer.VirtualChannel2.Mute = false;

            // Only the fields are reset; no tone-switch value is sent to the hardware here.
            toneSwitchChannel1 = false;
            toneSwitchChannel2 = false;
        }

        /// <summary>
        /// Turning extended range off first may lower both intensities through their setters.
        /// Handlers are detached and the audiometer stopped only when the hardware reports
        /// connected; the shown method always returns true.
        /// </summary>
        public virtual bool RequestDeactivate()
        {
            ExtendedRange = false;

            if (audiometer != null && hardware.Connected)
            {
                audiometer.VirtualChannel1.HardwareChannel1.SoundChange -= HardwareChannel1SoundChange;
                audiometer.VirtualChannel2.HardwareChannel1.SoundChange -= HardwareChannel2SoundChange;

                audiometer.Stop();
            }

            active = false;

            return true;
        }

        /// <summary>
        /// The tables are built on first use; indexing with a channel other than Ch1 or Ch2, such
        /// as Multi, throws KeyNotFoundException.
        /// </summary>
        public virtual IEnumerable<OutputChannel> AvailebelOutputs(AUDCommon.Enums.Channel channel)
        {
            if (!availebelOutputs.Any())
            {
                DeterminAvailebelOutputs();
            }

            return availebelOutputs[channel];
        }

        /// <summary>
        /// Rebuilds both tables: for each supported transducer, the subclass signal list is stored
        /// per channel and output, and the output is offered only when that list is non-empty.
        /// Channel 2 always offers Off; without an audiometer channel 1 offers only Off.
        /// Dictionary.Add throws if a transducer appears twice in SupportedOutputs.
        /// </summary>
        protected virtual void DeterminAvailebelOutputs()
        {
            availebelOutputs.Clear();
            var output1 = new List<OutputChannel>();
            var output2 = new List<OutputChannel>();

            availebelSignals.Clear();
            availebelSignals.Add(AUDCommon.Enums.Channel.Ch1, new Dictionary<OutputChannel, List<InputChannel>>());
            availebelSignals.Add(AUDCommon.Enums.Channel.Ch2, new Dictionary<OutputChannel, List<InputChannel>>());
            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.Off, DeterminAvailebelSignals(OutputChannel.Off, AUDCommon.Enums.Channel.Ch2));

            output2.Add(OutputChannel.Off);

            if (audiometer != null)
            {
                foreach (var item in audiometer.SupportedOutputs)
                {
                    switch (item)
                    {
                        case OutputTransducer.SR50:
                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.Right, DeterminAvailebelSignals(OutputChannel.Right, AUDCommon.Enums.Channel.Ch1));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch1][OutputChannel.Right].Count > 0)
                            {
                                output1.Add(OutputChannel.Right);
                            }

                            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.Right, DeterminAvailebelSignals(OutputChannel.Right, AUDCommon.Enums.Channel.Ch2));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch2][OutputChannel.Right].Count > 0)
                            {
                                output2.Add(OutputChannel.Right);
                            }
                            break;
                        case OutputTransducer.BC425_Left:
                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.Left, DeterminAvailebelSignals(OutputChannel.Left, AUDCommon.Enums.Channel.Ch1));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch1][OutputChannel.Left].Count > 0)
                            {
                                output1.Add(OutputChannel.Left);
                            }

                            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.Left, DeterminAvailebelSignals(OutputChannel.Left, AUDCommon.Enums.Channel.Ch2));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch2][OutputChannel.Left].Count > 0)
                            {
                                output2.Add(OutputChannel.Left);
                            }
                            break;
                        case OutputTransducer.EarPhone_Left:
                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.Bone_Left, DeterminAvailebelSignals(OutputChannel.Bone_Left, AUDCommon.Enums.Channel.Ch1));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch1][OutputChannel.Bone_Left].Count > 0)
                            {
                                output1.Add(OutputChannel.Bone_Left);
                            }

                            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.Bone_Left, DeterminAvailebelSignals(OutputChannel.Bone_Left, AUDCommon.Enums.Channel.Ch2));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch2][OutputChannel.Bone_Left].Count > 0)
                            {
                                output2.Add(OutputChannel.Bone_Left);
                            }
                            break;
                        case OutputTransducer.EarPhone_Right:
                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.Bone_Right, DeterminAvailebelSignals(OutputChannel.Bone_Right, AUDCommon.Enums.Channel.Ch1));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch1][OutputChannel.Bone_Right].Count > 0)
                            {
                                output1.Add(OutputChannel.Bone_Right);
                            }

                            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.Bone_Right, DeterminAvailebelSignals(OutputChannel.Bone_Right, AUDCommon.Enums.Channel.Ch2));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch2][OutputChannel.Bone_Right].Count > 0)
                            {
                                output2.Add(OutputChannel.Bone_Right);
                            }
                            break;
                        // For HDA280L the signal lists are recorded under HfLeft for both
                        // channels, but HfLeft is not added to either offered list.
                        case OutputTransducer.HDA280L:
                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.HfLeft, DeterminAvailebelSignals(OutputChannel.HfLeft, AUDCommon.Enums.Channel.Ch1));
                            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.HfLeft, DeterminAvailebelSignals(OutputChannel.HfLeft, AUDCommon.Enums.Channel.Ch2));
                            break;
                        case OutputTransducer.HDA280R:
                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.HfRight, DeterminAvailebelSignals(OutputChannel.HfRight, AUDCommon.Enums.Channel.Ch1));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch1][OutputChannel.HfRight].Count > 0)
                            {
                                output1.Add(OutputChannel.HfRight);
                            }

                            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.HfRight, DeterminAvailebelSignals(OutputChannel.HfRight, AUDCommon.Enums.Channel.Ch2));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch2][OutputChannel.HfRight].Count > 0)
                            {
                                output2.Add(OutputChannel.HfRight);
                            }
                            break;
                        case OutputTransducer.FF_Sweep:
                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.FF, DeterminAvailebelSignals(OutputChannel.FF, AUDCommon.Enums.Channel.Ch1));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch1][OutputChannel.FF].Count > 0)
                            {
                                output1.Add(OutputChannel.FF);
                            }

                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.FF1L, DeterminAvailebelSignals(OutputChannel.FF1L, AUDCommon.Enums.Channel.Ch1));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch1][OutputChannel.FF1L].Count > 0)
                            {
                                output1.Add(OutputChannel.FF1L);
                            }
                            break;
                        case OutputTransducer.Phone:
                            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.Both, DeterminAvailebelSignals(OutputChannel.Both, AUDCommon.Enums.Channel.Ch2));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch2][OutputChannel.Both].Count > 0)
                            {
                                output2.Add(OutputChannel.Both);
                            }
                            break;
                        case OutputTransducer.FF_Left:
                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.FF2, DeterminAvailebelSignals(OutputChannel.FF2, AUDCommon.Enums.Channel.Ch1));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch1][OutputChannel.FF2].Count > 0)
                            {
                                output1.Add(OutputChannel.FF2);
                            }

                            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.FF2, DeterminAvailebelSignals(OutputChannel.FF2, AUDCommon.Enums.Channel.Ch2));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch2][OutputChannel.FF2].Count > 0)
                            {
                                output2.Add(OutputChannel.FF2);
                            }
                            break;
                        case OutputTransducer.FF_Right:
                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.FF1, DeterminAvailebelSignals(OutputChannel.FF1, AUDCommon.Enums.Channel.Ch1));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch1][OutputChannel.FF1].Count > 0)
                            {
                                output1.Add(OutputChannel.FF1);
                            }

                            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.FF1, DeterminAvailebelSignals(OutputChannel.FF1, AUDCommon.Enums.Channel.Ch2));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch2][OutputChannel.FF1].Count > 0)
                            {
                                output2.Add(OutputChannel.FF1);
                            }
                            break;
                        // Extended transducers store signals under the HfHls outputs; when usable
                        // and plain Left/Right is not yet offered, Left/Right is offered instead
                        // and headset switching is turned on, so AvailebelSignals and the
                        // transducer writes redirect the plain ear output to the alternative
                        // headset.
                        case OutputTransducer.BC425_Left_Ext:
                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.HfHlsLeft, DeterminAvailebelSignals(OutputChannel.HfHlsLeft, AUDCommon.Enums.Channel.Ch1));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch1][OutputChannel.HfHlsLeft].Count > 0 && !output1.Contains(OutputChannel.Left))
                            {
                                output1.Add(OutputChannel.Left);
                                switchHeadsetToAlternativeHeadSet = true;
                                alwaysUseAlternativeHeadset = true;
                                alternativHighFrequencyHeadset = OutputTransducer.BC425_Right_Ext;
                            }

                            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.HfHlsLeft, DeterminAvailebelSignals(OutputChannel.HfHlsLeft, AUDCommon.Enums.Channel.Ch2));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch2][OutputChannel.HfHlsLeft].Count > 0 && !output2.Contains(OutputChannel.Left))
                            {
                                output2.Add(OutputChannel.Left);
                                switchHeadsetToAlternativeHeadSet = true;
                                alwaysUseAlternativeHeadset = true;
                                alternativHighFrequencyHeadset = OutputTransducer.BC425_Right_Ext;
                            }
                            break;
                        case OutputTransducer.BC425_Right_Ext:
                            availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.HfHlsRight, DeterminAvailebelSignals(OutputChannel.HfHlsRight, AUDCommon.Enums.Channel.Ch1));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch1][OutputChannel.HfHlsRight].Count > 0 && !output1.Contains(OutputChannel.Right))
                            {
                                output1.Add(OutputChannel.Right);
                                switchHeadsetToAlternativeHeadSet = true;
                                alwaysUseAlternativeHeadset = true;
                                alternativHighFrequencyHeadset = OutputTransducer.BC425_Right_Ext;
                            }

                            availebelSignals[AUDCommon.Enums.Channel.Ch2].Add(OutputChannel.HfHlsRight, DeterminAvailebelSignals(OutputChannel.HfHlsRight, AUDCommon.Enums.Channel.Ch2));
                            if (availebelSignals[AUDCommon.Enums.Channel.Ch2][OutputChannel.HfHlsRight].Count > 0 && !output2.Contains(OutputChannel.Right))
                            {
                                output2.Add(OutputChannel.Right);
                                switchHeadsetToAlternativeHeadSet = true;
                                alwaysUseAlternativeHeadset = true;
                                alternativHighFrequencyHeadset = OutputTransducer.BC425_Right_Ext;
                            }
                            break;
                        // These transducers are recognised but add nothing to either table; any
                        // transducer not listed throws ArgumentOutOfRangeException.
                        case OutputTransducer.NoSignal:
                        case OutputTransducer.TDH39:
                        case OutputTransducer.TDH49:
                        case OutputTransducer.TDH50:
                        case OutputTransducer.TDH60:
                        case OutputTransducer.InsertPhone_Left:
                        case OutputTransducer.InsertPhone_Right:
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }
            }
            else
            {
                availebelSignals[AUDCommon.Enums.Channel.Ch1].Add(OutputChannel.Off, DeterminAvailebelSignals(OutputChannel.Off, AUDCommon.Enums.Channel.Ch1));
                output1.Add(OutputChannel.Off);
            }

            // Both lists are sorted by enum value, so the first entry, used as the fallback by
            // NextValidOutput, is the lowest-valued offered output.
            availebelOutputs.Add(AUDCommon.Enums.Channel.Ch1, output1.OrderBy(n => n).ToList());
            availebelOutputs.Add(AUDCommon.Enums.Channel.Ch2, output2.OrderBy(n => n).ToList());
        }



        /// <summary>
        /// With headset switching on, an air output is looked up under the alternative headset key:
        /// Right maps to HfRight when the alternative is HDA280R, else HfHlsRight; any other air
        /// output maps to HfLeft or HfHlsLeft the same way. Example: BC425_Right_Ext as alternative
        /// and channel 1 on Left gives HfHlsLeft. A missing key yields an empty list.
        /// </summary>
        public virtual IEnumerable<InputChannel> AvailebelSignals(AUDCommon.Enums.Channel channel)
        {
            OutputChannel tempOut;
            if (channel == AUDCommon.Enums.Channel.Ch1)
            {

                tempOut = switchHeadsetToAlternativeHeadSet && outputChannel1.GetConductionType() == ConductionTypes.Air ? 
                    (outputChannel1 == OutputChannel.Right ? (alternativHighFrequencyHeadset == OutputTransducer.HDA280R ? OutputChannel.HfRight : OutputChannel.HfHlsRight) :
                    (alternativHighFrequencyHeadset == OutputTransducer.HDA280R ? OutputChannel.HfLeft : OutputChannel.HfHlsLeft)) : outputChannel1;

                // The stored list itself is returned for channel 1, not a copy.
                if (availebelSignals[AUDCommon.Enums.Channel.Ch1].ContainsKey(tempOut))
                {
                    return availebelSignals[channel][tempOut];
                }

                return new List<InputChannel>();
            }

            // Any channel other than Ch1 is treated as channel 2 here.
            tempOut = switchHeadsetToAlternativeHeadSet && outputChannel2.GetConductionType() == ConductionTypes.Air ? 
                (outputChannel2 == OutputChannel.Right ? (alternativHighFrequencyHeadset == OutputTransducer.HDA280R ? OutputChannel.HfRight : OutputChannel.HfHlsRight) :
                (alternativHighFrequencyHeadset == OutputTransducer.HDA280R ? OutputChannel.HfLeft : OutputChannel.HfHlsLeft)) : outputChannel2;


            if (!availebelSignals[AUDCommon.Enums.Channel.Ch2].ContainsKey(tempOut))
            {
                return new List<InputChannel>();
            }

            // Channel 2 may use wave signals only while channel 1's input is a wave signal;
            // otherwise they are filtered out of the list.
            if (inputChannel1.IsWave())
            {
                return availebelSignals[AUDCommon.Enums.Channel.Ch2][tempOut];
            }

            return availebelSignals[AUDCommon.Enums.Channel.Ch2][tempOut].Where(n => !n.IsWave());
        }

        /// <summary>
        /// The base returns empty lists, so with this implementation no output gets offered except
        /// the Off entries added directly in DeterminAvailebelOutputs.
        /// </summary>
        protected virtual List<InputChannel> DeterminAvailebelSignals(OutputChannel outputChannel, AUDCommon.Enums.Channel channel)
        {
            return new List<InputChannel>();
        }

        public void IncreaseIntensityChannel1()
        {
            // The step is added to the current value and the property then rounds and clamps, so
            // at the maximum this raises IntensityTriesToExcisedMax instead of exceeding it.
            IntensityChannel1 = IntensityChannel1 + intensityStep;
        }

        public virtual void IncreaseIntensityChannel2()
        {
            // While channel 2 is off, the first increase turns on a masking output instead of
            // raising a level; the output setter then gives channel 2 its start intensity.
            if (outputChannel2 == OutputChannel.Off)
            {
                if (outputChannel1.IsBone())
                {
                    // For bone on channel 1, the protocol decides: Ipsilateral picks bone on
                    // channel 1's side, Contralateral picks air Left or Right on channel 1's side,
                    // Both picks Both; any side other than Left counts as right.
                    switch (protocol.CommonSettings.BoneMaskingOutput)
                    {
                        case BoneMasking.Ipsilateral:
                            OutputChannel2 = outputChannel1.GetEarSide() == EarSide.Left ? OutputChannel.Bone_Left : OutputChannel.Bone_Right;
                            break;
                        case BoneMasking.Contralateral:
                            OutputChannel2 = outputChannel1.GetEarSide() == EarSide.Left ? OutputChannel.Left : OutputChannel.Right;
                            break;
                        case BoneMasking.Both:
                            OutputChannel2 = OutputChannel.Both;
                            break;
                    }
                }
                else
                {
                    OutputChannel2 = outputChannel1.GetOppesiteOutputChannel();
                }
            }
            else
            {
                IntensityChannel2 = IntensityChannel2 + intensityStep;
            }
        }

        public void DecreaseIntensityChannel1()
        {
            IntensityChannel1 = IntensityChannel1 - intensityStep;
        }

        public virtual void DecreaseIntensityChannel2()
        {
            // With channel 2 off there is nothing to lower, so the call does nothing.
            if (outputChannel2 == OutputChannel.Off)
            {
                return;
            }
            IntensityChannel2 = IntensityChannel2 - intensityStep;
        }

        /// <summary>
        /// Indexing with a channel other than Ch1 or Ch2 throws KeyNotFoundException.
        /// </summary>
        public IEnumerable<PresentationState> AvailebelPresentationStates(AUDCommon.Enums.Channel channel)
        {
            return availebelPresnetationStates[channel];
        }

        /// <summary>
        /// Replaces the list without checking the current presentation state against it; only later
        /// setter calls are validated against the new list.
        /// </summary>
        protected void SetAvailebelPresentationStates(AUDCommon.Enums.Channel channel,
                                                      List<PresentationState> presentationStates)
        {
            availebelPresnetationStates[channel] = presentationStates;
            if (channel == AUDCommon.Enums.Channel.Ch1)
            {
                if (AvailebelPresentationStatesChangedChannel1 != null)
                {
                    AvailebelPresentationStatesChangedChannel1(presentationStates);
                }
            }
            if (channel == AUDCommon.Enums.Channel.Ch2)
            {
                if (AvailebelPresentationStatesChangedChannel2 != null)
                {
                    AvailebelPresentationStatesChangedChannel2(presentationStates);
                }
            }
        }

        /// <summary>
        /// Re-raises the available inputs for Ch1 or Ch2 from the current outputs; Multi raises
        /// nothing.
        /// </summary>
        protected void UpdateAvailebelInputSignal(AUDCommon.Enums.Channel channel)
        {
            if (channel == AUDCommon.Enums.Channel.Ch1 && AvailebelInputsCangedChannel1 != null)
            {
                AvailebelInputsCangedChannel1(AvailebelSignals(channel));
            }
            if (channel == AUDCommon.Enums.Channel.Ch2 && AvailebelInputsCangedChannel2 != null)
            {
                AvailebelInputsCangedChannel2(AvailebelSignals(channel));
            }
        }

        /// <summary>
        /// The channel parameter is ignored; both channels are evaluated. Extended range is
        /// available when a channel's hardware mode is Cut and its intensity is at least max − 50
        /// (max − 70 while extended range is on); channel 2 counts only when its output is on.
        /// Example: max 120 gives 70, or 50 with extended range on.
        /// </summary>
        protected virtual void CheckExtendedRangeAvailebilety(AUDCommon.Enums.Channel channel)
        {
            bool available = false;

            if (GetExtendedRangeModeChannel1() == ExtendedRangeMode.Cut && intensictyChannel1 >= maxIntensityChannel1 - 50 - (extendedRange ? 20 : 0))
            {
                available = true;
            }

            else if (outputChannel2 != OutputChannel.Off && GetExtendedRangeModeChannel2() == ExtendedRangeMode.Cut && intensityChannel2 >= maxIntensityChannel2 - 50 - (extendedRange ? 20 : 0))
            {
                available = true;
            }

            // With this feature, availability also needs external power, and powerInterface is
            // read without a check, so the hardware must provide IPower in that case.
            if (FeatureAvailability.FeatureSupported(FeatureType.DdB275))
            {
                available &= powerInterface.PowerStatus == PowerStatus.External;
            }


            // When availability drops, extended range is switched off and any Cut-mode channel is
            // taken out of it before listeners are told of the change.
            if (available != extendedRangeAvailebel)
            {
                extendedRangeAvailebel = available;
                if (!extendedRangeAvailebel)
                {
                    ExtendedRange = false;
                    if (extendedChannel1Activ && GetExtendedRangeModeChannel1() == ExtendedRangeMode.Cut)
                    {
                        audiometer.VirtualChannel1.ExtendedRange = false;
                        SetExtendedRangeChannel1(false);
                    }
                    if (extendedChannel2Activ && GetExtendedRangeModeChannel2() == ExtendedRangeMode.Cut)
                    {
                        audiometer.VirtualChannel2.ExtendedRange = false;
                        SetExtendedRangeChannel2(false);
                    }
                }

                if (ExtendedRangeAvailebelChanged != null)
                {
                    ExtendedRangeAvailebelChanged(extendedRangeAvailebel);
                }
            }

            // With extended range off and channel 1 in Cut mode, the per-channel switching below
            // is skipped.
            if (!extendedRange && GetExtendedRangeModeChannel1() == ExtendedRangeMode.Cut)
            {
                return;
            }

            // A channel enters at the threshold and leaves below it; when channel 2 enters, the
            // method returns early, and the channel 2 leaving check runs even while its output is
            // off.
            if (intensictyChannel1 >= maxIntensityChannel1 - 50 - (extendedRange ? 20 : 0) && extendedChannel1Activ == false)
            {
                audiometer.VirtualChannel1.ExtendedRange = true;
                SetExtendedRangeChannel1(true);
            }
            else if (intensictyChannel1 < maxIntensityChannel1 - 50 - (extendedRange ? 20 : 0) && extendedChannel1Activ)
            {
                audiometer.VirtualChannel1.ExtendedRange = false;
                SetExtendedRangeChannel1(false);
            }
            if (outputChannel2 != OutputChannel.Off)
            {
                if (intensityChannel2 >= maxIntensityChannel2 - 50 - (extendedRange ? 20 : 0) && extendedChannel2Activ == false)
                {
                    audiometer.VirtualChannel2.ExtendedRange = true;
                    SetExtendedRangeChannel2(true);
                    return;
                }
            }
            if (intensityChannel2 < maxIntensityChannel2 - 50 - (extendedRange ? 20 : 0) && extendedChannel2Activ)
            {
                audiometer.VirtualChannel2.ExtendedRange = false;
                SetExtendedRangeChannel2(false);
            }
        }

        /// <summary>
        /// No availability check is made here; the setters do that. alwaysExecute lets Activate
        /// write the signal type before the audiometer starts.
        /// </summary>
        protected virtual void UpdateInputChannel1(InputChannel value, bool alwaysExecute)
        {
            inputChannel1 = value;

            if (audiometer != null)
            {
                if (alwaysExecute || audiometer.Running)
                {
                    audiometer.VirtualChannel1.SignalType = value.GetAsSignalType(primaryEarSide);
                }
            }

            if (InputChannel1Changed != null)
            {
                InputChannel1Changed(inputChannel1);
            }
        }

        protected virtual void UpdateInputChannel2(InputChannel value, bool alwaysExecute)
        {
            inputChannel2 = value;

            if (audiometer != null)
            {
                if (alwaysExecute || audiometer.Running)
                {
                    audiometer.VirtualChannel2.SignalType = value.GetAsSignalType(primaryEarSide);
                }
            }

            if (InputChannel2Changed != null)
            {
                InputChannel2Changed(value);
            }
        }

        /// <summary>
        /// Stores the flag and raises the event only on change; the event carries
        /// ExtendedRangeChannel1, which also requires Cut mode, so it can report false while the
        /// flag is true.
        /// </summary>
        private void SetExtendedRangeChannel1(bool active)
        {
            if (extendedChannel1Activ == active)
            {
                return;
            }

            extendedChannel1Activ = active;

            if (ExtendedRangeChannel1Changed != null)
            {
                ExtendedRangeChannel1Changed(ExtendedRangeChannel1);
            }

        }

        /// <summary>
        /// The channel 2 event payload additionally requires the global extendedRange flag.
        /// </summary>
        private void SetExtendedRangeChannel2(bool active)
        {
            if (extendedChannel2Activ == active)
            {
                return;
            }

            extendedChannel2Activ = active;

            if (ExtendedRangeChannel2Changed != null)
            {
                ExtendedRangeChannel2Changed(ExtendedRangeChannel2);
            }

        }

        /// <summary>
        /// Scans the feature's base output list forward from the requested output, including it,
        /// and returns the first offered one. If the request is not in the list, is its last entry,
        /// or nothing is found to the end, the first offered output is returned, or the enum
        /// default when none is offered. Example: base [Right, Left, Bone_Right], offered [Left]:
        /// Right gives Left, and Bone_Right (last) gives Left too.
        /// </summary>
        protected OutputChannel NextValidOutput(OutputChannel outputCahnnel, AUDCommon.Enums.Channel channel)
        {
            List<OutputChannel> outputChannels = mainLogic.FeatureAvailability.BaseOutputs(TestType, channel).ToList();
            int index = outputChannels.IndexOf(outputCahnnel);
            if (index == -1 || (outputChannels.Count - 1) == index)
            {
                return (AvailebelOutputs(channel).Any() ? AvailebelOutputs(channel).First() : default(OutputChannel));
            }
            while (true)
            {
                if (index == outputChannels.Count)
                {

                    return (AvailebelOutputs(channel).Any() ? AvailebelOutputs(channel).First() : default(OutputChannel));
                }

                if (AvailebelOutputs(channel).Contains(outputChannels[index]))
                {
                    return outputChannels[index];
                }
                index++;
            }
        }

        /// <summary>
        /// Same scan as NextValidOutput over the base input list, with (InputChannel)(-1) as the
        /// result when channel has no signal at all.
        /// </summary>
        protected InputChannel NextValidInput(InputChannel value, AUDCommon.Enums.Channel channel)
        {
            List<InputChannel> inputChannels = mainLogic.FeatureAvailability.BaseInputs(TestType,channel).ToList();
            int index = inputChannels.IndexOf(value);
            if (index == -1 || (inputChannels.Count - 1) == index)
            {
                return (AvailebelSignals(channel).Any() ? AvailebelSignals(channel).First() : (InputChannel)(-1));
            }
            while (true)
            {
                if (index == inputChannels.Count)
                {
                    return AvailebelSignals(channel).Any() ? AvailebelSignals(channel).First() : (InputChannel)(-1);
                }
                if (AvailebelSignals(channel).Contains(inputChannels[index]))
                {
                    return inputChannels[index];
                }
                index++;
            }
        }

        /// <summary>
        /// C# events can only be raised inside the declaring class, so these helpers let subclasses
        /// raise the base events.
        /// </summary>
        protected void FireOutputChangedChannel1(OutputChannel outputChannel)
        {
            if (OutputChannel1Changed != null)
            {
                OutputChannel1Changed(outputChannel);
            }
        }

        protected void FireOutputChangedChannel2(OutputChannel outputChannel)
        {
            if (OutputChannel2Changed != null)
            {
                OutputChannel2Changed(outputChannel);
            }
        }

        protected void FireInputChannel1Changed(InputChannel inputChannel)
        {
            if (InputChannel1Changed != null)
            {
                InputChannel1Changed(inputChannel);
            }
        }

        protected void FireInputChannel2Changed(InputChannel inputChannel)
        {
            if (InputChannel2Changed != null)
            {
                InputChannel2Changed(inputChannel);
            }
        }

        protected void FireAvailebelOutputsChangedChannel1(IEnumerable<OutputChannel> outputChannels)
        {
            if (AvailebelOutputsChangedChannel1 != null)
            {
                AvailebelOutputsChangedChannel1(outputChannels);
            }

        }

        protected void FireAvailebelOutputsChangedChannel2(IEnumerable<OutputChannel> outputChannels)
        {
            if (AvailebelOutputsChangedChannel2 != null)
            {
                AvailebelOutputsChangedChannel2(outputChannels);
            }
        }

        protected void FireAvailebelInputChangedChannel1(IEnumerable<InputChannel> inputChannels)
        {
            if (AvailebelInputsCangedChannel1 != null)
            {
                AvailebelInputsCangedChannel1(inputChannels);
            }
        }

        protected void FireAvailebelInputChangedChannel2(IEnumerable<InputChannel> inputChannels)
        {
            if (AvailebelInputsCangedChannel2 != null)
            {
                AvailebelInputsCangedChannel2(inputChannels);
            }
        }

        protected void FireIntensityTriesToExcisedMax(AUDCommon.Enums.Channel channel)
        {
            if (IntensityTriesToExcisedMax != null)
            {
                IntensityTriesToExcisedMax(channel);
            }
        }

        /// <summary>
        /// Applies fixed talk and monitor defaults to whichever optional audiometer components
        /// exist: assistant routing off, assistant monitor silent at full volume with the first
        /// routing if supported, and the talk-forward intercom with a normalized signal, an input
        /// calibration and sound on.
        /// </summary>
        private void TryingAllTalkPosibilities()
        {
            if (audiometer.TalkForward != null)
            {
                audiometer.TalkForward.ActivateAssitantRouting = false;
            }

            if (audiometer.AssistantMonitorOutput != null)
            {
                audiometer.AssistantMonitorOutput.Output = MonitorOutput.None;
                audiometer.AssistantMonitorOutput.MasterVolume = 100;
                if (audiometer.AssistantMonitorOutput.SupportsMonitorRouting)
                {
                    audiometer.AssistantMonitorOutput.MonitorRouting = MonitorRouting.Routing1;
                }
            }

            if (audiometer.TalkForwardIntercom != null)
            {
                audiometer.TalkForwardIntercom.SignalType = SignalType.IntercomNormalized;
                audiometer.SetInputCalibration(SignalType.IntercomNormalized, -30);
                audiometer.TalkForwardIntercom.SoundOn = true;
            }
        }

        /// <summary>
        /// Only stored; the side takes effect the next time an input is applied, since
        /// GetAsSignalType receives it there.
        /// </summary>
        public virtual EarSide PrimaryEarSide
        {
            get { return primaryEarSide; }
            set { if (primaryEarSide != value) primaryEarSide = value; }
        }

        /// <summary>
        /// True only while the channel flag is set and the hardware uses Cut mode.
        /// </summary>
        public bool ExtendedRangeChannel1
        {
            get { return extendedChannel1Activ && GetExtendedRangeModeChannel1() == ExtendedRangeMode.Cut; }
        }

        public bool ExtendedRangeChannel2
        {
            get { return extendedChannel2Activ && extendedRange && GetExtendedRangeModeChannel2() == ExtendedRangeMode.Cut; }
        }

        /// <summary>
        /// Without an audiometer both modes read as NoExtendedRange, so every Cut-mode condition in
        /// this class is false.
        /// </summary>
        internal ExtendedRangeMode GetExtendedRangeModeChannel1() { return audiometer == null ? ExtendedRangeMode.NoExtendedRange : audiometer.VirtualChannel1.HardwareChannel1.ExtendedRangeMode; }

        internal ExtendedRangeMode GetExtendedRangeModeChannel2() { return audiometer == null ? ExtendedRangeMode.NoExtendedRange : audiometer.VirtualChannel2.HardwareChannel1.ExtendedRangeMode; }


        /// <summary>
        /// Consulted only by the automatic extended-range path of channel 1.
        /// </summary>
        public bool RestrictAutomaticallyExtendedRange { get { return restrictAutomaticallyExtendedRange; }
            set { restrictAutomaticallyExtendedRange = value; }}
        internal bool GetSwitchHeadsetToAlternativeHeadSet() { return switchHeadsetToAlternativeHeadSet; }

        internal OutputTransducer GetAlternativeHighFrequencyHeadset() { return alternativHighFrequencyHeadset; }

        public virtual LevelMode LevelModeCh1
        {
            get { return _levelModeCh1; }
            // Protected setter, set by the output updates; the hardware is written only while the
            // audiometer runs, and the event fires on every change.
            protected set
            {
                if (value == _levelModeCh1)
                {
                    return;
                }

                _levelModeCh1 = value;

                if (audiometer != null && audiometer.Running)
                {
                    audiometer.VirtualChannel1.LevelMode = _levelModeCh1;
                }

                if (LevelModeCh1Changed != null)
                {
                    LevelModeCh1Changed(_levelModeCh1);
                }
            }
        }

        public virtual LevelMode LevelModeCh2
        {
            get { return _levelModeCh2; }
            protected set
            {
                if (value == _levelModeCh2)
                {
                    return;
                }

                _levelModeCh2 = value;

                if (audiometer != null && audiometer.Running)
                {
                    audiometer.VirtualChannel2.LevelMode = _levelModeCh2;
                }

                if (LevelModeCh2Changed != null)
                {
                    LevelModeCh2Changed(_levelModeCh2);
                }
            }
        }

        /// <summary>
        /// The base gives the same floor, -10 by default, for every channel; subclasses may
        /// override per channel.
        /// </summary>
        public virtual int GetMinIntensity(AUDCommon.Enums.Channel channel)
        {
            return minIntensity;
        }

        #endregion

        #region IDisposable Members

        #region Fields
        /// <summary>
        /// Channel → output → allowed inputs. Prefilled with empty maps for Ch1 and Ch2 so lookups
        /// before the first DeterminAvailebelOutputs find empty tables rather than missing keys.
        /// </summary>
        protected readonly Dictionary<AUDCommon.Enums.Channel, Dictionary<OutputChannel, List<InputChannel>>> availebelSignals = new Dictionary<AUDCommon.Enums.Channel, Dictionary<OutputChannel, List<InputChannel>>>() { { AUDCommon.Enums.Channel.Ch1, new Dictionary<OutputChannel, List<InputChannel>>() }, { AUDCommon.Enums.Channel.Ch2 , new Dictionary<OutputChannel, List<InputChannel>>() } };
        protected readonly MainLogic mainLogic;

        protected bool activateExtendedRangeAutomatically;
        protected bool active;
        protected OutputTransducer alternativHighFrequencyHeadset;
        protected bool alwaysUseAlternativeHeadset;
        protected IAudiometer audiometer;
        /// <summary>
        /// Empty until the first build; AvailebelOutputs and Activate use that emptiness to trigger
        /// DeterminAvailebelOutputs.
        /// </summary>
        protected Dictionary<AUDCommon.Enums.Channel, IEnumerable<OutputChannel>> availebelOutputs = new Dictionary<AUDCommon.Enums.Channel, IEnumerable<OutputChannel>>();
        /// <summary>
        /// Default presentation states: channel 1 allows Continuous and Interrupted, channel 2 adds
        /// Pulse and Warble; subclasses replace these through SetAvailebelPresentationStates.
        /// </summary>
        protected Dictionary<AUDCommon.Enums.Channel, List<PresentationState>> availebelPresnetationStates = new Dictionary<AUDCommon.Enums.Channel, List<PresentationState>>() { { AUDCommon.Enums.Channel.Ch1, new List<PresentationState>() { PresentationState.Continuous, PresentationState.Interrupted } }, { AUDCommon.Enums.Channel.Ch2, new List<PresentationState>() { PresentationState.Continuous, PresentationState.Interrupted, PresentationState.Pulse, PresentationState.Warble } } };
        protected List<PulseType> availebelPulseTypes = new List<PulseType>() { PulseType.Continuous, PulseType.SinglePulse, PulseType.MultiPulse };
        protected bool extendedRange;
        protected bool extendedRangeAvailebel;
        /// <summary>
        /// Per-channel flags for the hardware being in extended range; changed only through
        /// SetExtendedRangeChannel1/2 so events stay in step.
        /// </summary>
        bool extendedChannel1Activ;
        bool extendedChannel2Activ;
        protected IGeneralHardware hardware;
        protected readonly IMessageBoard messageBoard;
        protected InputChannel inputChannel1;
        protected InputChannel inputChannel2 = AUDCommon.Enums.InputChannel.Wavefile;
        protected int intensictyChannel1;
        protected int intensityChannel2;
        protected int intensityStep;
        bool isChannel2Masking = true;
        bool soundOn1;
        bool soundOn2;
        private LevelMode _levelModeCh1 = LevelMode.Db_HL;
        private LevelMode _levelModeCh2 = LevelMode.Db_HL;
        protected int maxIntensityChannel1;
        protected int maxIntensityChannel2;
        /// <summary>
        /// Returned by GetMinIntensity for both channels unless a subclass overrides it.
        /// </summary>
        protected int minIntensity = -10;
        private readonly MonitorLogic monitorLogic;
        protected OutputChannel outputChannel1 = OutputChannel.Right;
        /// <summary>
        /// Channel 2 starts off, so its first output change takes the protocol's Ch2StartIntensity.
        /// </summary>
        protected OutputChannel outputChannel2 = OutputChannel.Off;
        AUDCommon.Enums.PatientResponse patientResponse;
        protected PresentationState presentationStateChannel1;
        protected PresentationState presentationStateChannel2;
        protected EarSide primaryEarSide = EarSide.Undefined;
        protected Protocol protocol;
        protected PulseType pulseType = PulseType.Continuous;
        private readonly IPower powerInterface;
        int singlePulseLength = Int32.MinValue;
        protected bool restrictAutomaticallyExtendedRange;
        protected Standard standard;
        protected bool switchHeadsetToAlternativeHeadSet;
        private readonly ISwitchControl switchControlInterface;
        private readonly TalkBackLogic talkBackLogic;
        private readonly TalkForwardLogic talkForwardLogic;
        protected bool toneSwitchChannel1;
        protected bool toneSwitchChannel2;
        #endregion

        /// <summary>
        /// A null hardware throws inside the try and is swallowed like any deactivation error.
        /// Afterwards the protocol, settings, power and audiometer subscriptions are removed, the
        /// audiometer is set to null even if detaching fails, and the monitor and talk-forward
        /// helpers are disposed; setters called later skip all hardware writes.
        /// </summary>
        public virtual void Dispose()
        {
            try
            {
                if (hardware.Connected)
                {
                    RequestDeactivate();
                }
            }
            catch (Exception)
            { }

            mainLogic.ProtocolManager.CurrentProtocolChanged -= ProtocolManagerCurrentProtocolChanged;
            mainLogic.GeneralSettings.SettingsSaved -= GeneralSettingsOnSettingsSaved;

            if (powerInterface != null)
            {
                powerInterface.PowerStatusChanged -= PowerInterfacePowerStatusChanged;
            }

            if (audiometer != null)
            {
                try
                {
                    audiometer.OnPatientResponse -= OnPatientResponse;
                    audiometer.VirtualChannel1.HardwareChannel1.SoundChange -= HardwareChannel1SoundChange;
                    audiometer.VirtualChannel2.HardwareChannel1.SoundChange -= HardwareChannel2SoundChange;
                    audiometer = null;
                }
                catch (Exception)
                {
                    audiometer = null;
                }
            }
            hardware = null;
            if (monitorLogic != null)
            {
                monitorLogic.Dispose();
            }

            if (talkForwardLogic != null)
            {
                talkForwardLogic.Dispose();
            }
            protocol = null;
        }

        #endregion
    }
}
