/*
 * Drives the tone switch and pulsing of one audiometer output channel. Property setters and Mute
 * record the requested state, and NotifyToneSwitchChange rebuilds the AM gain curves and schedules
 * a one-shot Timer tick. DoTimerCode runs on that tick under lock(this). It decides from the pulse
 * mode and the tone switch whether the pulse is on, re-arms the timer for the next interval, and
 * raises ToneSwitchPulseChange or AmPulseChange. It then enables or disables the output channel
 * and gives a precomputed gain curve to the buffered signal source. The timer exists only between
 * the driver's ConnectCalled and DisconnectCalled events, and _shouldToneSwitchPlay and _amIsOn
 * carry the previous tick's results so each tick ramps only on a transition.
 */
using System;
using System.Threading;

using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;
using MagnumOutputs;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace Audiometer.Pulsing {
    internal class PulseToneSwitch : ZenveNo.HardwareControl.Audiometer.IToneSwitch, IPulse {

        #region Fields

        /// <summary>
        /// Mute fade: falls linearly from 1 to 0 over the first 500 samples, then holds 0 for the
        /// rest of the buffer.
        /// </summary>
        private static readonly double[] _onEnvelope;
        /// <summary>
        /// Unmute ramp: rises from 0 to 1 over 500 samples, then holds 1.
        /// </summary>
        private static readonly double[] _offEnvelope;
        /// <summary>
        /// Rising pulse curve: the time reverse of _amOffEnvelope, so it starts at 0 and ends at 1.
        /// </summary>
        private static readonly double[] _amOnEnvelope;
        /// <summary>
        /// Falling pulse curve: starts at 1 and reaches 0 after about 2047 samples, then stays 0 to
        /// the end of the buffer.
        /// </summary>
        private static readonly double[] _amOffEnvelope;

        /// <summary>
        /// Per-instance versions of the AM curves, rescaled to move between 1 and the AmPulseLevel
        /// attenuation instead of reaching 0.
        /// </summary>
        private readonly double[] _amOnEnvelopeMagnitudeArray;
        private readonly double[] _amOffEnvelopeMagnitudeArray;

        /// <summary>
        /// Flat curves: _offAttenArray stays all zeros and _onAttenArray is filled with ones. They
        /// are used when the generator is already at the target level.
        /// </summary>
        private static readonly double[] _offAttenArray;
        private static readonly double[] _onAttenArray;

        private readonly HardwareControl _driver;
        private MagnumOutputChannel     _controlInterface;
        private bool              _mute;
        private readonly int                  _controlInterfaceIndex;
        private readonly BufferedSignalSource _toneSignalGenerator;

        private bool                          _amPulseOn;
        private double                        _amPulseLevel;
        /// <summary>
        /// Starts true so the first NotifyToneSwitchChange fills the magnitude arrays; a level of 0
        /// gives flat 1.0 curves.
        /// </summary>
        private bool                          _amPulseParametersDirty = true;
        /// <summary>
        /// Signalled by each tick so OnDisconnectCalled can briefly wait for a pending tick before
        /// disposing the timer.
        /// </summary>
        private readonly System.Threading.EventWaitHandle                 _pulseChangeFinished;
        /// <summary>
        /// Holds the previous tick's isTonePlaying, so the next tick can detect when the tone
        /// starts or stops.
        /// </summary>
        private volatile bool                 _amIsOn;
        /// <summary>
        /// Holds the previous tick's pulse-on result. The PulseMode setter seeds it, and
        /// DoTimerCode compares against it and then overwrites it.
        /// </summary>
        private volatile bool                 _shouldToneSwitchPlay;
        private volatile bool                 _isToneSwitchPlaying;
        /// <summary>
        /// Set by state changes so the next tick takes the mode's start-up branch instead of simply
        /// toggling.
        /// </summary>
        private volatile bool                 _wasPlayingToSwitch;
        private volatile PulseType            _pulseType;
        private volatile PulseMode            _pulseMode;
        private volatile ToneSwitchMode       _toneSwitchMode;
        private volatile Timer                _pulseTimer;
        /// <summary>
        /// True from RestartPulseTimer until the scheduled tick runs.
        /// </summary>
        private volatile bool                 _pulseTimerPending;
        private int                           _toneSwitchTime;
        private bool                          _sharedPulsing;
        private int                           _pulseOnTime;
        private int                           _pulseOffTime;
        private event PulseChangeDelegate     _toneSwitchPulseChange;
        private event PulseChangeDelegate     _amPulseChange;

        #endregion

        #region Constructor

        /// <summary>
        /// The envelopes are shared by all instances. BufferSize must be at least 500 for
        /// BuildEnvelopes and about 2047 for the AM curves, or the builders index past the arrays.
        /// </summary>
        static PulseToneSwitch() {
            //*** For Mute and Gain Control ***
            _onEnvelope = new double[SignalGenerator.BufferSize];
            _offEnvelope = new double[SignalGenerator.BufferSize];
            _amOnEnvelope = new double[SignalGenerator.BufferSize];
            _amOffEnvelope = new double[SignalGenerator.BufferSize];
            _offAttenArray = new double[SignalGenerator.BufferSize];
            _onAttenArray = new double[SignalGenerator.BufferSize];
            BuildEnvelopes();
            BuildCosineRiseAndFallEnvelopes();
            // Only the all-ones array is filled; _offAttenArray keeps its default zeros.
            for (int i = 0; i < SignalGenerator.BufferSize; i++) {
                _onAttenArray[i] = 1;
            }
        }

        public PulseToneSwitch(HardwareControl driver, int controlInterfaceIndex) {
            _amOnEnvelopeMagnitudeArray = new double[SignalGenerator.BufferSize];
            _amOffEnvelopeMagnitudeArray = new double[SignalGenerator.BufferSize];

            // Auto-reset: a Set releases a single waiter.
            _pulseChangeFinished = new EventWaitHandle(false, EventResetMode.AutoReset);

            // Empty handlers let DoTimerCode raise both events without null checks.
            _toneSwitchPulseChange = (isOn) => { };
            _amPulseChange = (isOn) => { };

            _driver = driver;
            _controlInterfaceIndex = controlInterfaceIndex;
            // Only stores the times; the timer itself is created in ApplyHardwareState when the
            // driver connects.
            PulseOnTime = 500;
            PulseOffTime = 500;

            // The buffered source at the same index as the output channel; all ramps and gain
            // curves go to it.
            _toneSignalGenerator = driver.SignalBufferController.GetBuffers()[controlInterfaceIndex];
            // Starts muted, so the first Mute = true in ApplyHardwareState ramps nothing.
            _mute = true;

            driver.ConnectCalled += ApplyHardwareState;
            driver.DisconnectCalled += OnDisconnectCalled;
        }

        /// <summary>
        /// Runs on each ConnectCalled and resets to muted, not playing, FullPulse,
        /// SwitchOnThenPulsePerPulseOffTime and 500 ms on/off. A Timer built from a callback alone
        /// starts stopped and fires only through RestartPulseTimer.
        /// </summary>
        public void ApplyHardwareState() {
            _amIsOn = false;
            Mute = true;
            _amPulseOn = false;
            _shouldToneSwitchPlay = false;
            _isToneSwitchPlaying = false;
            _pulseMode = PulseMode.SwitchOnThenPulsePerPulseOffTime;
            _toneSwitchMode = ToneSwitchMode.FullPulse;
            PulseOnTime = 500;
            PulseOffTime = 500;
            _pulseTimer = new Timer(DoTimerCode);
        }

        /// <summary>
        /// Waits up to 100 ms for a pending tick, then disposes the timer under the same lock
        /// DoTimerCode takes. A tick queued behind it sees null and returns.
        /// </summary>
        public void OnDisconnectCalled(bool isAbort) {
            if (_pulseTimerPending) {
                _pulseChangeFinished.WaitOne(100);
            }
            lock (this) {
                if (_pulseTimer != null) {
                    _pulseTimer.Dispose();
                    _pulseTimer = null;
                }
            }
        }

        #endregion

        #region IToneSwitch Implementation

        public bool Mute {
            get {
                return _mute;
            }
            set {
                // IsCalibrationSupported is passed as isResetting, so the licence check on unmute
                // is skipped when calibration is supported.
                SetMuteState(value, _driver.IsCalibrationSupported());
            }
        }

        public bool ToneSwitch {
            get { return _isToneSwitchPlaying; }
            set {
                // The same rule as Mute: the licence feature check runs only when calibration is
                // not supported.
                if (!_driver.IsCalibrationSupported()) {
                    _driver.GetLicenseControl().VerifyFeatures(new long[] { 13568L });
                }
                _isToneSwitchPlaying = value;
                NotifyToneSwitchChange();
            }
        }

        public ToneSwitchMode Mode {
            get { return _toneSwitchMode; }
            set {
                _toneSwitchMode = value;
                NotifyToneSwitchChange();
            }
        }

        public int ToneSwitchTime {
            get { return _toneSwitchTime; }
            set { _toneSwitchTime = value; }
        }

        /// <summary>
        /// Does not call NotifyToneSwitchChange, so the AM arrays are not rebuilt. The tick is
        /// delayed by the generator's BufferedSeconds() value instead of 1.
        /// </summary>
        public void SetToneSwitchWhenDone (bool value) {
            _isToneSwitchPlaying = value;
            lock (this) {
                if (_pulseTimer != null) {
                    _wasPlayingToSwitch = true;
                    RestartPulseTimer(_toneSignalGenerator.BufferedSeconds());
                }
            }
        }

        /// <summary>
        /// Sets both fields before a single notification, so the tick sees them together.
        /// </summary>
        public void SetToneSwitchAndMode(bool value, ZenveNo.GeneralHardware.Audiometer.ToneSwitchMode mode) {
            _isToneSwitchPlaying = value;
            _toneSwitchMode = mode;
            NotifyToneSwitchChange();
        }

        public bool UseSharedPulsing {
            get { return _sharedPulsing; }
            set { _sharedPulsing = value; }
        }

        /// <summary>
        /// Also seeds the stored previous pulse state that DoTimerCode compares against: true only
        /// for OffOnPulsing.
        /// </summary>
        public PulseMode PulseMode {
            get { return _pulseMode; }
            set {
                _pulseMode = value;
                switch (_pulseMode) {
                    case ZenveNo.HardwareControl.Audiometer.PulseMode.SwitchOnThenPulsePerPulseOffTime:
                        _shouldToneSwitchPlay = false;
                        break;
                    case ZenveNo.HardwareControl.Audiometer.PulseMode.SwitchOnThenPulsePerPulseOnTime:
                        _shouldToneSwitchPlay = false;
                        break;
                    case ZenveNo.HardwareControl.Audiometer.PulseMode.OnOffPulsing:
                        _shouldToneSwitchPlay = false;
                        break;
                    case ZenveNo.HardwareControl.Audiometer.PulseMode.OffOnPulsing:
                        _shouldToneSwitchPlay = true;
                        break;
                }
                NotifyToneSwitchChange();
            }
        }

        public PulseType PulseType {
            get { return _pulseType; }
            set {
                _pulseType = value;
                NotifyToneSwitchChange();
            }
        }

        public int PulseOnTime {
            get { return _pulseOnTime; }
            set { _pulseOnTime = value; }
        }

        public int PulseOffTime {
            get { return _pulseOffTime; }
            set { _pulseOffTime = value; }
        }

        /// <summary>
        /// Always reads 0; the setter discards its value.
        /// </summary>
        public int PulseDelayTime {
            get { return 0; }
// ReSharper disable once ValueParameterNotUsed
            set { }
        }

        public bool AmPulseOn {
            get { return _amPulseOn; }
            set {
                _amPulseOn = value;
                NotifyToneSwitchChange();
            }
        }

        public double AmPulseLevel {
            get { return _amPulseLevel; }
            set {
                // An unchanged level returns early, so the arrays are not rebuilt and no tick is
                // scheduled.
                if (_amPulseLevel == value) {
                    return;
                }
                _amPulseParametersDirty = true;
                _amPulseLevel = value;
                NotifyToneSwitchChange();
            }
        }

        /// <summary>
        /// SingleSidePulse returns currentLevel unchanged; any other type returns 0.
        /// </summary>
        public double FindExtraLevel(PulseType pulseType, double currentLevel) {
            if (pulseType == PulseType.SingleSidePulse) {
                return currentLevel;
            }

            return 0;
        }

        public void Apply() {}

        public event PulseChangeDelegate ToneSwitchPulseChange {
            add { _toneSwitchPulseChange += value; }
            remove { _toneSwitchPulseChange -= value; }
        }

        public event PulseChangeDelegate AmPulseChange {
            add { _amPulseChange += value; }
            remove { _amPulseChange -= value; }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Mutes or unmutes the output.
        /// </summary>
        /// <param name="isMute">If true, mutes the signal; otherwise the signal is unmuted.</param>
        /// <param name="isResetting">If true, the licence check made when unmuting is skipped.</param>
        internal void SetMuteState(bool isMute, bool isResetting) {
            // Only a change of state acts; repeating the current state ramps nothing.
            if (isMute != _mute) {
                if (isMute) {
                    // Muting queues the 1-to-0 fade, then disables the output channel.
                    _toneSignalGenerator.AppendRamp(_onEnvelope);

                    SetTrackToDefaultEnvelopes();
                } else {
                    if (!isResetting) {
                        _driver.GetLicenseControl().VerifyFeatures(new long[] { 13568L });
                    }
                    // Unmuting queues the 0-to-1 ramp only after the licence check.
                    _toneSignalGenerator.AppendRamp(_offEnvelope);
                }
                // Only muting waits: with a ramp buffer present the caller blocks 170 ms, and
                // _mute changes only after that.
                if (isMute && _toneSignalGenerator.GetRampBuffer() != null) {
                    Thread.Sleep(170);
                }
                _mute = isMute;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// For example, i = 250 gives 0.5 in both envelopes; from 500 on they hold 1 and 0.
        /// </summary>
        private static void BuildEnvelopes() {
            int i = 0;
            for (; i < 500; i++) {
                _offEnvelope[i] = i / 500.0;
                _onEnvelope[i] = 1.0 - i / 500.0;
            }
            for (; i < SignalGenerator.BufferSize; i++) {
                _offEnvelope[i] = 1.0;
                _onEnvelope[i] = 0.0;
            }
        }
        /// <summary>
        /// Builds the cosine rise and fall envelopes.
        /// </summary>
        /// <remarks>
        /// Cosine rise and fall envelopes are pre-computed to avoid run-time calculations.
        /// </remarks>
        /// <exclude/>
        private static void BuildCosineRiseAndFallEnvelopes() {
            // Each step grows |argument| by √0.5/1023, so 1 − argument² falls from 1.0 to about
            // 0.5 after about 1023 steps, filling indices 0 to about 1023.
            double argumentIncrement = Math.Sqrt(0.5) / 1023.0;
            double argument = 0.0;
            int index = 0;
            double magnitude = 1f;

            while (magnitude > 0.5) {
                magnitude = _amOffEnvelope[index] = 1.0 - (argument*argument);
                argument -= argumentIncrement;
                index++;
            }

            // Mirrors the first half about its final value of about 0.5. It writes 1 minus the
            // earlier values in reverse order, so an entry of 0.9 reappears later as 0.1 and the
            // curve ends near 0 at about index 2046.
            for (int i = index - 2; i >= 0; i--) {
                _amOffEnvelope[index] = 1.0 - _amOffEnvelope[i];
                index++;
            }

            for (; index < SignalGenerator.BufferSize; index++) {
                _amOffEnvelope[index] = 0.0;
            }

            index = 0;
            // Copies the whole buffer in reverse, so _amOnEnvelope ends with _amOffEnvelope[0],
            // which is 1.
            for (int i = SignalGenerator.BufferSize - 1; i >= 0; i--) {
                _amOnEnvelope[index] = _amOffEnvelope[i];
                index++;
            }
        }

        private void NotifyToneSwitchChange() {
            lock (this) {
                if (_amPulseParametersDirty) {
                    // Converts dB to linear: a level of 20 gives 0.1 and diff 0.9, so the on curve
                    // rises from 0.1 to 1.0 and the off curve falls from 1.0 to 0.1.
                    var amPulseLinearMagnitude = Math.Pow(10, -_amPulseLevel / 20);
                    var diff = 1.0 - amPulseLinearMagnitude;
                    for (int i = 0; i < _amOnEnvelopeMagnitudeArray.Length; i++) {
                        _amOnEnvelopeMagnitudeArray[i] = amPulseLinearMagnitude + (diff * _amOnEnvelope[i]);
                        _amOffEnvelopeMagnitudeArray[i] = amPulseLinearMagnitude + (diff * _amOffEnvelope[i]);
                    }
                    _amPulseParametersDirty = false;
                }

                // Before connect or after disconnect there is no timer, so only the arrays change.
                if (_pulseTimer != null) {
                    _wasPlayingToSwitch = true;
                    // In this mode a pending tick ends the timed on period; restarting would cut
                    // it short, so that tick picks up the change.
                    if (_pulseMode == ZenveNo.HardwareControl.Audiometer.PulseMode.SwitchOnThenPulsePerPulseOnTime
                        && _pulseTimerPending) {
                        return; // This'll get triggered next event loop
                    }
                    // A 1 ms delay applies the change almost at once, on the timer thread.
                    RestartPulseTimer(1);
                }
            }
        }

        private void DoTimerCode(object state) {
            lock (this) {
                _pulseTimerPending = false;
                // Releases the wait in OnDisconnectCalled.
                _pulseChangeFinished.Set();

                // The timer was disposed by disconnect while this tick was queued.
                if (_pulseTimer == null) return;

                bool isOn;
                // FullPulse follows the tone switch, HalfPulse inverts it, and any other mode
                // counts as playing.
                bool isTonePlaying = IsBrokenWhenPaused;

                // Start-up branch taken after a setter change.
                if (_wasPlayingToSwitch) {
                    _wasPlayingToSwitch = false;
                    switch (_pulseMode) {
                        case ZenveNo.HardwareControl.Audiometer.PulseMode.SwitchOnThenPulsePerPulseOffTime:
                            // One-shot: on only for a continuous tone while playing. With no
                            // re-arm, it holds until the next change.
                            isOn = _pulseType == PulseType.Continuous && isTonePlaying;
                            break;
                        case ZenveNo.HardwareControl.Audiometer.PulseMode.SwitchOnThenPulsePerPulseOnTime: {
                            // The tone is held for the on time (FullPulse) or the off time. The
                            // next tick takes the else branch, turns the tone off from the stored
                            // on state and does not re-arm.
                            int pulseTime = _toneSwitchMode == ToneSwitchMode.FullPulse ? _pulseOnTime : _pulseOffTime;
                            isOn = isTonePlaying;
                            if (_isToneSwitchPlaying) {
                                RestartPulseTimer(pulseTime);
                            }
                            break;
                        }
                        case ZenveNo.HardwareControl.Audiometer.PulseMode.OnOffPulsing:
                            isOn = isTonePlaying;
                            if (isOn) {
                                RestartPulseTimer(_pulseOnTime);
                            }
                            break;
                        case ZenveNo.HardwareControl.Audiometer.PulseMode.OffOnPulsing:
                            // Starts in the off state and waits the off time before the first on.
                            if (isTonePlaying) {
                                RestartPulseTimer(_pulseOffTime);
                            }
                            isOn = false;
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                } else {
                    // Periodic tick: toggles the previous pulse state, forced off when not
                    // playing. With 500/300 in OnOffPulsing the tone is on 500 ms, off 300 ms, on
                    // 500 ms, and so on.
                    isOn = !_shouldToneSwitchPlay && isTonePlaying;
                    switch (_pulseMode) {
                        case ZenveNo.HardwareControl.Audiometer.PulseMode.OnOffPulsing:
                        case ZenveNo.HardwareControl.Audiometer.PulseMode.OffOnPulsing: {
                            // The next wait is the length of the state just entered: previously on
                            // means now off, so wait the off time.
                            int pulseTime = _shouldToneSwitchPlay ? _pulseOffTime : _pulseOnTime;
                            RestartPulseTimer(pulseTime);
                            break;
                        }
                        case ZenveNo.HardwareControl.Audiometer.PulseMode.SwitchOnThenPulsePerPulseOffTime:
                        case ZenveNo.HardwareControl.Audiometer.PulseMode.SwitchOnThenPulsePerPulseOnTime:
                            break;
                        default:
                            throw new NotSupportedException();
                    }
                }

                switch (_pulseType) {
                    case PulseType.Continuous:
                        if (_shouldToneSwitchPlay != isOn) {
                            _toneSwitchPulseChange(isOn);
                        }
                        break;
                    case PulseType.SingleSidePulse:
                        // In single-side pulsing the pulse counts as on only while AmPulseOn is
                        // set.
                        isOn = isOn && _amPulseOn;
                        // AmPulseChange reports the pulse; ToneSwitchPulseChange reports the tone
                        // itself starting or stopping since the previous tick.
                        if (isTonePlaying && _shouldToneSwitchPlay != isOn) {
                            _amPulseChange(isOn);
                        }
                        if (_amIsOn != isTonePlaying) {
                            _toneSwitchPulseChange(isTonePlaying);
                        }
                        break;
                }

                // Both paths apply the gain curve. Generators with a hardware tone switch also get
                // the output enabled or disabled per state; others always get it enabled.
                if (_toneSignalGenerator.GetGenerator() != null && _toneSignalGenerator.GetGenerator().UsesHardwareToneSwitch()) {
                    DrivePulsingHardware(isOn, isTonePlaying);
                    ApplyMagnitudesToSignalGenerator(isOn, isTonePlaying);
                } else {
                    DrivePulsingSoftware();
                    ApplyMagnitudesToSignalGenerator(isOn, isTonePlaying);
                }

                // Saved for the next tick's transition checks.
                _amIsOn = isTonePlaying;
                _shouldToneSwitchPlay = isOn;
                _pulseChangeFinished.Reset();
            }
        }

        private void DrivePulsingHardware(bool isPulseOn, bool isTonePlaying) {
            // Disables the output when the tone has just stopped while the pulse is on.
            if (_amIsOn && !isTonePlaying && isPulseOn) {
                SetTrackToDefaultEnvelopes();
            }
            PulseType temp = _pulseType;
            switch (temp) {
                case PulseType.Continuous:
                    if (isPulseOn) {
                        DrivePulsingSoftware();
                    } else {
                        SetTrackToDefaultEnvelopes();
                    }
                    break;
                case PulseType.SingleSidePulse:
                    if (isTonePlaying) {
                        DrivePulsingSoftware();
                    } else {
                        SetTrackToDefaultEnvelopes();
                    }
                    break;
                default:
                    throw new NotSupportedException();
            }
        }

        private void ApplyMagnitudesToSignalGenerator(bool isPulseOn, bool isTonePlaying) {
            double[] magnitudes = GetSignalMagnitudes(isPulseOn, isTonePlaying);
            if (magnitudes == null) {
                // No transition: when muted and not playing, the gain is forced to 0.
                if (_mute && !isTonePlaying) {
                    _toneSignalGenerator.Gain = 0;
                }
                return;
            }

            lock(_toneSignalGenerator) {
                var signalMagnitudes = _toneSignalGenerator.GetGainCurve();
                if (signalMagnitudes != null) {
                    // Compares the current curve's first value with the target's last value. If
                    // they are equal, the generator is already there, so a flat curve replaces the
                    // ramp: 0 selects all zeros, and any other value selects all ones.
                    var lastSigValue = signalMagnitudes[0];
                    var lastMagICareAbout = magnitudes[magnitudes.Length - 1];
                    if (lastSigValue == lastMagICareAbout) {
                        magnitudes = lastSigValue == 0 ? _offAttenArray : _onAttenArray;
                    }
                }
                _toneSignalGenerator.SetGainCurve(magnitudes);
            }
        }

        /// <summary>
        /// Enables the output, looking up and caching the channel on first use.
        /// </summary>
        private void DrivePulsingSoftware() {
            if (_controlInterface == null) {
                _controlInterface = (MagnumOutputChannel)_driver.GetControlInterface<IOutputControl>()[_controlInterfaceIndex];
            }

            _controlInterface.SetOutputEnabled(true);
        }

        /// <summary>
        /// Disables the output, using the same cached channel lookup.
        /// </summary>
        private void SetTrackToDefaultEnvelopes() {
            if (_controlInterface == null) {
                _controlInterface = (MagnumOutputChannel)_driver.GetControlInterface<IOutputControl>()[_controlInterfaceIndex];
            }
            _controlInterface.SetOutputEnabled(false);
        }

        private bool IsBrokenWhenPaused {
            get {
                switch (_toneSwitchMode) {
                    case ToneSwitchMode.FullPulse:
                        return _isToneSwitchPlaying;
                    case ToneSwitchMode.HalfPulse:
                        return !_isToneSwitchPlaying;
                    default:
                        return true;
                }
            }
        }

        private double[] GetSignalMagnitudes(bool isTonePulsing, bool isTonePlaying) {
            // A tone that just stopped while the pulse was on gets the full fall to 0.
            if (_amIsOn && !isTonePlaying && isTonePulsing) {
                return _amOffEnvelope;
            }

            // The pulse state changed: continuous tones use the full 0-to-1 curves, and
            // single-side pulses use the attenuated ones.
            if (_shouldToneSwitchPlay != isTonePulsing) {
                switch (_pulseType) {
                    case PulseType.Continuous:
                        return isTonePulsing ? _amOnEnvelope : _amOffEnvelope;
                    case PulseType.SingleSidePulse:
                        return isTonePulsing ? _amOnEnvelopeMagnitudeArray : _amOffEnvelopeMagnitudeArray;
                    default:
                        throw new NotSupportedException();
                }
            }

            // Null means no transition, and the caller leaves the current curve in place.
            return null;
        }

        /// <summary>
        /// A period of -1 makes the timer one-shot, so every interval is re-armed explicitly.
        /// Callers check _pulseTimer for null under the lock first.
        /// </summary>
        private void RestartPulseTimer(int pulseTime) {
            _pulseTimerPending = true;
            _pulseTimer.Change(pulseTime, -1);
        }
        #endregion
    }
}
