using System.Collections.Generic;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using App.CorrectedSweep;
using App.HitRem.Linearization;
using HitRemMeasurement;

namespace ZenveNo.HitRemCore
{
    /// <summary>
    /// Builds the curve measurements that run before a spectrum measurement and keeps the output
    /// linearization curves measured per reference transducer and output.
    /// </summary>
    internal class LinearizationManager
    {
        private readonly MainHitRemLogic mainLogic;
        private readonly Dictionary<string, LinearizationCurve> curves = new Dictionary<string, LinearizationCurve>();

        public LinearizationManager(MainHitRemLogic mainLogic)
        {
            this.mainLogic = mainLogic;
            AutomaticLinearization = true;
        }

        /// <summary>When set, a stored curve is used instead of measuring the linearization again.</summary>
        public bool AutomaticLinearization { get; set; }

        public bool HasLinearizationCurve(InputTransducer input, OutputTransducer output)
        {
            return curves.ContainsKey(Key(input, output));
        }

        public LinearizationCurve LoadLinearizationCurve(InputTransducer input, OutputTransducer output)
        {
            LinearizationCurve curve;
            curves.TryGetValue(Key(input, output), out curve);
            return curve;
        }

        public void SaveLinearizationCurve(InputTransducer input, OutputTransducer output, LinearizationCurve curve)
        {
            curves[Key(input, output)] = curve;
        }

        /// <summary>
        /// A precorrected measurement first measures the output linearization; a calibration
        /// measurement then measures the level through it; a correction curve adds the
        /// cross-curve correction on top.
        /// </summary>
        public IList<LinearizedMeasurementBase> CreateMeasurementCurves(HitRemMeasurementBase settings,
            MeasurementFlags type, CorrectionCurve correctionCurve)
        {
            var measurementControl = mainLogic.GetHardware().GetControlInterface<IMeasurementControl>();
            var result = new List<LinearizedMeasurementBase>();
            LinearizedMeasurementBase linearization = null;
            if ((type & MeasurementFlags.Precorrected) != 0)
            {
                linearization = new FftLinearizationControl(settings, mainLogic, measurementControl);
                result.Add(linearization);
            }
            if ((type & MeasurementFlags.CalibrationMeasurement) != 0)
            {
                result.Add(new LinearizationMeasurement(settings, mainLogic, measurementControl, linearization));
            }
            if (correctionCurve != null)
            {
                result.Add(new CorrectedSweepMeasurement(settings, mainLogic, linearization, correctionCurve));
            }
            return result;
        }

        private static string Key(InputTransducer input, OutputTransducer output)
        {
            return input + "/" + output;
        }
    }
}
