using System;
using App.Hardware.SignalControl;
using ZenveNo.HardwareControl.Hardware;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators
{
    /// <summary>
    /// Signal Generator Interface
    /// </summary>
    public abstract class SignalGenerator
    {
        /// <summary>
        /// Shared by every generator; a change affects the block length of all of them and the sine
        /// phase arithmetic.
        /// </summary>
        internal static int BufferSize = 2048;
        #region Private fields
        /// <summary>
        /// A fixed seed means every generator repeats the same noise sequence from construction
        /// onward.
        /// </summary>
        private Random random;
        private MagnumSignalControl signalControl;
        #endregion

        #region Properties
        internal MagnumSignalControl GetSource() => signalControl;

        internal void SetSource(MagnumSignalControl value)
        {
            // Swaps the FrequencyChanged subscription under the lock, so the old source never
            // keeps calling into this generator.
            lock (this)
            {
                if (signalControl != null)
                {
                    signalControl.FrequencyChanged -= OnFrequencyChanged;
                }

                signalControl = value;

                if (signalControl != null)
                {
                    // Frequency changes from the source reach the virtual Frequency setter through
                    // OnFrequencyChanged.
                    signalControl.FrequencyChanged += OnFrequencyChanged;
                }
            }
        }

        /// <summary>
        /// If the signal type has a length, set it here,
        /// -1 means infinite
        /// </summary>
        public virtual int DataCount => -1;

        /// <summary>
        /// Returns the number of packages in the buffer.
        /// This can be adjusted for a signalgenerator for a smooth signal.
        /// </summary>
        public virtual int MaxNumberOfPackages => 10;
        #endregion

        public abstract double[] Generate();
        public virtual void Reset()
        {
        }

        /// <summary>
        /// Method to set an input channel, currently used in Receiver
        /// </summary>
        public virtual IInput InputChannel { set { } }

        /// <summary>
        /// Sets the frequency of the signal
        /// </summary>
        public virtual int Frequency { set { } }

        /// <summary>
        /// The channel master channel. A signal can only have 1 master. All other signals are followers without a signal.
        /// This property is only used in the recorders.
        /// </summary>
        public virtual int MasterChannel { set { } }

        /// <summary>
        /// Modulates the signal
        /// </summary>
        /// <param name="warbleFrequency">Frequency to modulate with</param>
        /// <param name="warbleIntensity">Amount of modulation</param>
        public virtual void ApplyWarble(double warbleFrequency, double warbleIntensity)
        {
        }

        /// <summary>
        /// Used to adjust the signalgenerator for variablesamplingrate.
        /// </summary>
        /// <param name="bufferCount">The number of times the buffersize changed.</param>
        internal virtual void AdvanceBuffers(int bufferCount)
        {
        }

        /// <summary>
        /// Generates white noise and returns it for use with noise filters.
        /// </summary>
        /// <param name="gain">The gain to apply to the noise.</param>
        /// <returns>An array of normalized white noise data.</returns>
        protected internal double[] GenerateWhiteNoise(double gain)
        {
            var buffer = new double[BufferSize];

            // Each sample lies uniformly in [-gain, gain); for example a gain of 0.5 gives values
            // in [-0.5, 0.5).
            for (var i = 0; i < BufferSize; i++)
            {
                buffer[i] = gain * ((2 * random.NextDouble()) - 1);
            }

            return buffer;
        }

        private void OnFrequencyChanged(int frequency)
        {
            // Generators that ignore frequency inherit the empty setter, so this call has no
            // effect for them.
            this.Frequency = frequency;
        }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        protected SignalGenerator()
        {
            random = new Random(1234567);
        }
        #endregion

        /// <summary>
        /// Determines wether the signal manages its own tonetimes and crossfades.
        /// </summary>
        /// <returns></returns>
        public virtual bool UsesHardwareToneSwitch()
        {
            return false;
        }
    }
}
