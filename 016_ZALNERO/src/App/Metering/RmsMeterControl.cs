/*
 * Collects levels from exponential power averagers into one array, placing each level at the index
 * its averager reports. That array goes to the RmsMeterMeasurement delegate on every fourth update
 * that stored a value, and nothing is collected while no delegate is set.
 */
using Configuration;
using ExponentialAverage;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;

namespace App.Metering
{
    internal class RmsMeterControl : IRmsMeterControl
    {
        /// <summary>
        /// There is one slot per input channel, and slots not refreshed by an update keep their
        /// earlier level. The delegate receives this same array instance each time.
        /// </summary>
        private readonly double[] rmsMeterValue;
        private int RmsMeterCounter;
        private IMeasureInputControl measureInputControl;
        private RmsMeterMeasurementDelegate rmsMeterMeasurement;

        public RmsMeterControl(HardwareControl control)
        {
            this.rmsMeterValue = new double[InputControl.ChannelCount];
            // Starting at 1 makes the first callback come on the fourth storing update: the
            // counter goes 1, 2, 3, 0, and the call fires when it is 0, after which it returns to
            // 1.
            this.RmsMeterCounter = 1;
        }

        internal void UpdateRmsMeters(params ExponentialPowerAverager[] rmsMeterList)
        {
            if (this.RmsMeterMeasurement != null)
            {
                bool flag = false;
                foreach (ExponentialPowerAverager meter in rmsMeterList)
                {
                    // The |= operator does not short-circuit, so every meter is stored even after
                    // one has already succeeded.
                    flag |= this.StoreMeterValue(meter);
                }
                if (flag)
                {
                    if (this.RmsMeterCounter == 0)
                    {
                        this.RmsMeterMeasurement(this.rmsMeterValue);
                    }
                    this.RmsMeterCounter = (this.RmsMeterCounter + 1) % 4;
                }
            }
        }

        internal void UpdateRmsMeterPair(ExponentialPowerAverager first, ExponentialPowerAverager second)
        {
            if (this.RmsMeterMeasurement != null)
            {
                // Both calls run before the test, so the second meter is stored even when the
                // first one succeeds.
                bool flag = this.StoreMeterValue(first);
                bool flag2 = this.StoreMeterValue(second);
                if (flag || flag2)
                {
                    if (this.RmsMeterCounter == 0)
                    {
                        this.RmsMeterMeasurement(this.rmsMeterValue);
                    }
                    this.RmsMeterCounter = (this.RmsMeterCounter + 1) % 4;
                }
            }
        }

        /// <summary>
        /// A null meter, or one reporting -1, is skipped and returns false, so it does not advance
        /// the counter.
        /// </summary>
        private bool StoreMeterValue(ExponentialPowerAverager meter)
        {
            if (meter != null)
            {
                int index = meter.GetFrequency();
                if (index != -1)
                {
                    this.rmsMeterValue[index] = meter.GetLevel();
                    return true;
                }
            }
            return false;
        }

        public IMeasureInputControl MeasureInputControl
        {
            get
            {
                return this.measureInputControl;
            }
            set
            {
                this.measureInputControl = value;
            }
        }

        public RmsMeterMeasurementDelegate RmsMeterMeasurement
        {
            get
            {
                return this.rmsMeterMeasurement;
            }
            set
            {
                this.rmsMeterMeasurement = value;
            }
        }
    }
}
