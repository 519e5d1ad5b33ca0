/*
 * Runs one measurement on the device over its command bus and reports the results to the caller
 * through delegates. Callers set the timing, count and mode fields through properties, then call
 * Start. Start sends the fields as commands, registers the event handlers and sets the measurement
 * channel flags. Status events record a result code and forward warnings, and the stopped event
 * tears the run down. EndMeasurement fires once the device has stopped and any firmware reference
 * data has arrived, in whichever order they come. Subclasses supply SetupMeasurement to register
 * their own result handler and extend MeasurementEnded to remove it.
 */
using System;
using System.Runtime.CompilerServices;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.StandardCommunication;
using SignalType = ZenveNo.HardwareControl.Hardware.SignalType;
using ZALNERO.Thor.Common.HardwareControl;

namespace Measurement.Core
{
	internal abstract partial class MeasurementBase : ControlBase, IMeasurement
	{
		protected ReferenceControls.ReferenceControl ReferenceControlField;

		protected MeasureInputs.MeasureInputControl MeasureInputField;

		protected int SettleTimeField;

		protected int SettleCyclesField;

		protected int AverageTimeField;

		protected int AverageCyclesField;

		protected bool ContinuousField;

		/// <summary>
		/// Starts at 1 from the constructor and is sent together with ReadOutTime in
		/// SetReadOutParameters.
		/// </summary>
		protected int MeasurementCountField;

		protected int ContinuousDelayField;

		protected int PreconditionTimeField;

		protected bool IgnoreNoiseField;

		protected bool UseRmsMeterField;

		protected Battery BatterySimulatorField;

		protected Hardware.DacControl.DacController HardwareField;

		protected bool CalibrationModeField;

		/// <summary>
		/// Set true only at the end of Start and cleared by MeasurementEnded; the flag setters and
		/// the BatterySimulator setter push changes to the device only while it is true.
		/// </summary>
		protected bool IsMeasuringField;

		protected MeasuringType MeasuringTypeField;

		/// <summary>
		/// Written from each status event and reset to 0 by Start; a nonzero value makes
		/// OnMeasurementStopped end at once without waiting for reference data.
		/// </summary>
		private int ResultCodeField;

		private EndMeasurementDelegate EndMeasurementField;

		private WarningDelegate WarningField;

		private BatteryCurrentDelegate BatteryMeasurementField;

		/// <summary>
		/// False only while a FirmwareCorrected run still waits for its ReferenceDataEvent;
		/// TryFinishMeasurement needs it true before it raises EndMeasurement.
		/// </summary>
		private bool ReferenceDataReadyField;

		/// <summary>
		/// Stays null when the device protocol build is below 9.
		/// </summary>
		private byte[] ReferenceDataField;

		private ReferenceDataDelegate NewReferenceDataField;

		protected int ReadOutTimeField;

		/// <summary>
		/// Called near the end of Start, after the status and stopped events are registered and
		/// before the measuring type and flags are sent.
		/// </summary>
		protected abstract void SetupMeasurement();

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected MeasurementBase(Hardware.DacControl.DacController hardware, MeasuringType measuringType)
			: base(hardware.CommandBus)
		{
			this.HardwareField = hardware;
			this.MeasuringTypeField = measuringType;
			this.ReferenceControlField = new ReferenceControls.ReferenceControl(hardware.CommandBus, this);
			this.MeasureInputField = new MeasureInputs.MeasureInputControl(hardware.CommandBus);
			// The battery and count defaults apply until the caller changes them, so a Start with
			// no setup sends one measurement and the default battery.
			this.BatterySimulatorField = Battery.Default;
			this.MeasurementCountField = 1;
		}

