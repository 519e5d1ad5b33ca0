/*
 * Turns RMS meter events from the device into four level values and hands them to a callback.
 * Connect registers the event handler and clears the levels; Disconnect unregisters it.
 */
using System;
using System.Runtime.CompilerServices;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.GeneralHardware.HitRem;

namespace RmsMeterControls
{
	internal class RmsMeterControl : ebm6gr4WXc1JG0orpY.ControlBase, IRmsMeterControl
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RmsMeterControl(V54FG8wNwamVGZk2Ey.ControlHost host) : base(host)
		{
			levels = new double[4];
			measureInputControl = new MeasureInputs.MeasureInputControl(host);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Connect()
		{
			CommandBus.RegisterEvent(hKLemkHIXd2gcAUBOa.CommandCode.RmsMeterData, OnRmsMeterData);
			for (int i = 0; i < 4; i++)
			{
				levels[i] = 0.0;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Disconnect(bool force)
		{
			CommandBus.UnregisterEvent(hKLemkHIXd2gcAUBOa.CommandCode.RmsMeterData);
		}

		public IMeasureInputControl MeasureInputControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return measureInputControl;
			}
		}

		public RmsMeterMeasurementDelegate RmsMeterMeasurement
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return rmsMeterMeasurement;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				rmsMeterMeasurement = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnRmsMeterData(ushort command, ZenveNo.StandardCommunication.Parameters parameters, System.IO.Stream data, int length)
		{
			// The leading 16-bit value is skipped. With no callback set, the floats are not read
			// and the levels keep their old values.
			parameters.ReadInt16();
			if (rmsMeterMeasurement != null)
			{
				for (int channel = 0; channel < 4; channel++)
				{
					// Each float becomes 20·log10(x) + 124, so 1.0 gives 124 and 0.1 gives 104. A
					// zero reading gives negative infinity.
					levels[channel] = (20.0 * Math.Log10(parameters.Read<float>()) + 124.0);
				}
				// The same array is passed on every event and overwritten by the next one, so a
				// callback that keeps the values must copy them.
				rmsMeterMeasurement(levels);
			}
		}

		private readonly double[] levels;

		private RmsMeterMeasurementDelegate rmsMeterMeasurement;

		private MeasureInputs.MeasureInputControl measureInputControl;
	}
}
