/*
 * Extends SettlingMeasurement2 so that each completed measurement is written into a calibration
 * table, keyed by the signal's current type and frequency. The stored value is the target level
 * plus the measured level error. The table's byte store is what Samples returns and what
 * SubstitutionData loads.
 */
using App.Calibration;
using App.Hardware.SignalControl;
using App.Measurement.Settling;
using HitRemMeasurements;
using ErrorCode = ZenveNo.GeneralHardware.HitRem.ErrorCode;

namespace SubstitutionLevel
{
    internal class SubstitutionLevelControl : SettlingMeasurement2
    {
        private readonly CalibrationTable _Generator;
        private MagnumSignalControl _Signal;

        public SubstitutionLevelControl(
            ZALNERO.Magnum.Hardware.MagnumHardwareControl.HardwareControl hardware,
            MeasurementBase measurement,
            MagnumSignalControl signal)
            : base(hardware, measurement)
        {
            this._Generator = new CalibrationTable();
            this._Signal = signal;
        }

        /// <summary>
        /// The table is updated only when the base measurement reports completion, and the base
        /// result is returned either way.
        /// </summary>
        public override bool Validate(double[] data, bool newValue)
        {
            if (base.Validate(data, newValue))
            {
                this._Generator[this._Signal.SignalType, this._Signal.Frequency] = GetTargetLevel() + GetLevelError();
                return true;
            }
            return false;
        }

        public ErrorCode GetNoError()
        {
            return ErrorCode.Success;
        }

        public override byte[] Samples()
        {
            return this._Generator.MixerResultsStore;
        }

        public override byte[] SubstitutionData
        {
            set
            {
                this._Generator.MixerResultsStore = value;
            }
        }
    }
}
