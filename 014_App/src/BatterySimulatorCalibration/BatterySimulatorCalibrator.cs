#region File Description
//-----------------------------------------------------------------------------
// BatterySimulatorCalibration.cs
//
// This file contains the implementation of the IBatterySimulatorCalibration
// interface. This class provides the Battery Simulator Calibration.
//-----------------------------------------------------------------------------
#endregion

#region Using Directives

using System;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware.HitRem.Calibration;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.HitRemCore;
using Measurement.Rms;

#endregion

namespace BatterySimulatorCalibration
{
    /// <summary>
    /// This class implements the Battery Simulator Calibration.
    /// </summary>
    class BatterySimulatorCalibrator
        : RmsMeasurement, IBatterySimulatorCalibration
    {
        /// <summary>
        /// Device control used to load battery simulator gain and offset into the hardware.
        /// </summary>
        private readonly IMeasurementControl hardwareCal;
        private readonly IHardwareCalibration hardwareCalibration;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">the device parent</param>
        public BatterySimulatorCalibrator(MainHitRemLogic parent)
            : base(parent)
        {
            this.hardwareCalibration = CalibrationData.HardwareCalibration;
            this.hardwareCal = parent.GetHardware().GetControlInterface<IMeasurementControl>();
        }

        /// <summary>
        /// <see cref="RmsMeasurement.SetDefaults"/>
        /// </summary>
        protected override void SetDefaults()
        {
            base.SetDefaults();

            ReferenceInputChoice = InputTransducer.DR;
            MeasuringInputChoice = InputTransducer.DR;
            ReferenceKind = ReferenceMethod.Battery;
            // Zero voltage and impedance, so the simulator outputs nothing until a test value is
            // set.
            BatteryModel.Impedance = 0.0;
            BatteryModel.Voltage = 0.0;
        }

        /// <summary>
        /// <see cref="IBatterySimulatorCalibration.TestVoltage"/>
        /// </summary>
        public double TestVoltage
        {
            get { return BatteryModel.Voltage; }
            set 
            {
                BatteryModel.Voltage = value;
                // The model is reassigned after each change so the device picks up the new value.
                MeasurementDevice.BatterySimulator = BatteryModel;
            }
        }

        /// <summary>
        /// <see cref="IBatterySimulatorCalibration.TestImpedance"/>
        /// </summary>
        public double TestImpedance
        {
            get { return BatteryModel.Impedance; }
            set { 
                BatteryModel.Impedance = value;
                MeasurementDevice.BatterySimulator = BatteryModel;
            }
        }

        /// <summary>
        /// Acessor for the Battery Voltage Offset
        /// </summary>
        /// <remarks>This value is loaded from the hardware calibration</remarks>
        public short VoltageOffset
        {
            get { return hardwareCalibration.BatteryVoltageOffset; }
            set
            {
                // Each calibration value is written to the stored calibration and then pushed to
                // the hardware, which only happens in a factory test measurement.
                hardwareCalibration.BatteryVoltageOffset = value;
                SetBatteryHardwareCal();
            }
        }

        /// <summary>
        /// Acessor for the Battery Voltage Gain
        /// </summary>
        /// <remarks>This value is loaded from the hardware calibration</remarks>
        public float VoltageGain
        {
            get { return hardwareCalibration.BatteryVoltageGain; }
            set
            {
                hardwareCalibration.BatteryVoltageGain = value;
                SetBatteryHardwareCal();
            }
        }

        /// <summary>
        /// Acessor for the Battery Current Offset
        /// </summary>
        /// <remarks>This value is loaded from the hardware calibration</remarks>
        public short CurrentOffset
        {
            get { return hardwareCalibration.BatteryCurrentOffset; }
            set
            {
                hardwareCalibration.BatteryCurrentOffset = value;
                SetBatteryHardwareCal();
            }
        }

        /// <summary>
        /// Acessor for the Battery Current Gain
        /// </summary>
        /// <remarks>This value is loaded from the hardware calibration</remarks>
        public float CurrentGain
        {
            get { return hardwareCalibration.BatteryCurrentGain; }
            set
            {
                hardwareCalibration.BatteryCurrentGain = value;
                SetBatteryHardwareCal();
            }
        }

        /// <summary>
        /// Sets up the measurement.
        /// </summary>
        /// <remarks>
        /// This method is used to setup the Battery Simulator
        /// the way we want them for the measurement.
        /// </remarks>
        protected override void SetupMeasurement()
        {
            ContinuousMode = true;
            ReferenceKind = ReferenceMethod.Battery;
            NoiseFiltering = false;
            RmsEnabled = false;

            // Put the Hardware in calibration mode,
            // all other hardware settings will be set later,
            // not at this point.
            MeasurementDevice.CalibrationMode = true;

            // setup all hardware to make calibration measurement
            base.SetupMeasurement();
        }

        /// <summary>
        /// <see cref="RmsMeasurement.Start"/>
        /// </summary>
        public override void Start() 
        {
            base.Start();
            // Pushed after base start so the measurement runs with the current stored gains and
            // offsets.
            SetBatteryHardwareCal();
        }

        #region testMeasurement overrides
        /// <summary>
        /// <see cref="RmsMeasurement.GetInterfaceType"/>
        /// </summary>
        public override Type GetInterfaceType
        {
            get { return typeof(IBatterySimulatorCalibration); }
        }
        #endregion
        
        /// <summary>
        /// Gets the measurement type
        /// </summary>
        internal override MeasurementType MeasurementType
        {
            get { return MeasurementType.BatteryCalibration; }
        }

        /// <summary>
        /// Sets the HardwareCal onto the BatterySimCal
        /// </summary>
        private void SetBatteryHardwareCal()
        {
            // Outside a factory test the values only change in the stored calibration and are not
            // sent to the device.
            if (IsRunning)
            {
                hardwareCal.SetBatteryHardwareCalibration(
                    (int)hardwareCalibration.BatteryVoltageOffset,
                    hardwareCalibration.BatteryVoltageGain,
                    (int)hardwareCalibration.BatteryCurrentOffset,
                    hardwareCalibration.BatteryCurrentGain);
            }
        }
    }
}
