/*
 * Runs a HitRem measurement repeatedly: Start resets the pass counter and starts the first pass
 * through the base class, and each MeasurementEnded either starts the next pass or, after
 * repetitionCount passes, releases the coordinator.
 */
using System;
using System.Runtime.CompilerServices;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore.Simulation;
using HitRemMeasurements;

namespace RepeatingMeasurements
{
    abstract class RepeatingMeasurement : HitRemMeasurementBase
    {
        protected int repetitionIndex;
        protected int repetitionCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RepeatingMeasurement(MainHitRemLogic mainLogic)
            : base(mainLogic)
        {
            //init of basic variables
            repetitionCount = 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Start()
        {
            // Checked here and again in base.Start, so the coordinator is asked twice for the
            // first pass.
            if (!hitRemLogic.MeasurementLogic.RequestStart(this))
            {
                throw new MeasurementRunningException(hitRemLogic.MeasurementLogic.ActiveMeasurement, this);
            }
            repetitionIndex = 0;
            try
            {
                DoMeasurementWithTreatment();
                isRunning = true;
            }
            catch (Exception ex)
            {
                // A failed first pass releases the coordinator and raises EndMeasurement with -1
                // before the exception reaches the caller.
                FinishMeasurement(-1);
                throw ex;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void MeasurementEnded()
        {
            repetitionIndex++;
            // With repetitionCount 3, passes run at index 0, 1 and 2; the third end makes the
            // index 3 and stops without raising EndMeasurement.
            if (repetitionIndex == repetitionCount)
            {
                isRunning = false;
                hitRemLogic.MeasurementLogic.StopMeasurement(this);
                return;
            }

            try
            {
                DoMeasurementWithTreatment();
            }
            catch (Exception)
            {
                FinishMeasurement(-1);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DoMeasurementWithTreatment()
        {
            base.Start();
        }
    }
}
