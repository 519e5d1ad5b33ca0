using System;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDData;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware.Audiometer;
using ZALNERO.AUD.SettingsData;

namespace ZALNERO.AUD.AUDLogic.CommonLogic
{
    /// <summary>
    ///     FrontTalk logic class
    /// </summary>
    /// <remarks>
    ///     Encapsulate FrontTalk tehchniques for the audiometer firmware.
    /// </remarks>
    public class TalkForwardLogic : IDisposable
    {
        /// <summary>
        ///     reference to the audiometer
        /// </summary>
        private readonly MainLogic MainLogic;

        /// <summary>
        ///     reference to the test logic
        /// </summary>
        private readonly TestLogicBase TestLogic;

        /// <summary>
        ///     Audiometer hw
        /// </summary>
        private IAudiometer Audiometer;

        /// <summary>
        ///     enabled flag holder
        /// </summary>
        private bool _enabled;

        /// <summary>
        ///     input calibration cache
        /// </summary>
        private double m_input_calibration = int.MinValue;

        /// <summary>
        ///     MaxLevel cache
        /// </summary>
        private double m_max_level;

        /// <summary>
        ///     reference to the audiometer talk forward hw
        /// </summary>
        private ITalkForward _talkForward;
        private bool availableStatus;

        /// <summary>
        ///     level cache
        /// </summary>
        private double level = 50;

        /// <summary>
        ///     Talk forward level changed delegate
        /// </summary>
        private TalkForwardLevelChangedDelegate TalkForwardLevelChangedEvent;

        /// <summary>
        ///     Talk forward vumeter data changed observing event
        /// </summary>
        private TalkForwardVumeterDataDelegate TalkForwardVumeterDataEvent;

        /// <summary>
        ///     Talk forward hardware avaiability changed event
        /// </summary>
        private TalkForwardAvailableChangedDelegate TalkForwardAvailableChangedEvent;

        /// <summary>
        ///     TalkForward enabled changed events
        /// </summary>
        private TalkBackEnabledChangedDelgate TalkForwardEnabledChangedEvent;

        /// <summary>
        ///     Max level changed event
        /// </summary>
        private TalkForwardLevelChangedDelegate MaxLevelChangedEvent;

        /// <summary>
        ///     TalkForward logic ctor
        /// </summary>
        /// <param name="audiometer">audiomter hw ref</param>
        /// <param name="testLogic">test logic ref</param>
        /// <param name="mainLogic">AUD main logic ref</param>
        public TalkForwardLogic(IAudiometer audiometer, TestLogicBase testLogic, MainLogic mainLogic)
        {
            TestLogic = testLogic;

            MainLogic = mainLogic;

            Audiometer = audiometer;

            _talkForward = audiometer.TalkForward;

            // These subscriptions are made before the hardware check, so they exist even when the
            // audiometer has no talk-forward channel.
            testLogic.CurrentProtocolChanged += TestLogic_CurrentProtocolChanged;
            testLogic.OutputChannel1Changed += TestLogic_OutputChannel1Changed;
            TestLogic_CurrentProtocolChanged(testLogic.Protocol);

            if (_talkForward == null) return;

            // The channel is bound to the microphone-forward signal, the same signal type later
            // used for input calibration.
            _talkForward.SignalType = SignalType.MicFwd;

            _talkForward.MicLevelChanged += AudiometerOnMicLevelChanged;

            _talkForward.VuMeterData += AudiometerOnVuMeterData;

            // Pushes the initial cached level of 50 dB to the hardware.
            _talkForward.Level = level;

            m_max_level = _talkForward.MaxLevel;
        }

        private void TalkForward_ProtocolChanged(Session sessions)
        {
            TestLogic_OutputChannel1Changed();
        }

        private void TestLogic_OutputChannel1Changed(OutputChannel channel1)
        {
            TestLogic_OutputChannel1Changed();
        }

        private void TestLogic_CurrentProtocolChanged(Protocol protocol)
        {
            if (protocol == null) return;

            TestLogic_OutputChannel1Changed();
        }

        /// <summary>
        ///     Used if VU meter data arrived
        /// </summary>
        /// <param name="a"></param>
        private void AudiometerOnVuMeterData(double a)
        {
            TalkForwardVumeterDataEvent?.Invoke(a);
        }

        /// <summary>
        ///     Used if current MIC level changed
        /// </summary>
        /// <param name="a"></param>
        private void AudiometerOnMicLevelChanged(double a)
        {
            // Observers are notified before the cache is updated, so reading Level inside a
            // handler still returns the previous value.
            TalkForwardLevelChangedEvent?.Invoke(a);
            level = a;
        }

