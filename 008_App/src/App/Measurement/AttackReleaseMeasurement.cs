/*
 * Runs an attack/release level measurement and turns the device's streamed readings into averaged
 * left and right levels over time. The caller sets the levels, timings and point count, then
 * SetupMeasurement sends them to the device and registers OnNewResult for result events. Each
 * event adds one time point to a running mean that spans repeated sweeps. The mean is converted to
 * a logarithmic level and passed to NewMeasurement. MeasurementEnded unregisters the event
 * receiver.
 */
using System;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.StandardCommunication;
using ZenveNo.GeneralHardware.HitRem;
using Hardware.DacControl;
using Measurement.Core;

namespace App.Measurement
{
    class AttackReleaseMeasurement : MeasurementBase, IAttackReleaseMeasurement
    {
        private double lowLevel; // dB FS
        private double highLevel; // dB FS
        private int preStimulusTime = 0; // ms
        private int measurementTime = 0; // ms
        /// <summary>
        /// Sets the length of the averaging arrays and is sent to the device, minus one, as the
        /// moving-average count.
        /// </summary>
        private int measurePoints = 500;
        private AttackReleaseMeasurementDelegate newMeasurement; // dB SPL
        private double[] averageLeft; // dB SPL (raw value not logarithmic but linear)
        private double[] averageRight; // dB SPL (raw value not logarithmic but linear)
        /// <summary>
        /// Position within the current sweep. It is reset when a point with time zero arrives.
        /// </summary>
        private int sampleIndex = 0;
        /// <summary>
        /// Number of sweeps seen so far. It is the divisor of the running mean.
        /// </summary>
        private int numberOfSamples = 0;

        public AttackReleaseMeasurement(DacController dacController)
            : base(dacController, ZALNERO.Thor.Common.HardwareControl.MeasuringType.AttackRelease)
        {
        }

        #region IAttackReleaseMeasurement Members

        public double LowLevel
        {
            get { return lowLevel; }
            set { lowLevel = value; }
        }

        public double HighLevel
        {
            get { return highLevel; }
            set { highLevel = value; }
        }

        public int PreStimulusTime
        {
            get { return preStimulusTime; }
            set { preStimulusTime = value; }
        }

        public int MeasurementTime
        {
            get { return measurementTime; }
            set { measurementTime = value; }
        }

        public int MeasurePoints
        {
            get { return measurePoints; }
            set
            {
                // Accepts 0 through 2000 inclusive. A value of 0 would send -1 to the device and
                // allocate empty arrays, so OnNewResult would then ignore every point.
                if (value > 2000 || value < 0)
                    throw new ArgumentOutOfRangeException(Text.MeasurepointsOutOfRange);

                measurePoints = value;
            }
        }

        public AttackReleaseMeasurementDelegate NewMeasurement
        {
            get { return newMeasurement; }
            set { newMeasurement = value; }
        }

        #endregion

        protected override void SetupMeasurement()
        {
            // Levels are sent as hundredths in a short, so -20.5 dB FS becomes -2050. The two
            // times follow in milliseconds.
            CommandBus.SendCommand(CommandCode.AudAdjMovingAverageNum, measurePoints - 1);

            Parameters parameters = new Parameters();
            parameters.Write<short>(lowLevel * 100);
            parameters.Write<short>(highLevel * 100);
            parameters.Write(measurementTime);
            parameters.Write(preStimulusTime);
            CommandBus.SendCommand(CommandCode.AudAdjSetSwitch, ref parameters);

            // Receiver registration comes before the arrays are reset. MeasurementEnded removes it
            // again.
            CommandBus.SetEventReceiver(CommandCode.AdjMeasDataA128Rms, new NewEventDelegate(OnNewResult));

            averageLeft = new double[measurePoints];
            averageRight = new double[measurePoints];

            numberOfSamples = 0;
            sampleIndex = 0;
        }

        protected override void MeasurementEnded()
        {
            base.MeasurementEnded();

            CommandBus.RemoveEvent(CommandCode.AdjMeasDataA128Rms);
        }

        private void OnNewResult(ushort eventID, Parameters communicationParameters, System.IO.Stream stream, int numberofBytes)
        {
            /*Adjust Measure Result*/
            communicationParameters.ReadInt16(); //Data Index
            // The point's time, read as a float. Time zero marks the start of a new sweep.
            float curPointIndex = communicationParameters.Read<float>();
            if (curPointIndex == 0)
            {
                sampleIndex = 0;
                ++numberOfSamples;
            }

            // Weight for a running mean. On the third sweep each stored value becomes old*2/3 +
            // new/3.
            double part = 1.0 / numberOfSamples;

            // Converts seconds to rounded milliseconds, so 0.0125 gives 12.5 + 0.5 = 13.
            int timePoint = (int)(curPointIndex * 1000 + 0.5);

            double left = communicationParameters.Read<float>();
            double right = communicationParameters.Read<float>();
            // Two fields in the payload are skipped so that the signal value can be read after
            // them.
            communicationParameters.Read<float>();
            communicationParameters.Read<float>();

            // Points beyond MeasurePoints in a sweep are dropped, and their signal value is not
            // reported.
            if (sampleIndex < averageLeft.Length)
            {
                left = averageLeft[sampleIndex] = (averageLeft[sampleIndex] * (1 - part) + left * part);
                right = averageRight[sampleIndex] = (averageRight[sampleIndex] * (1 - part) + right * part);

                if (newMeasurement != null)
                {
                    // convert the linear values to logarithmic
                    left = 20 * Math.Log10(left) + 124;
                    // The averaged linear value, not the raw reading, is converted to dB with a
                    // +124 offset. A value of 1.0 gives 124.
                    right = 20 * Math.Log10(right) + 124;

                    // invoke the event
                    newMeasurement(timePoint, left, right);
                }

                // Reads the fifth float of the payload, which has to come after the four reads
                // above.
                ReportSignalMeasurement(communicationParameters.Read<float>());

                sampleIndex++;
            }
        }
    }
}
