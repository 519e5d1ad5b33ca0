/*
 * Runs an RMS measurement by sending the Rms measuring type and turning each device result event
 * into two level values. The result handler is registered in SetupMeasurement during Start and
 * removed after the base teardown. Each event's fields are read in a fixed order: two levels go to
 * NewMeasurement, and the last value goes to the base as the battery current.
 */
using System;
using System.Runtime.CompilerServices;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.StandardCommunication;
using ZALNERO.Thor.Common.HardwareControl;
using Measurement.Core;

namespace Measurement.Rms
{
	internal class RmsMeasurement : MeasurementBase, IRmsMeasurement, IMeasurement
	{
		private SimpleMeasurementDelegate NewMeasurementField;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public RmsMeasurement(Hardware.DacControl.DacController hardware)
			: base(hardware, MeasuringType.Rms)
		{
		}

		/// <inheritdoc />
		public SimpleMeasurementDelegate NewMeasurement
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.NewMeasurementField;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.NewMeasurementField = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void SetupMeasurement()
		{
			CommandBus.RegisterEvent(CommandCode.MeasurementResultEvent, OnRmsMeasurement);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void MeasurementEnded()
		{
			base.MeasurementEnded();
			CommandBus.UnregisterEvent(CommandCode.MeasurementResultEvent);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRmsMeasurement(ushort code, Parameters parameters, System.IO.Stream stream, int length)
		{
			// The payload is read in a fixed order, so every field must be consumed even when
			// unused: first a 16-bit value, then two levels, two unused floats and the current.
			parameters.ReadInt16();
			// Each level is 20·log10(value) + 124, so 1.0 gives 124 and 0.1 gives 104; a value of
			// 0 gives negative infinity.
			double num = 20.0 * Math.Log10(parameters.Read<float>()) + 124.0;
			double num2 = 20.0 * Math.Log10(parameters.Read<float>()) + 124.0;
			parameters.Read<float>();
			parameters.Read<float>();
			if (this.NewMeasurementField != null)
			{
				this.NewMeasurementField(num, num2);
			}
			// The fifth float is the current, which the base scales and reports together with the
			// signal frequency.
			this.ReportSignalMeasurement(parameters.Read<float>());
		}
	}
}
