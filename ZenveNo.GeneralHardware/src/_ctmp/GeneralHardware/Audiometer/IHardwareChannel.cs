namespace ZenveNo.GeneralHardware.Audiometer
{
    /// <summary>The output side of a virtual channel.</summary>
    public interface IHardwareChannel
    {
        OutputTransducer Output { get; set; }
        ExtendedRangeMode ExtendedRangeMode { get; }
        double MinLevel { get; }
        double MaxLevel { get; }
        event SoundChangeDelegate SoundChange;
        event VuMeterDelegate VuMeterData;
    }
}
