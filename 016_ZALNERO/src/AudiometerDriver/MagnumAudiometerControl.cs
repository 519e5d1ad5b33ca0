/*
 * Exposes one hardware connection as an audiometer with two tone channels, two monitors, a
 * talk-back control and two analog inputs, all built in the constructor on the same hardware
 * object. Patient-response messages from the hardware come in through a receiver registered on the
 * inherited Comm and are re-raised as the OnPatientResponse event. Dampening changes from either
 * analog input are forwarded through InputDampningChanged. The remaining members are fixed
 * capability tables: supported outputs, transducer types, filter support per transducer and
 * signal, and free-field counts.
 */
using System.Runtime.CompilerServices;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.HardwareControl.Audiometer;
using Common = ZenveNo;
using Magnum = ZALNERO.Magnum;

namespace AudiometerDriver {
    internal class MagnumAudiometerControl : Magnum.Hardware.MagnumHardwareControl.CommunicationUser, IAudiometerControl {

        /// <summary>
        /// Always holds exactly two channels after construction, so NumberOfAudiometerChannels is 2
        /// and valid indexes are 0 and 1.
        /// </summary>
        private readonly IAudiometerChannel[] channels;
        private readonly Magnum.Hardware.MagnumHardwareControl.HardwareControl hardwareControl;

        private IMonitorControl monitor1;

        private IMonitorControl monitor2;

        private ITalkBackControl talkBack;

        private IAudiometerInput[] analogInputs;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MagnumAudiometerControl(Magnum.Hardware.MagnumHardwareControl.HardwareControl hardware, bool useAlternativeChannels) : base(hardware) {
            hardwareControl = hardware;
            // The two branches build different channel classes: the alternative class gets only
            // the hardware, while the standard class also gets the channel number 0 or 1.
            if(useAlternativeChannels) {
                this.channels = new IAudiometerChannel[2] { new AudiometerControl2.AudiometerChannel(hardware), new AudiometerControl2.AudiometerChannel(hardware) };
            } else {
                this.channels = new IAudiometerChannel[2] { new AudiometerControl.AudiometerChannel(hardware, 0), new AudiometerControl.AudiometerChannel(hardware, 1) };
            }

            Monitor1 = new MonitorControls.MonitorControl(hardware, 0);
            Monitor2 = new MonitorControls.MonitorControl(hardware, 1);
            TalkBack = new TalkBackControls.TalkBackControl(hardware);

            // Sized at two, to match the inputs 0 and 1 created below.
            AnalogInputs = new IAudiometerInput[2];

            // Command 5121 is routed to OnPatientResponseEvent. Comm comes from the base class,
            // which is constructed on the same hardware before this body runs.
            Comm.SetEventReceiver(5121, new Common.StandardCommunication.NewEventDelegate(OnPatientResponseEvent));

            AnalogInputs[0] = new Magnum.Hardware.MagnumHardwareControl.Audiometer.AudiometerInput(hardware, 0);
            // Both inputs share one handler; the input number reaches subscribers from the input's
            // own event argument, not from the array slot.
            AnalogInputs[0].InputDampningChanged += OnAnalogInputDampningChanged;
            AnalogInputs[1] = new Magnum.Hardware.MagnumHardwareControl.Audiometer.AudiometerInput(hardware, 1);
            AnalogInputs[1].InputDampningChanged += OnAnalogInputDampningChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAnalogInputDampningChanged(double dampning, int input) {
            if(this.InputDampningChanged != null) {
                this.InputDampningChanged.Invoke(dampning, input);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPatientResponseEvent(ushort command, Common.StandardCommunication.Parameters parameters, System.IO.Stream stream, int length) {
            // The parameter byte is read before the subscriber check, so it is consumed even when
            // nobody listens. The byte is cast straight to the enum, so a value with no named
            // member still passes through.
            Common.GeneralHardware.Audiometer.PatientResponse response = (Common.GeneralHardware.Audiometer.PatientResponse)parameters.ReadByte();
			if (OnPatientResponse == null) {
				return;
			}
            this.OnPatientResponse(response);
        }

        public int NumberOfAudiometerChannels {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.channels.Length;
            }
        }

        public IAudiometerChannel this[int index] {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Indexes other than 0 or 1 throw IndexOutOfRangeException from the array.
                return this.channels[index];
            }
        }

        public IMonitorControl Monitor1 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.monitor1;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set {
                this.monitor1 = value;
            }
        }

        public IMonitorControl Monitor2 {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.monitor2;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set {
                this.monitor2 = value;
            }
        }

        public Common.GeneralHardware.Audiometer.IMonitorOutput MonitorOutput {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Always returns null, so this control supplies no monitor output object.
                return null;
            }
        }

