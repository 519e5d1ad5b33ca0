/*
 * Simulates an RMS measurement at three frequencies. Per timed step it emits a pair of levels
 * derived from inputLevel, sharing one random jitter, until measurementCount steps are done and
 * continuous is clear.
 */
using System;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware;
using ZenveNo.HitRemCore.Simulation;
using HitRemMeasurements;

namespace RmsMeasurements
{
    internal class RmsMeasurement : HitRemMeasurementBase, ITripleFrequencyMeasurement
    {
        #region HitRemBase

        public RmsMeasurement(MainHitRemLogic logic) : base(logic)
        {
            SetDefaults();
        }

        internal override MeasurementType MeasurementType
        {
            get { return MeasurementType.Rms | MeasurementType.Simple | MeasurementType.TripleFrequency; }
        }

        public override Type GetInterfaceType
        {
            get { return typeof(ITripleFrequencyMeasurement); }
        }

        public override bool GetFeatureSupported(string featureID)
        {
            return base.GetFeatureSupported(featureID);
        }

        protected override void SetDefaults()
        {
            base.SetDefaults();

            // Defaults for the three frequencies. frequency belongs to the base class, the other
            // two to this class.
            frequency = 1000;
            Frequency2 = 1600;
            Frequency3 = 2500;
        }

        protected override void DoMeasurement()
        {
            base.DoMeasurement();

            int MeasureTime = 50;
            double time = 0;
            do
            {
                for (int i = 0; i < measurementCount; i++)
                {
                    // Steps are paced 50 apart on a simulated clock that keeps running across
                    // continuous passes. A false return skips MeasurementEnded.
                    if (!WaitForDelay((int)time)) return;

                    double baseValue1 = inputLevel;
                    double baseValue2 = inputLevel + 40.0;

                    if (NewMeasurement != null)
                    {
                        // One random change moves both values, the second twice as much, e.g. with
                        // inputLevel -20 and change 0.5 the pair is -19.5 and 21. No random number
                        // is drawn while nothing subscribes.
                        double change = NextRandomDouble(-1, 1);
                        baseValue1 += change;
                        baseValue2 += 2.0 * change;
                        NewMeasurement(baseValue1, baseValue2);
                    }
                    time += MeasureTime;
                }
            } while (continuous);
            MeasurementEnded();
        }

        #endregion

        #region ITripleFrequencyMeasurement Members

        public int Frequency2 { get; set; }

        public int Frequency3 { get; set; }

        public event SimpleMeasurementDelegate NewMeasurement;
        #endregion
    }
}
