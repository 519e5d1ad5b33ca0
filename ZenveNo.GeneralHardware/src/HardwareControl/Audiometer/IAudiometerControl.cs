/*
 * Audiometer side of the hardware: channels by index with their count in
 * NumberOfAudiometerChannels, two monitors and two monitor outputs, talk back, VU meters, analog
 * inputs, and queries for supported transducers and filters.
 */
using System.Collections.Generic;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZenveNo.HardwareControl.Audiometer
{
    /// <summary>The audiometer part of the hardware: its channels, monitors, talk back and inputs.</summary>
    public interface IAudiometerControl
    {
        int NumberOfAudiometerChannels { get; }
        IAudiometerChannel this[int index] { get; }
        IMonitorControl Monitor1 { get; }
        IMonitorControl Monitor2 { get; }
        IMonitorOutput MonitorOutput { get; }
        IMonitorOutput AssistantMonitorOutput { get; }
        ITalkBackControl TalkBack { get; }
        IVuMeter NewVuMeter();
        /// <summary>
        /// Sets one tone switch state for all the given channel indexes in a single call.
        /// </summary>
        void SetSynchronousToneSwitch(bool toneSwitch, params int[] indexes);
        IAudiometerInput[] AnalogInputs { get; }
        IEnumerable<OutputTransducer> SupportedOutputs { get; }
        IEnumerable<TransducerType> SupportedTypes { get; }
        int CountSupportedFreeField(TransducerType transducerType);
        /// <summary>
        /// FilterType is a flags enum, so filterType may combine several filters; signalType is the
        /// Audiometer SignalType, not the HitRem one.
        /// </summary>
        bool GetSupportsFilter(TransducerType transducerType, ZenveNo.GeneralHardware.Audiometer.SignalType signalType, FilterType filterType);
        event PatientResponseDelegate OnPatientResponse;
    }
}
