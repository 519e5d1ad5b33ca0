/*
 * Callback signatures for sound state, VU and microphone levels, and patient response button
 * events.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public delegate void SoundChangeDelegate(bool soundOn);

    public delegate void VuMeterDelegate(double level);

    public delegate void MicLevelChangedDelegate(double level);

    public delegate void PatientResponseDelegate(PatientResponse response);
}