		/// <inheritdoc />
		public IReferenceControl ReferenceControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.ReferenceControlField;
			}
		}

		/// <inheritdoc />
		public IMeasureInputControl MeasureInputControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.MeasureInputField;
			}
		}

		/// <inheritdoc />
		public bool Continuous
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.ContinuousField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Before Start the value is only stored, and Start then folds it into the flags it
				// writes; during a run the single flag is changed on the device at once.
				this.ContinuousField = value;
				if (this.IsMeasuringField)
				{
					this.HardwareField.SetOutputFlag(ChannelFlags.Continuous, this.ContinuousField);
				}
			}
		}

		/// <inheritdoc />
		public bool CalibrationMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.CalibrationModeField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.CalibrationModeField = value;
			}
		}

		/// <inheritdoc />
		public int MeasurementCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.MeasurementCountField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.MeasurementCountField = value;
			}
		}

		/// <inheritdoc />
		public int SettleTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.SettleTimeField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.SettleTimeField = value;
			}
		}

		/// <inheritdoc />
		public int SettleCycles
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.SettleCyclesField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.SettleCyclesField = value;
			}
		}

		/// <inheritdoc />
		public int AverageTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.AverageTimeField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.AverageTimeField = value;
			}
		}

		/// <inheritdoc />
		public int AverageCycles
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.AverageCyclesField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.AverageCyclesField = value;
			}
		}

		/// <inheritdoc />
		public int ContinuousDelay
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.ContinuousDelayField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.ContinuousDelayField = value;
			}
		}

		/// <inheritdoc />
		public int PreconditionTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.PreconditionTimeField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.PreconditionTimeField = value;
			}
		}

		/// <inheritdoc />
		public int ReadOutTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.ReadOutTimeField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.ReadOutTimeField = value;
			}
		}

		/// <inheritdoc />
		public bool IgnoreNoise
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.IgnoreNoiseField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.IgnoreNoiseField = value;
				if (this.IsMeasuringField)
				{
					this.HardwareField.SetOutputFlag(ChannelFlags.IgnoreNoise, this.IgnoreNoiseField);
				}
			}
		}

		/// <inheritdoc />
		public bool UseRmsMeter
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.UseRmsMeterField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.UseRmsMeterField = value;
				if (this.IsMeasuringField)
				{
					this.HardwareField.SetOutputFlag(ChannelFlags.RmsMeter, this.UseRmsMeterField);
				}
			}
		}

		/// <inheritdoc />
		public Battery BatterySimulator
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.BatterySimulatorField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.BatterySimulatorField = value;
				// During a run the new voltage and impedance are resent at once; otherwise Start
				// sends them.
				if (this.IsMeasuringField)
				{
					this.SendBatterySimulator();
				}
			}
		}

		/// <inheritdoc />
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool FirmwareSupportsMeasurement(ref Exception exception)
		{
			// The base accepts every firmware; a subclass can override this to refuse and set the
			// exception.
			return true;
		}

		/// <inheritdoc />
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Start()
		{
			// For a FirmwareCorrected reference the run cannot finish until the device sends
			// reference data, so the one-shot handler is registered before any command that could
			// start output.
			if (this.ReferenceControlField.ReferenceMethod == ReferenceMethod.FirmwareCorrected)
			{
				this.ReferenceDataReadyField = false;
				CommandBus.RegisterEvent(CommandCode.ReferenceDataEvent, OnReferenceData);
			}
			else
			{
				this.ReferenceDataReadyField = true;
			}
			// The module check runs only outside calibration mode, and only when
			// RegisterCalibrationUse returns false.
			if (!this.CalibrationModeField && !this.HardwareField.RegisterCalibrationUse())
			{
				this.HardwareField.GetLicense().VerifyModules(new long[2] { 12544L, 12546L });
			}
			// Clears the code from a previous run so OnMeasurementStopped does not take a stale
			// nonzero code as failure.
			this.ResultCodeField = 0;
			this.ReferenceControlField.Apply();
			if (this.MeasureInputField != null)
			{
				CommandBus.SendCommand(CommandCode.SetMeasureInput, ((Hardware.Inputs.InputChannel)this.MeasureInputField.Input).GetChannelMask());
			}
			CommandBus.SendCommand(CommandCode.SetSettleParameters, this.SettleTimeField, this.SettleCyclesField, this.ContinuousDelayField, this.PreconditionTimeField);
			CommandBus.SendCommand(CommandCode.SetAverageParameters, this.AverageTimeField, this.AverageCyclesField);
			CommandBus.SendCommand(CommandCode.SetReadOutParameters, this.ReadOutTimeField, this.MeasurementCountField);
			this.SendBatterySimulator();
			// These handlers are removed by MeasurementEnded, whether it is reached through Stop
			// or through the stopped event.
			CommandBus.RegisterEvent(CommandCode.MeasurementStatusEvent, OnMeasurementStatus);
			CommandBus.RegisterEvent(CommandCode.MeasurementStoppedEvent, OnMeasurementStopped);
			this.ReferenceControlField.SetMaxLevel(MaxLevels.Default);
			this.SetupMeasurement();
			if (this.CalibrationModeField)
			{
				this.HardwareField.SetOutputFlag(ChannelFlags.Calibration, true);
			}
			CommandBus.SendCommand(CommandCode.SetMeasuringType, this.MeasuringTypeField);
			// Builds the whole flag set and writes it in one ReplaceOutputFlags call inside
			// MeasurementMask. For example, Continuous and RmsMeter set with a LineVoltage signal
			// give Measuring | Continuous | RmsMeter | ExternalSignal.
			ChannelFlags flags = ChannelFlags.Measuring;
			if (this.ContinuousField)
			{
				flags |= ChannelFlags.Continuous;
			}
			if (this.IgnoreNoiseField)
			{
				flags |= ChannelFlags.IgnoreNoise;
			}
			if (this.UseRmsMeterField)
			{
				flags |= ChannelFlags.RmsMeter;
			}
			if (this.CalibrationModeField)
			{
				flags |= ChannelFlags.Calibration;
			}
			SignalType signalType = this.ReferenceControlField.Output.Signal.SignalType;
			if (signalType == SignalType.ExternalInput || signalType == SignalType.LineVoltage)
			{
				flags |= ChannelFlags.ExternalSignal;
			}
			this.HardwareField.ReplaceOutputFlags(ChannelFlags.MeasurementMask, flags);
			// Set last, so property changes made while Start runs are only stored and do not send
			// single flag commands.
			this.IsMeasuringField = true;
		}

		/// <summary>
		/// Sends voltage times 1000 and impedance times 10; a voltage of 1.4 and an impedance of
		/// 5.0 are sent as 1400 and 50.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SendBatterySimulator()
		{
			CommandBus.SendCommand(CommandCode.SetBatterySimulator, this.BatterySimulatorField.Voltage * 1000.0, this.BatterySimulatorField.Impedance * 10.0);
		}

		/// <inheritdoc />
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void Stop()
		{
			// Tears the run down directly; Stop does not itself invoke EndMeasurement.
			this.MeasurementEnded();
		}

		/// <inheritdoc />
		public EndMeasurementDelegate EndMeasurement
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.EndMeasurementField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.EndMeasurementField = value;
			}
		}

		/// <inheritdoc />
		public WarningDelegate Warning
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.WarningField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.WarningField = value;
			}
		}

		/// <inheritdoc />
		public BatteryCurrentDelegate BatteryMeasurement
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.BatteryMeasurementField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.BatteryMeasurementField = value;
			}
		}

		/// <inheritdoc />
		public ReferenceDataDelegate NewReferenceData
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.NewReferenceDataField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.NewReferenceDataField = value;
			}
		}

		/// <inheritdoc />
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Connect()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		internal bool IsMeasuring()
		{
			return this.IsMeasuringField;
		}

		/// <summary>
		/// Subclasses call this base first and then remove their own result event.
		/// SignalControl.ResetOutputs and the MeasuringType.None command are sent only while the
		/// bus is connected, but the handlers, the flags and IsMeasuring are cleared in every case.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void MeasurementEnded()
		{
			CommandBus.UnregisterEvent(CommandCode.MeasurementStatusEvent);
			CommandBus.UnregisterEvent(CommandCode.MeasurementStoppedEvent);
			this.HardwareField.ReplaceOutputFlags(ChannelFlags.MeasurementMask, ChannelFlags.None);
			if (CommandBus.IsConnected())
			{
				SignalControls.SignalControl.ResetOutputs(CommandBus);
				CommandBus.SendCommand(CommandCode.SetMeasuringType, MeasuringType.None);
			}
			this.IsMeasuringField = false;
		}

		/// <summary>
		/// Only Continuous, Burst and Modulated signals report their frequency; every other signal
		/// type reports 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void ReportSignalMeasurement(float current)
		{
			int frequency;
			switch (this.ReferenceControlField.Output.Signal.SignalType)
			{
			default:
				frequency = 0;
				break;
			case SignalType.Continuous:
			case SignalType.Burst:
			case SignalType.Modulated:
				frequency = this.ReferenceControlField.Output.Signal.Frequency;
				break;
			}
			this.InvokeBatteryMeasurement(frequency, current);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InvokeBatteryMeasurement(int frequency, float current)
		{
			if (this.BatteryMeasurementField != null)
			{
				// The device current is divided by 1000 before the callback, so 250 becomes 0.25.
				this.BatteryMeasurementField(frequency, (double)current / 1000.0);
			}
		}

		/// <summary>
		/// The payload holds the result code followed by a warning code, and both are read in that
		/// order. A warning of 0 is not forwarded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMeasurementStatus(ushort code, Parameters parameters, System.IO.Stream stream, int length)
		{
			this.ResultCodeField = parameters.ReadInt16();
			short warning = parameters.ReadInt16();
			if (warning != 0 && this.WarningField != null)
			{
				this.WarningField((WarningCode)warning);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnReferenceData(ushort code, Parameters parameters, System.IO.Stream stream, int length)
		{
			// Unregisters first so that the handler runs only once for each Start.
			CommandBus.UnregisterEvent(CommandCode.ReferenceDataEvent);
			// Only protocol build 9 or later carries the reference bytes in the stream; older
			// builds give null to NewReferenceData.
			if (this.HardwareField.GetProtocolVersion().Build >= 9)
			{
				this.ReferenceDataField = new byte[length];
				stream.Read(this.ReferenceDataField, 0, length);
			}
			else
			{
				this.ReferenceDataField = null;
			}
			// If the stopped event already came, IsMeasuring is false and this call raises
			// EndMeasurement; otherwise it does nothing and the stopped handler finishes the run
			// later.
			this.ReferenceDataReadyField = true;
			this.TryFinishMeasurement();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnMeasurementStopped(ushort code, Parameters parameters, System.IO.Stream stream, int length)
		{
			this.MeasurementEnded();
			// Waits 10 ms after the teardown before the result is reported.
			System.Threading.Thread.Sleep(10);
			// A nonzero result code ends the run at once with that code, and no reference data is
			// passed on.
			if (this.ResultCodeField != 0)
			{
				// Removes the pending reference handler so that a late reference event cannot call
				// TryFinishMeasurement again.
				if (!this.ReferenceDataReadyField)
				{
					CommandBus.UnregisterEvent(CommandCode.ReferenceDataEvent);
				}
				if (this.EndMeasurementField != null)
				{
					this.EndMeasurementField(this.ResultCodeField);
				}
			}
			else
			{
				this.TryFinishMeasurement();
			}
		}

		/// <summary>
		/// Both completion paths call this, and it acts only after both conditions hold, so
		/// EndMeasurement comes after the later of the stop and the reference data.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TryFinishMeasurement()
		{
			if (this.ReferenceDataReadyField && !this.IsMeasuringField)
			{
				// NewReferenceData is raised only for a FirmwareCorrected reference, and always
				// before EndMeasurement.
				if (this.NewReferenceDataField != null && this.ReferenceControlField.ReferenceMethod == ReferenceMethod.FirmwareCorrected)
				{
					this.NewReferenceDataField(this.ReferenceDataField);
				}
				if (this.EndMeasurementField != null)
				{
					this.EndMeasurementField(this.ResultCodeField);
				}
			}
		}
	}
}
