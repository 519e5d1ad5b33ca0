/*
 * Members shared by every measurement interface here, each of which derives from IMeasurement.
 * IMeasurementControl.CreateMeasurement<T> limits its T to this interface. They cover settle,
 * average, precondition and read-out timing and continuous repetition, along with the reference
 * and measuring input controls. Callbacks report the end, warnings, battery current and reference
 * data.
 */
using System;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    /// <summary>A measurement run by the hardware (firmware or DSP) side.</summary>
    public interface IMeasurement
    {
        IReferenceControl ReferenceControl { get; }
        IMeasureInputControl MeasureInputControl { get; }
        bool Continuous { get; set; }
        int MeasurementCount { get; set; }
        int SettleTime { get; set; }
        int SettleCycles { get; set; }
        int AverageTime { get; set; }
        int AverageCycles { get; set; }
        int ContinuousDelay { get; set; }
        int PreconditionTime { get; set; }
        int ReadOutTime { get; set; }
        bool IgnoreNoise { get; set; }
        bool UseRmsMeter { get; set; }
        Battery BatterySimulator { get; set; }
        /// <summary>
        /// Returns whether the firmware can run this measurement; the ref parameter lets an
        /// implementation hand back an exception describing why not.
        /// </summary>
        bool FirmwareSupportsMeasurement(ref Exception exception);
        void Start();
        void Stop();
        EndMeasurementDelegate EndMeasurement { get; set; }
        WarningDelegate Warning { get; set; }
        BatteryCurrentDelegate BatteryMeasurement { get; set; }
        ReferenceDataDelegate NewReferenceData { get; set; }
        bool CalibrationMode { get; set; }
    }
}
