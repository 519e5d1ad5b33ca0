/*
 * Runs the devices in Measurements one after another as a single measurement, with CurrentIndex
 * marking the step in progress; derived classes fill the array. Start claims the measurement
 * logic, resets the index and starts the first step. Each device end arrives in OnEndMeasurement,
 * which advances the index and either finishes the whole sequence or hands off to MeasurementEnded
 * to start the next step. For a two-entry array, step 0 ending with 0 moves the index to 1 and
 * starts step 1; step 1 ending moves it to 2, equal to the length, and the sequence ends with 0.
 */
using System;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware;
using ZenveNo.HardwareControl.HitRem;
using HitRemMeasurement;
using RGcISo0peWOKE2NTT8;

namespace Measurement.Sequencing
{
    abstract class SequencedMeasurement : HitRemMeasurementBase
    {
        protected ZenveNo.HardwareControl.HitRem.IMeasurement[] Measurements;

        protected int CurrentIndex = 0;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SequencedMeasurement(ZenveNo.HitRemCore.MainHitRemLogic hitRemLogic)
            : base(hitRemLogic)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void Start()
        {
            // The request fails when another measurement is active; the exception names both that
            // measurement and this one.
            if (!MainLogic.MeasurementLogic.RequestStart((ZenveNo.GeneralHardware.IMeasurement)this))
            {
                throw new MeasurementRunningException(MainLogic.MeasurementLogic.ActiveMeasurement, (ZenveNo.GeneralHardware.IMeasurement)this);
            }
            try
            {
                // With an empty Measurements array the first indexing throws, which is handled
                // below like any other start failure.
                CurrentIndex = 0;
                StartCurrentMeasurement();
                // IsRunning is set only once the first step has started without throwing.
                IsRunning = true;
            }
            catch (Exception)
            {
                // This override sees a non-zero result and passes it straight to the base before
                // the exception is rethrown.
                MeasurementEnded(-1);
                throw;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override void MeasurementEnded(int result)
        {
            if (result != 0)
            {
                base.MeasurementEnded(result);
                return;
            }
            // Once every step has run, a success result finishes the sequence instead of starting
            // another step.
            if (CurrentIndex >= Measurements.Length)
            {
                base.MeasurementEnded(0);
                return;
            }
            try
            {
                StartCurrentMeasurement();
            }
            catch (Exception)
            {
                // A failure while starting a later step ends the whole sequence with -1 instead of
                // propagating the exception.
                base.MeasurementEnded(-1);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal override void OnEndMeasurement(int result)
        {
            CurrentIndex++;
            // Any non-zero result stops the sequence at once and skips the remaining steps.
            if (CurrentIndex == Measurements.Length || result != 0)
            {
                base.OnEndMeasurement(result);
            }
            else
            {
                MeasurementEnded(result);
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void StartCurrentMeasurement()
        {
            int startIndex = CurrentIndex;
            MeasurementDevice = Measurements[CurrentIndex];
            // A null entry counts as an immediate successful end, which advances the index and
            // goes on to the next step.
            if (MeasurementDevice == null)
            {
                OnEndMeasurement(0);
                return;
            }
            SetupMeasurement();
            foreach (IAuxiliaryChannel channel in AuxiliaryChannels)
            {
                channel.Setup();
            }
            foreach (IAuxiliaryChannel channel in AuxiliaryChannels)
            {
                channel.Start();
            }
            // If setup or an auxiliary channel ended the step during the calls above, CurrentIndex
            // has already moved on and this device is not started.
            if (startIndex == CurrentIndex)
            {
                MeasurementDevice.Start();
            }
        }
    }
}
