using System.Collections.Generic;

namespace ZenveNo.GeneralHardware.Audiometer
{
    /// <summary>The audiometer measurement: two virtual channels with talk back, talk forward and monitoring.</summary>
    public interface IAudiometer : IMeasurement
    {
        IVirtualChannel VirtualChannel1 { get; }
        IVirtualChannel VirtualChannel2 { get; }
        IEnumerable<OutputTransducer> SupportedOutputs { get; }
        IEnumerable<SignalType> SupportedSignals { get; }
        IEnumerable<int> GetCalibratedFrequencies(OutputTransducer output, SignalType signalType, FilterType filterType);
        bool GetSupportsLinear(OutputTransducer output, SignalType signalType);
        bool GetSupportsEquivalentFreeField(OutputTransducer output, SignalType signalType);
        void SetInputCalibration(SignalType signalType, double level);
        /// <summary>Plays wave data (a speech fragment) on the channels whose signal is a wave file; returns when it has played or StopWave ends it.</summary>
        void PlayWave(byte[] waveData);
        void StopWave();
        FreeFieldMode FreeFieldMode { get; set; }
        double WarbleFrequency { get; set; }
        ITalkBack TalkBack { get; }
        ITalkForward TalkForward { get; }
        ITalkForward TalkForwardIntercom { get; }
        IAudiometerMonitor Monitor1 { get; }
        IMonitorOutput AssistantMonitorOutput { get; }
        event PatientResponseDelegate OnPatientResponse;
    }
}
