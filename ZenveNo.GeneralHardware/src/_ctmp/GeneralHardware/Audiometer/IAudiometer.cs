namespace ZenveNo.GeneralHardware.Audiometer
{
    /// <summary>The audiometer measurement: two virtual channels with talk back, talk forward and monitoring.</summary>
    public interface IAudiometer
    {
        IVirtualChannel VirtualChannel1 { get; }
        IVirtualChannel VirtualChannel2 { get; }
        void Start();
        void Stop();
        bool Running { get; }
        ITalkBack TalkBack { get; }
        ITalkForward TalkForward { get; }
        ITalkForward TalkForwardIntercom { get; }
        IMonitorOutput AssistantMonitorOutput { get; }
        event PatientResponseDelegate OnPatientResponse;
    }
}
