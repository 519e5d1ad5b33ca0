/*
 * Equivalent input noise measured from StartFrequency to StopFrequency in Resolution steps; tone
 * and silent results have their own events beside NewMeasurement.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Equivalent input noise over a frequency sweep.</summary>
    public interface IEqInputNoiseSweptMeasurement : IHitRemBase
    {
        int StartFrequency { get; set; }
        int StopFrequency { get; set; }
        /// <summary>
        /// Its value is the number of steps per octave, so OctaveStep1_24 gives 24.
        /// </summary>
        SweepResolution Resolution { get; set; }
        int SilentTime { get; set; }
        event FrequencyMeasurementDelegate NewMeasurement;
        event FrequencyMeasurementDelegate NewToneMeasurement;
        event EqInputNoiseSweptMeasurementDelegate NewSilentMeasurement;
    }
}