        /// <summary>
        ///     TalkForward value
        /// </summary>
        public bool Enabled
        {
            get => _enabled;
            set
            {
                // Both a missing device and a repeated value leave the state and event untouched.
                if (_talkForward == null) return;
                if (_enabled == value) return;

                //if not allowed
                if (!TalkForwardAvailable & value)
                    return; //Do nothing (no power on)

                // The flag is set before the hardware is configured, and the event fires only
                // after configuration returns.
                _enabled = value;

                if (value)
                    SetProtocolSettingsOnTalkForward();
                else
                    SetTalkForwardOff();

                TalkForwardEnabledChangedEvent?.Invoke(value);
            }
        }

        /// <summary>
        ///     TalkForward level in dB
        /// </summary>
        public double Level
        {
            get => level;
            set
            {
                if (_talkForward == null) return;
                // Equality is checked before normalizing, so an out-of-range request can repeat
                // the hardware write and event.
                if (level == value) return;

                //normalize
                if (value > _talkForward.MaxLevel) value = _talkForward.MaxLevel;

                // The 50 dB floor is applied after the MaxLevel cap, so it wins when MaxLevel is
                // below 50. For example, MaxLevel 40 and request 30 yield 50.
                if (value < 50) value = 50;

                level = value;
                _talkForward.Level = value;

                if (TalkForwardLevelChangedEvent != null)
                    TalkForwardLevelChangedEvent(value);
            }
        }

        /// <summary>
        /// Get MAX values...
        /// </summary>
        public double MaxValue
        {
            get
            {
                if (_talkForward != null)
                    return _talkForward.MaxLevel;
                // Reports 0 when no talk-forward hardware exists.
                return 0;
            }
        }

        
        /// <summary>
        /// Gets or sets input calibration
        /// </summary>
        public double InputCalibration
        {
            // Holds int.MinValue until a calibration is assigned.
            get => m_input_calibration;
            set
            {
                if (_talkForward == null) return;
                if (m_input_calibration == value) return;

                m_input_calibration = value;

                // While the audiometer is not running the value is only cached; enabling
                // talk-forward later sends the cached value.
                if (Audiometer != null && Audiometer.Running)
                    Audiometer.SetInputCalibration(SignalType.MicFwd, value);
            }
        }

