/*
 * Measures a coupler's phase calibration curve over the octave-table frequencies by driving a
 * TubeCalibrator and correcting each reading with a switch-matrix phase table loaded from an
 * embedded XML resource. The constructor wires the calibrator's events and builds that table.
 * Start resets the accumulated curve and passes the chosen transducers to the calibrator before
 * starting it. Each reading is corrected, stored at its frequency index and re-raised with its
 * sign flipped. On status 0 the end handler saves the curve to CalibrationData for the measuring
 * input, which CalibrationCurve also reads and writes.
 */
using HitRemCalibration;
using HitRemMeasurement;
using ZenveNo.GeneralHardware.HitRem.Calibration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace HitRemCore
{
    internal class CouplerCalibrationMeasurement : HitRemMeasurementBase, ICouplerCalibration, ZenveNo.GeneralHardware.IMeasurement
    {
        /// <summary>
        /// Curve filled point by point during a run; Start recreates it, and a failed run replaces
        /// it with a NaN curve.
        /// </summary>
        private ZenveNo.GeneralHardware.HitRem.CorrectionCurve _couplerCalibration;

        private readonly TubeCalibrator _measurement;

        /// <summary>
        /// Phase correction per octave-table index, read only in ApplySwitchMatrix.
        /// </summary>
        private readonly ZenveNo.GeneralHardware.HitRem.CorrectionCurve _SwitchMatrix;

        private ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate NewMeasurementEvent;

        /// <summary>
        /// Создает измерение комплексного калибровочного коэффициента ответвителя
        /// </summary>
        /// <param name="deviceObj">Объект управления устройством</param>
        public CouplerCalibrationMeasurement(ZenveNo.HitRemCore.MainHitRemLogic deviceObj)
            : base(deviceObj)
        {
            // The calibrator's events must be subscribed here so that every run reports back
            // through the two handlers below.
            _measurement = new TubeCalibrator(deviceObj, false, false);
            _measurement.NewMeasurement += _measurement_NewMeasurement;
            _measurement.EndMeasurement += _measurement_EndMeasurement;
            _measurement.InputLevel = 80;

            ReferenceInputChoice = ZenveNo.GeneralHardware.HitRem.InputTransducer.InternalDiode;
            MeasuringInputChoice = ZenveNo.GeneralHardware.HitRem.InputTransducer.Input;
            OutputSelection = ZenveNo.GeneralHardware.HitRem.OutputTransducer.TVMS;

            // Each DBResults row gives a frequency from AttenNom (0 if absent) mapped to the
            // closest octave-table index, and a phase from PhaseReal (NaN if absent).
            var switchMatrix = ZenveNo.XmlTools.XmlHelper
                .SelectElements(ZenveNo.XmlTools.XmlHelper.Load(ZenveNo.HitRemCore.Properties.Resources.SwitchMatrix_rss).DocumentElement, string.Format("table[@item='DBResults']/row[position()>=1]"))
                .Select(element => new { element, frequency = ZenveNo.XmlTools.XmlHelper.ReadValue(element, "AttenNom", 0), })
                .Select(o => new { Index = OctaveTable.FindClosestIndex(o.frequency, 24), Phase = ZenveNo.XmlTools.XmlHelper.ReadValue(o.element, "PhaseReal", Double.NaN), }).ToArray();
            // Indices with no row keep phase 0; if two rows map to the same index, the later row
            // wins.
            var phases = new double[201];
            foreach (var o in switchMatrix)
                phases[o.Index] = o.Phase;
            _SwitchMatrix = new ZenveNo.GeneralHardware.HitRem.CorrectionCurve(phases);
        }

        /// <summary>
        /// Данные измерения калибровочного коэффициента ответвителя
        /// </summary>
        public double[] CalibrationCurve
        {
            get
            {
                // Returns null when no calibration is stored for the measuring input.
                var couplerCalibration = CalibrationData.GetCalibrationCurve(MeasuringInputChoice);
                if (couplerCalibration == null)
                    return null;
                // Values are negated, so they carry the same sign as the phases raised by
                // NewMeasurement.
                var values = couplerCalibration.Values.Select((o, i) => -o).ToArray();
                var firstValue = values[0];
                if (Double.IsNaN(firstValue))
                    return null;
                // A curve with one repeated value collapses to a single-element array, matching
                // the length-1 branch of the setter.
                if (values.All(value => value == firstValue))
                    return new double[] { firstValue };
                return values;
            }

            set
            {
                // Null clears the calibration by storing NaN, which the getter turns back into
                // null.
                if (value == null)
                {
                    CalibrationData.SetCalibrationValue(MeasuringInputChoice, Double.NaN);
                    return;
                }
                if (value.Length == 1)
                {
                    CalibrationData.SetCalibrationValue(MeasuringInputChoice, value.First());
                    return;
                }
                CalibrationData.SetCalibration(MeasuringInputChoice, new ZenveNo.GeneralHardware.HitRem.CorrectionCurve(value));
            }
        }

        public override IEnumerable<int> Frequencies
        {
            get { return HitRemMeasurementBase.OctaveTable.FrequencyArray; }
        }

        public event ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate NewMeasurement
        {
            add { NewMeasurementEvent += value; }
            remove { NewMeasurementEvent -= value; }
        }

        public override Type GetInterfaceType
        {
            get { return typeof(ICouplerCalibration); }
        }

        /// <summary>
        /// Запуск измерения
        /// </summary>
        public override void Start()
        {
            // Resets the accumulated curve before each run so no points from an earlier run
            // remain.
            _couplerCalibration = new ZenveNo.GeneralHardware.HitRem.CorrectionCurve(0d);
            _measurement.RefenceTransducer = ReferenceInputChoice;
            _measurement.MeasuringTransducer = MeasuringInputChoice;
            _measurement.OutputTransducer = OutputSelection;
            _measurement.Start();
            // Taken from the calibrator right after Start; the end handler sets it back to false.
            IsRunning = _measurement.Running;
        }

        public override void Stop()
        {
            _measurement.Stop();
        }

        internal override ZenveNo.GeneralHardware.HitRem.MeasurementType MeasurementType
        {
            get { return ZenveNo.GeneralHardware.HitRem.MeasurementType.CouplerCalibration; }
        }

        private void _measurement_NewMeasurement(int f, double A, double phase)
        {
            int i = OctaveTable.IndexOf(f);
            // Stores the corrected phase, then reports its negation: a raw phase of 10 with a
            // switch-matrix value of 2 stores -8 and raises 8.
            phase = _couplerCalibration[i] = ApplySwitchMatrix(phase, i);
            if (NewMeasurementEvent != null)
                NewMeasurementEvent(System.Convert.ToInt32(f), A, -phase);
        }

        private void _measurement_EndMeasurement(int status)
        {
            IsRunning = false;
            // Only status 0 commits the curve; any other status discards it, and listeners are
            // notified in both cases.
            if (status == 0)
                CalibrationData.SetCalibration(MeasuringInputChoice, _couplerCalibration);
            else
                _couplerCalibration = new ZenveNo.GeneralHardware.HitRem.CorrectionCurve(Double.NaN);
            OnEndMeasurement(status);
        }

        private double ApplySwitchMatrix(double phase, int index)
        {
            // Negates the raw phase and adds the table value at the same index, so the stored
            // curve and the table share one sign convention.
            return -phase + _SwitchMatrix[index];
        }
    }
}
