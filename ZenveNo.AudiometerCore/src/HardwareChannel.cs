/*
 * Gives one output side of a VirtualChannel to the outside. Setting Output stores it and has the
 * owner apply its state again, while the extended-range mode, level range and maximum levels are
 * read from the owner on every access. The owner raises the sound and VU events through the
 * internal Raise methods.
 */
using System.Collections.Generic;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The output side of a virtual channel: the transducer and the level range it gives.
    /// </summary>
    internal class HardwareChannel : IHardwareChannel
    {
        private readonly VirtualChannel owner;
        private OutputTransducer output = OutputTransducer.None;

        public HardwareChannel(VirtualChannel owner)
        {
            this.owner = owner;
        }

        public OutputTransducer Output
        {
            get { return output; }
            set
            {
                output = value;
                // Apply runs after the field is set so that it sees the new output. It runs even
                // when the value has not changed.
                owner.Apply();
            }
        }

        public ExtendedRangeMode ExtendedRangeMode
        {
            get { return owner.ExtendedRangeMode; }
        }

        public double MinLevel
        {
            get { return owner.MinLevel; }
        }

        public double MaxLevel
        {
            get { return owner.MaxLevel; }
        }

        public IEnumerable<LevelInfo> MaxLevels
        {
            get { return owner.GetMaxLevels(); }
        }

        public event SoundChangeDelegate SoundChange;

        public event VuMeterDelegate VuMeterData;

        internal void RaiseSoundChange(bool soundOn)
        {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a NullReferenceException.
            SoundChangeDelegate handler = SoundChange;
            if (handler != null)
                handler(soundOn);
        }

        internal void RaiseVuMeterData(double level)
        {
            VuMeterDelegate handler = VuMeterData;
            if (handler != null)
                handler(level);
        }
    }
}