        public Common.GeneralHardware.Audiometer.IMonitorOutput AssistantMonitorOutput {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Always returns null, like MonitorOutput.
                return null;
            }
        }

        public ITalkBackControl TalkBack {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.talkBack;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set {
                this.talkBack = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IVuMeter NewVuMeter() {
            // Each call creates a separate VU meter source on the shared hardware; callers own the
            // instances they ask for.
            return new VuMeters.VuMeterSource(this.hardwareControl);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSynchronousToneSwitch(bool toneSwitch, params int[] indexes)
        {
            // An empty index list changes nothing. A repeated index just sets the same value
            // again. Channels before a bad index are already switched when the exception is
            // thrown.
            foreach (int index in indexes)
            {
                this.channels[index].ToneSwitch.ToneSwitch = toneSwitch;
            }
        }

        public IAudiometerInput[] AnalogInputs {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return this.analogInputs;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set {
                this.analogInputs = value;
            }
        }

        public System.Collections.Generic.IEnumerable<Common.GeneralHardware.Audiometer.OutputTransducer> SupportedOutputs {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // An iterator: the nine values, None included, are produced again on each
                // enumeration rather than stored.
                yield return Common.GeneralHardware.Audiometer.OutputTransducer.None;
                yield return Common.GeneralHardware.Audiometer.OutputTransducer.HP_1;
                yield return Common.GeneralHardware.Audiometer.OutputTransducer.HP_2;
                yield return Common.GeneralHardware.Audiometer.OutputTransducer.HPO_1;
                yield return Common.GeneralHardware.Audiometer.OutputTransducer.HPO_2;
                yield return Common.GeneralHardware.Audiometer.OutputTransducer.HPO_3;
                yield return Common.GeneralHardware.Audiometer.OutputTransducer.CHA_1;
                yield return Common.GeneralHardware.Audiometer.OutputTransducer.S_1;
                yield return Common.GeneralHardware.Audiometer.OutputTransducer.S_2;
                yield break;
            }
        }

        public System.Collections.Generic.IEnumerable<Common.GeneralHardware.Audiometer.Calibration.TransducerType> SupportedTypes {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Lists thirteen transducer types, again produced lazily on each enumeration.
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.HDA200;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.TDH39;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.Telephonics;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.ER3A;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.ER3C;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.ER3t;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.ER5c;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.B71;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.SoundfieldFullRange;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.Mono;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.Bilateral;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.S14;
                yield return Common.GeneralHardware.Audiometer.Calibration.TransducerType.S14_RETSPL;
                yield break;
            }
        }

        public event PatientResponseDelegate OnPatientResponse;

        public event Common.HardwareControl.Audiometer.InputDampningChangedDelegate InputDampningChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool GetSupportsFilter(Common.GeneralHardware.Audiometer.Calibration.TransducerType transducerType, Common.GeneralHardware.Audiometer.SignalType signalType, Common.HardwareControl.Audiometer.FilterType filterType) {
            // A missing filter is accepted for any transducer and signal, before the tables below
            // are checked.
            if(filterType == Common.HardwareControl.Audiometer.FilterType.None) {
                return true;
            }
            // Only the six listed transducers can take a filter. For example, HDA200 with the Low
            // filter falls to the default case and returns false.
            switch(transducerType) {
            case Common.GeneralHardware.Audiometer.Calibration.TransducerType.TDH39:
            case Common.GeneralHardware.Audiometer.Calibration.TransducerType.Telephonics:
            case Common.GeneralHardware.Audiometer.Calibration.TransducerType.HDA300:
            case Common.GeneralHardware.Audiometer.Calibration.TransducerType.B71:
            case Common.GeneralHardware.Audiometer.Calibration.TransducerType.ER5c:
            case Common.GeneralHardware.Audiometer.Calibration.TransducerType.S14:
                switch(signalType) {
                // Warble and swept signals accept only the Low filter. For example, TDH39 with
                // WarbleTone and Low returns true, but any other filter returns false.
                case Common.GeneralHardware.Audiometer.SignalType.WarbleTone:
                case Common.GeneralHardware.Audiometer.SignalType.Swept:
                    return filterType == Common.HardwareControl.Audiometer.FilterType.Low;
                // These three signal types accept every filter on the listed transducers.
                case Common.GeneralHardware.Audiometer.SignalType.FrequencyModulatedTone:
                case Common.GeneralHardware.Audiometer.SignalType.SpeechNoise:
                case Common.GeneralHardware.Audiometer.SignalType.SAM:
                    return true;
                // Signal types not listed, for example a plain tone, break out to the false result
                // at the end.
                default:
                    break;
                }
                break;
            default: break;
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int CountSupportedFreeField(Common.GeneralHardware.Audiometer.Calibration.TransducerType transducerType) {
            // SoundfieldFullRange and S14 report 2. Every other transducer, including the other
            // supported types, reports 0.
            switch(transducerType) {
            case Common.GeneralHardware.Audiometer.Calibration.TransducerType.SoundfieldFullRange:
            case Common.GeneralHardware.Audiometer.Calibration.TransducerType.S14:
                return 2;
            }
            return 0;
        }

	}
}
