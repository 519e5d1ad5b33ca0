/*
 * Runs a single-frequency measurement, where each device result event yields a measured frequency
 * and two levels for NewMeasurement. The result handler is registered through SetupMeasurement
 * during Start and removed after the base teardown. Every field is read in a fixed order, and the
 * last float is passed to the base as the battery current.
 */
using System;
using System.Runtime.CompilerServices;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.StandardCommunication;
using ZALNERO.Thor.Common.HardwareControl;
using Measurement.Core;

namespace Measurement.SingleFrequency
{
	internal class SingleFrequencyMeasurement : MeasurementBase, ISingleFrequencyMeasurement, IMeasurement
	{
		private FrequencyMeasurementDelegate NewMeasurementField;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SingleFrequencyMeasurement(Hardware.DacControl.DacController hardware)
			: base(hardware, MeasuringType.SingleFrequency)
		{
		}

		/// <inheritdoc />
		public FrequencyMeasurementDelegate NewMeasurement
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
			CommandBus.RegisterEvent(CommandCode.MeasurementResultEvent, OnFrequencyMeasurement);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void MeasurementEnded()
		{
			base.MeasurementEnded();
			CommandBus.UnregisterEvent(CommandCode.MeasurementResultEvent);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnFrequencyMeasurement(ushort code, Parameters parameters, System.IO.Stream stream, int length)
		{
			parameters.ReadInt16();
			// Adding 0.5 before the integer cast rounds positive frequencies to the nearest whole
			// number: 999.6 gives 1000 and 999.4 gives 999.
			int num = (int)(parameters.Read<float>() + 0.5);
			// Both levels use 20·log10(value) + 124, so 0.01 gives 84; a value of 0 gives negative
			// infinity.
			double num2 = 20.0 * Math.Log10(parameters.Read<float>()) + 124.0;
			double num3 = 20.0 * Math.Log10(parameters.Read<float>()) + 124.0;
			// These two floats are read only to advance to the current, which is the last field of
			// the payload.
			parameters.Read<float>();
			parameters.Read<float>();
			if (this.NewMeasurement != null)
			{
				this.NewMeasurement(num, num2, num3);
			}
			// Passes the current to the base, which adds the reference signal frequency and
			// divides the current by 1000.
			this.ReportSignalMeasurement(parameters.Read<float>());
		}
	}
}
