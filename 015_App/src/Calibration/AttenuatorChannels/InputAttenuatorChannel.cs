/*
 * Wraps one hardware input channel for the attenuator test. The constructor looks up the channel's
 * input, output and audiometer analog input by index and wires them into the shared FFT
 * measurement. A VU meter is created for each channel, and OnVuMeterData passes its levels on
 * through this class's own VuMeterData event. Damping is kept in a field and sent to the
 * audiometer input whenever it or the transducer changes. Changing MeasureFft asks the owning test
 * to recompute its FFT-active flag.
 */
using System;
using System.Threading;
using Calibration.AttenuatorTests;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl;
using IFftMeasurement = ZenveNo.HardwareControl.HitRem.IFftMeasurement;

namespace Calibration.AttenuatorChannels
{
	internal class InputAttenuatorChannel : IInputAttenuator
	{
		public InputAttenuatorChannel(AttenuatorTestMeasurement owner, IHardwareControl hardwareControl, int channel, IFftMeasurement fftMeasurement)
		{
			this.owner = owner;
			input = hardwareControl.GetControlInterface<IInputControl>()[channel];
			this.fftMeasurement = fftMeasurement;
			output = hardwareControl.GetControlInterface<IOutputControl>()[channel];
			IAudiometerControl audiometerControl = hardwareControl.GetControlInterface<IAudiometerControl>();
			audiometerInput = audiometerControl.AnalogInputs[channel];
			if (fftMeasurement != null)
			{
				// Channel 0 supplies both the reference input and output; every other index feeds
				// the measured input. With the owner's two channels, channel 0 is the reference
				// side and channel 1 the measured side.
				if (channel == 0)
				{
					this.fftMeasurement.ReferenceControl.Input = input;
					this.fftMeasurement.ReferenceControl.Output = output;
				}
				else
				{
					this.fftMeasurement.MeasureInputControl.Input = input;
				}
				// Each channel sets 20 here, so the 50 the owner assigns before creating the
				// channels is overwritten; once both channels are built the average count is 20.
				this.fftMeasurement.AverageCount = 20;
			}
			vuMeter = audiometerControl.NewVuMeter();
			vuMeter.VuMeterData += OnVuMeterData;
			// damping has not been assigned yet, so the audiometer input starts at the field's
			// default of 0.0.
			audiometerInput.InputDamping = damping;
		}

		public void StartMonitoring()
		{
			// Starting monitoring binds the meter to both input and output, whereas setting Input
			// rebinds it with a null output.
			vuMeter.SetAnalogInput(input, output);
			vuMeter.Active = true;
		}

		public void StopMonitoring()
		{
			vuMeter.Active = false;
		}

		public DirectInputTransducer Input
		{
			get
			{
				// Converts by member name, so the two enums must share names; Enum.Parse throws
				// ArgumentException for a name with no match.
				return (DirectInputTransducer)Enum.Parse(typeof(DirectInputTransducer), input.Input.ToString());
			}
			set
			{
				input.Input = (MicrophoneInput)Enum.Parse(typeof(MicrophoneInput), value.ToString());
				// Reapplies the cached damping after the transducer switch, so the chosen damping
				// carries over to the new input.
				audiometerInput.InputDamping = damping;
				vuMeter.SetAnalogInput(input, null);
				if (fftMeasurement != null)
				{
					fftMeasurement.AverageCount = fftMeasurement.AverageCount;
				}
			}
		}

		public double Damping
		{
			get
			{
				return damping;
			}
			set
			{
				damping = value;
				audiometerInput.InputDamping = damping;
			}
		}

		public double MaximumDamping
		{
			get
			{
				return 47.5;
			}
		}

		public bool MeasureFft
		{
			get
			{
				return measureFft;
			}
			set
			{
				measureFft = value;
				// The owner recomputes FftActive from all channels, but only while it is running.
				owner.UpdateFftActive();
			}
		}

		public event ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate VuMeterData
		{
			add
			{
				ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate vuMeterDelegate = vuMeterData;
				ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate vuMeterDelegate2;
				// Lock-free subscribe: reads the current delegate, combines it with the new
				// handler, and swaps the result in only if the field is still unchanged, retrying
				// when another thread changed it first.
				do
				{
					vuMeterDelegate2 = vuMeterDelegate;
					ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate value2 = (ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate)Delegate.Combine(vuMeterDelegate2, value);
					vuMeterDelegate = Interlocked.CompareExchange<ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate>(ref vuMeterData, value2, vuMeterDelegate2);
				}
				while (vuMeterDelegate != vuMeterDelegate2);
			}
			remove
			{
				ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate vuMeterDelegate = vuMeterData;
				ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate vuMeterDelegate2;
				do
				{
					vuMeterDelegate2 = vuMeterDelegate;
					ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate value2 = (ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate)Delegate.Remove(vuMeterDelegate2, value);
					vuMeterDelegate = Interlocked.CompareExchange<ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate>(ref vuMeterData, value2, vuMeterDelegate2);
				}
				while (vuMeterDelegate != vuMeterDelegate2);
			}
		}

		private void OnVuMeterData(double level)
		{
			// With no subscribers the level is dropped.
			if (vuMeterData != null)
			{
				vuMeterData(level);
			}
		}

		private readonly IInput input;

		private readonly IAudiometerInput audiometerInput;

		private readonly IVuMeter vuMeter;

		private readonly IOutput output;

		private readonly AttenuatorTestMeasurement owner;

		private bool measureFft;

		private readonly IFftMeasurement fftMeasurement;

		private double damping;

		/// <summary>
		/// Vu Meter Data event
		/// </summary>
		private ZenveNo.GeneralHardware.Audiometer.VuMeterDelegate vuMeterData;
	}
}