        /// <summary>
        /// Set TalkForward at the protocol baseline (OuptpuTransducers,Level 50dB,SoundOn)
        /// </summary>
        private void SetProtocolSettingsOnTalkForward()
        {
            // Transducer pairs follow the conduction type of output channel 1. Linking keeps the
            // current outputs, and any other type throws.
            switch (TestLogic.OutputChannel1.GetConductionType())
            {
                case ConductionTypes.Air:
                    if (TestLogic.GetSwitchHeadsetToAlternativeHeadSet())
                    {
                        // The high-frequency pair is chosen only when the alternative headset is
                        // HighFrequencyRight; any other alternative selects the insert pair.
                        _talkForward.Output1 = TestLogic.GetAlternativeHighFrequencyHeadset() == OutputTransducer.HighFrequencyRight
                            ? OutputTransducer.HighFrequencyRight
                            : OutputTransducer.InsertRight;
                        _talkForward.Output2 = TestLogic.GetAlternativeHighFrequencyHeadset() == OutputTransducer.HighFrequencyRight
                            ? OutputTransducer.HighFrequencyLeft
                            : OutputTransducer.InsertLeft;
                        break;
                    }
                    _talkForward.Output1 = OutputTransducer.Right;
                    _talkForward.Output2 = OutputTransducer.Left;
                    break;
                case ConductionTypes.Bone:
                    _talkForward.Output1 = OutputTransducer.Bone;
                    _talkForward.Output2 = OutputTransducer.Bone;
                    break;
                case ConductionTypes.FreeField:
                    _talkForward.Output1 = OutputTransducer.FreeFieldRight;
                    _talkForward.Output2 = OutputTransducer.FreeFieldLeft;
                    break;
                case ConductionTypes.StSpch:
                    _talkForward.Output1 = OutputTransducer.MedRight;
                    _talkForward.Output2 = OutputTransducer.MedLeft;
                    break;
                case ConductionTypes.Linking:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Sound is switched on at 50 dB first, then moved to the cached level. If that level
            // exceeds MaxLevel, it is clamped through the Level property, which also raises
            // TalkForwardLevelChanged.
            _talkForward.Level = 50;
            _talkForward.SoundOn = true;

            //acerto ao máximo do TF
            if (_talkForward.MaxLevel < level)
                Level = _talkForward.MaxLevel;
            else
                _talkForward.Level = level;

            // Calibration is re-sent on every enable so the hardware matches the cached value; none
            // is sent before a calibration is assigned.
            if (m_input_calibration != int.MinValue)
                Audiometer.SetInputCalibration(SignalType.MicFwd, m_input_calibration);
        }

        /// <summary>
        ///     Set TalkForward off
        /// </summary>
        private void SetTalkForwardOff()
        {
            _talkForward.SoundOn = false;
        }

        /// <summary>
        ///     Tell to the logic that changes occurred in using configuration
        /// </summary>
        private void TestLogic_OutputChannel1Changed()
        {
            // Talk-forward is unavailable only when channel 1 is free field and the protocol does
            // not allow talk-forward in free field. Every other conduction type is available.
            TalkForwardAvailable =
                TestLogic.OutputChannel1.GetConductionType() != ConductionTypes.FreeField
                || TestLogic.Protocol.CommonSettings.AllowTalkFwdInFF;

            // Losing availability also switches talk-forward off; regaining it does not switch it
            // back on.
            if (!TalkForwardAvailable)
                Enabled = false;
        }

        /// <summary>
        ///     Exposes the TalkForward avaliability status
        /// </summary>
        public bool TalkForwardAvailable
        {
            get => availableStatus;
            private set
            {
                // Without hardware, availability always stays false and no event fires.
                if (_talkForward == null) return;
                if (availableStatus == value) return;
                availableStatus = value;

                TalkForwardAvailableChangedEvent?.Invoke(value);
            }
        }

        /// <summary>
        ///     Talk forward level changed event
        /// </summary>
        public event TalkForwardLevelChangedDelegate TalkForwardLevelChanged
        {
            add => TalkForwardLevelChangedEvent =
                (TalkForwardLevelChangedDelegate) Delegate.Combine(TalkForwardLevelChangedEvent, value);
            remove => TalkForwardLevelChangedEvent =
                (TalkForwardLevelChangedDelegate) Delegate.Remove(TalkForwardLevelChangedEvent, value);
        }

        /// <summary>
        ///     Talk forward vumeter data
        /// </summary>
        public event TalkForwardVumeterDataDelegate TalkForwardVumeterData
        {
            add => TalkForwardVumeterDataEvent =
                (TalkForwardVumeterDataDelegate) Delegate.Combine(TalkForwardVumeterDataEvent, value);
            remove => TalkForwardVumeterDataEvent =
                (TalkForwardVumeterDataDelegate) Delegate.Remove(TalkForwardVumeterDataEvent, value);
        }

        /// <summary>
        ///     Exposes the TalkForward avaliability status
        /// </summary>
        public event TalkForwardAvailableChangedDelegate TalkForwardAvailableChanged
        {
            add => TalkForwardAvailableChangedEvent =
                (TalkForwardAvailableChangedDelegate) Delegate.Combine(TalkForwardAvailableChangedEvent, value);
            remove => TalkForwardAvailableChangedEvent =
                (TalkForwardAvailableChangedDelegate) Delegate.Remove(TalkForwardAvailableChangedEvent, value);
        }

        /// <summary>
        ///     TalkForward enabled changed event
        /// </summary>
        public event TalkBackEnabledChangedDelgate TalkForwardEnabledChanged
        {
            add => TalkForwardEnabledChangedEvent =
                (TalkBackEnabledChangedDelgate) Delegate.Combine(TalkForwardEnabledChangedEvent, value);
            remove => TalkForwardEnabledChangedEvent =
                (TalkBackEnabledChangedDelgate) Delegate.Remove(TalkForwardEnabledChangedEvent, value);
        }

        /// <summary>
        /// Max level changed
        /// </summary>
        public event TalkForwardLevelChangedDelegate MaxLevelChanged
        {
            add => MaxLevelChangedEvent =
                (TalkForwardLevelChangedDelegate)Delegate.Combine(MaxLevelChangedEvent, value);
            remove => MaxLevelChangedEvent =
                (TalkForwardLevelChangedDelegate)Delegate.Remove(MaxLevelChangedEvent, value);
        }
        
        /// <summary>
        /// Dispose talk forward subrsription to the mic level changed event
        /// </summary>
        public void Dispose()
        {
            // Unsubscribing through a null reference throws, and that exception is discarded here,
            // so Dispose can run twice or on an instance without hardware.
            try
            {
                _talkForward.MicLevelChanged -= AudiometerOnMicLevelChanged;
                _talkForward.VuMeterData -= AudiometerOnVuMeterData;
            }
            catch (Exception)
            {
            }

            // After disposal every setter returns early because the hardware reference is null.
            _talkForward = null;
            Audiometer = null;
        }

        /// <summary>
        /// Talk forward available changed delegate
        /// </summary>
        /// <param name="available"></param>
        public delegate void TalkForwardAvailableChangedDelegate(bool available);
    }
}
