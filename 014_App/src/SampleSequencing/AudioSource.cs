using ZenveNo.HardwareControl.Hardware;
using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;

namespace SampleSequencing
{
    /// <summary>
    /// A generated or recorded signal played through the wave file control: its level, the gain to
    /// play it with, its samples and the handler that fills the play buffers.
    /// </summary>
    internal abstract class AudioSource
    {
        public abstract void Reset();

        public abstract double GetLevel(SignalType signal);

        public abstract double GetGain(SignalType signal);

        public abstract RequestSoundDelegate GetSoundRequest();

        public abstract double[] GetSamples(SignalType signal);
    }
}
