/*
 * Plays data from the wave-file control through a registration Guid that exists only while the
 * generator is enabled. SetEnabled swaps that registration, and Generate and DataCount read
 * through it while enabled. When disabled, Generate returns a zero-filled buffer and DataCount
 * reports 0 rather than the base class's -1. Dispose unregisters the current Guid.
 */
using System;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;
using wJSPqcfJGUCovV0GNOw;

namespace RegisteredDataGenerators
{
    class RegisteredDataGenerator : SignalGenerator, IDisposable
    {
        private readonly wJSPqcfJGUCovV0GNOw.IWaveFileControl memoryStick;
        private Guid registration = Guid.Empty;
        private readonly int registrationIndex;
        private bool enabled;

        public RegisteredDataGenerator(int registration, wJSPqcfJGUCovV0GNOw.IWaveFileControl memoryStick)
        {
            this.memoryStick = memoryStick;
            this.registrationIndex = registration;
        }

        #region Generate
        public override double[] Generate()
        {
            return enabled ? memoryStick.GetData(registration) : new double[BufferSize];
        }
        #endregion

        #region Registration
        public int GetIndex() => registrationIndex;
        #endregion

        #region Dispose
        public void Dispose()
        {
            memoryStick.Unregistre(registration);
        }
        #endregion

        #region Enabled
        internal bool GetEnabled() => enabled;

        internal void SetEnabled(bool value)
        {
            // Any earlier registration is released first, so enabling twice ends with one fresh
            // Guid and disabling leaves Guid.Empty.
            if (registration != Guid.Empty)
            {
                memoryStick.Unregistre(registration);
            }

            registration = value ? memoryStick.Registre(registrationIndex == 0) : Guid.Empty;
            enabled = value;
        }
        #endregion

        #region DataCount
        public override int DataCount
            => enabled ? memoryStick.GetDataCount(registration) : 0;
        #endregion

        /// <summary>
        /// Passes the other generator's registration first and this one's second.
        /// </summary>
        public void SyncFrom(RegisteredDataGenerator recorder)
        {
            memoryStick.SyncData(recorder.registration, registration);
        }

        public Guid GetRegistrationId() => registration;
    }
}
