/*
 * Drives an attenuator production test over two input channels, two output attenuators and one
 * shared continuous FFT measurement. The constructor configures the FFT, then builds the channels,
 * which bind their inputs into that FFT and each overwrite its average count. Start unmutes each
 * audiometer channel's tone switch, routes it to the monitor, starts every channel's VU
 * monitoring, switches monitor and talk-back on, starts the FFT and derives FftActive from the
 * channels' MeasureFft flags. Stop undoes these steps. FFT results arrive through OnNewMeasurement
 * and go to NewFft subscribers as a two-element array.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using App.Calibration2;
using App.Measurement;
using Calibration.AttenuatorChannels;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using IFftMeasurement = ZenveNo.HardwareControl.HitRem.IFftMeasurement;

namespace Calibration.AttenuatorTests
{
	internal class AttenuatorTestMeasurement : MeasurementBase, IAttenuatorTest, ZenveNo.GeneralHardware.IMeasurement
	{
		internal AttenuatorTestMeasurement(IMeasurementLogic logic, IHardwareControl hardwareControl) : base(logic)
		{
			inputAttenuators = new IInputAttenuator[2];
			outputAttenuators = new IOutputAttenuator[2];
			IMeasurementControl that = hardwareControl.GetControlInterface<IMeasurementControl>();
			fftMeasurement = that.CreateMeasurement<IFftMeasurement>();
			// The reference comes from a fixed manual value rather than from a measured signal.
			fftMeasurement.ReferenceControl.ManualReferenceValue = 12000;
			fftMeasurement.ReferenceControl.ReferenceMethod = ReferenceMethod.Manual;
			// Results from the continuous measurement come back through OnNewMeasurement.
			fftMeasurement.NewMeasurement = OnNewMeasurement;
			fftMeasurement.CalibrationMode = true;
			fftMeasurement.Continuous = true;
			fftMeasurement.AverageCount = 50;
			fftMeasurement.ReadOutTime = 60;
			fftMeasurement.AverageTime = 100;
			fftMeasurement.AverageCycles = 5;
			fftMeasurement.ReadOutTime = 40;
			fftMeasurement.FftWindow = FftWindow.Adaptive;
			inputControl = hardwareControl.GetControlInterface<IInputControl>();
			outputControl = hardwareControl.GetControlInterface<IOutputControl>();
			// Both channels receive this same FFT instance; channel 0 becomes its reference side,
			// and each channel constructor resets AverageCount to 20.
			for (int i = 0; i < 2; i++)
			{
				inputAttenuators[i] = new InputAttenuatorChannel(this, hardwareControl, i, fftMeasurement);
			}
			for (int i = 0; i < 2; i++)
			{
				outputAttenuators[i] = new AudiometerOutputAttenuator(hardwareControl, i);
			}
			audiometerControl = hardwareControl.GetControlInterface<IAudiometerControl>();
			monitor = audiometerControl.Monitor1;
			talkBack = audiometerControl.TalkBack;
		}

		public override Type GetInterfaceType
		{
			get
			{
				return typeof(IAttenuatorTest);
			}
		}

		protected override MeasurementType MeasurementType
		{
			get
			{
				// The measurement type is the bitwise OR of two HardwareControlType flags, cast to
				// MeasurementType.
				return (MeasurementType)(HardwareControlType.AttenuatorProduction | HardwareControlType.Measurement);
			}
		}

		public override void Start()
		{
			try
			{
				// base.Start runs inside the try, so a failure there still goes through the
				// cleanup in the catch.
				base.Start();
				monitor.Level = 0.0;
				talkBack.Level = 0.0;
				// The loop bound is the audiometer's channel count read from the hardware, not the
				// fixed two attenuator channels.
				for (int i = 0; i < audiometerControl.NumberOfAudiometerChannels; i++)
				{
					audiometerControl[i].ToneSwitch.Mute = false;
					monitor[i] = true;
				}
				foreach (IInputAttenuator inputAttenuator in inputAttenuators)
				{
					((InputAttenuatorChannel)inputAttenuator).StartMonitoring();
				}
				monitor.On = true;
				talkBack.SoundOn = true;
				fftMeasurement.Start();
				// UpdateFftActive only acts while IsRunning is true, so MeasureFft flags set
				// before Start take effect here.
				UpdateFftActive();
			}
			catch (Exception)
			{
				// Clearing IsRunning first makes Stop see a stopped test. It then resets the
				// inputs and mutes the channels, but leaves output transducers and tone switches
				// as they are, before the exception is rethrown.
				IsRunning = false;
				this.Stop();
				throw;
			}
		}

		public override void Stop()
		{
			// Read before base.Stop, so the output reset below depends on whether the test was
			// running when Stop was entered.
			bool wasRunning = IsRunning;
			base.Stop();
			monitor.On = false;
			talkBack.SoundOn = false;
			for (int i = 0; i < audiometerControl.NumberOfAudiometerChannels; i++)
			{
				audiometerControl[i].ToneSwitch.Mute = true;
			}
			foreach (IInputAttenuator inputAttenuator in inputAttenuators)
			{
				InputAttenuatorChannel channel = (InputAttenuatorChannel)inputAttenuator;
				channel.StopMonitoring();
				// Input channels are reset on every Stop; setting Input to None also rebinds each
				// channel's VU meter without an output.
				channel.Input = DirectInputTransducer.None;
			}
			if (wasRunning)
			{
				foreach (IOutputAttenuator outputAttenuator in outputAttenuators)
				{
					AudiometerOutputAttenuator outputChannel = (AudiometerOutputAttenuator)outputAttenuator;
					outputChannel.Output = DirectOutputTransducer.None;
					outputChannel.ToneSwitch = false;
				}
			}
			fftMeasurement.Stop();
			// Cleared here, because UpdateFftActive ignores calls once the test is no longer
			// running.
			fftActive = false;
		}

		public IEnumerable<TestSignal> SupportedSignals
		{
			get
			{
				yield return TestSignal.White;
				yield return TestSignal.WhiteWithHpf;
				yield return TestSignal.WhiteWithLpf;
				yield return TestSignal.ITC175Normal;
				yield return TestSignal.ITC175Modified;
				yield return TestSignal.ISTS;

				yield break;
			}
		}

		public DirectInputTransducer[] SupportedInputs
		{
			get
			{
				// A new array is built on each read, so callers cannot change the supported list.
				return new DirectInputTransducer[]
				{
					DirectInputTransducer.None,
					DirectInputTransducer.BbModelZ,
					DirectInputTransducer.SpecialHd280Pro,
					DirectInputTransducer.HrExternal,
					DirectInputTransducer.TdH39,
					DirectInputTransducer.TdH49
				};
			}
		}

		public DirectOutputTransducer[] SupportedOutputs
		{
			get
			{
				return new DirectOutputTransducer[]
				{
					DirectOutputTransducer.None,
					DirectOutputTransducer.BbModelZ,
					DirectOutputTransducer.BohS14,
					DirectOutputTransducer.Td580,
					DirectOutputTransducer.Td580T706,
					DirectOutputTransducer.Td580T706TC,
					DirectOutputTransducer.HrExternal,
					DirectOutputTransducer.SpecialHd280Pro
				};
			}
		}

		public IInputAttenuator[] Inputs
		{
			get
			{
				// Returns the live array. The casts in Start, Stop and UpdateFftActive rely on it
				// holding only InputAttenuatorChannel instances, as the constructor fills it.
				return inputAttenuators;
			}
		}

		public IOutputAttenuator[] Outputs
		{
			get
			{
				return outputAttenuators;
			}
		}

		public double MonitorLevel
		{
			get
			{
				return monitor.Level;
			}
			set
			{
				monitor.Level = value;
			}
		}

		public double TalkBackLevel
		{
			get
			{
				return talkBack.Level;
			}
			set
			{
				talkBack.Level = value;
			}
		}

		public ZenveNo.GeneralHardware.Audiometer.IMonitorOutput MonitorOutput
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public ZenveNo.GeneralHardware.Audiometer.IMonitorOutput AssistantMonitorOutput
		{
			get
			{
				throw new NotSupportedException();
			}
		}

		public double FftFrequencyStep
		{
			get
			{
				return fftMeasurement.FrequencyStep;
			}
		}

		public int FftPoints
		{
			get
			{
				// Fixed at 512 rather than read from the FFT measurement, unlike FftFrequencyStep.
				return 512;
			}
		}

		public bool FftActive
		{
			get
			{
				return fftActive;
			}
		}

		public event FftMultiInputsMeasurementDelegate NewFft
		{
			add
			{
				FftMultiInputsMeasurementDelegate fftMultiInputsMeasurementDelegate = newFft;
				FftMultiInputsMeasurementDelegate fftMultiInputsMeasurementDelegate2;
				// Same lock-free compare-and-swap subscribe loop as the channel's VuMeterData
				// event.
				do
				{
					fftMultiInputsMeasurementDelegate2 = fftMultiInputsMeasurementDelegate;
					FftMultiInputsMeasurementDelegate value2 = (FftMultiInputsMeasurementDelegate)Delegate.Combine(fftMultiInputsMeasurementDelegate2, value);
					fftMultiInputsMeasurementDelegate = Interlocked.CompareExchange<FftMultiInputsMeasurementDelegate>(ref newFft, value2, fftMultiInputsMeasurementDelegate2);
				}
				while (fftMultiInputsMeasurementDelegate != fftMultiInputsMeasurementDelegate2);
			}
			remove
			{
				FftMultiInputsMeasurementDelegate fftMultiInputsMeasurementDelegate = newFft;
				FftMultiInputsMeasurementDelegate fftMultiInputsMeasurementDelegate2;
				do
				{
					fftMultiInputsMeasurementDelegate2 = fftMultiInputsMeasurementDelegate;
					FftMultiInputsMeasurementDelegate value2 = (FftMultiInputsMeasurementDelegate)Delegate.Remove(fftMultiInputsMeasurementDelegate2, value);
					fftMultiInputsMeasurementDelegate = Interlocked.CompareExchange<FftMultiInputsMeasurementDelegate>(ref newFft, value2, fftMultiInputsMeasurementDelegate2);
				}
				while (fftMultiInputsMeasurementDelegate != fftMultiInputsMeasurementDelegate2);
			}
		}

		/// <summary>
		/// Updates the FFT active flag depending on the inputs that have FFT measurement enabled.
		/// </summary>
		internal void UpdateFftActive()
		{
			// While stopped the flag is left unchanged and Stop clears it. Example: if channel 0
			// has MeasureFft false and channel 1 true, the loop breaks at index 1 and FftActive
			// becomes true.
			if (IsRunning)
			{
				bool active = false;
				IInputAttenuator[] inputs = Inputs;
				for (int i = 0; i < inputs.Length; i++)
				{
					if (((InputAttenuatorChannel)inputs[i]).MeasureFft)
					{
						active = true;
						break;
					}
				}
				fftActive = active;
			}
		}

		private void OnNewMeasurement(double[] firstInput, double[] secondInput)
		{
			if (newFft != null)
			{
				// Packs the two spectra into one jagged array, first input at index 0 and second
				// at index 1; with no subscribers the results are dropped.
				newFft(new double[][] { firstInput, secondInput });
			}
		}

		private readonly IInputControl inputControl;

		private readonly IInputAttenuator[] inputAttenuators;

		private readonly IOutputControl outputControl;

		private readonly IOutputAttenuator[] outputAttenuators;

		private readonly IAudiometerControl audiometerControl;

		private readonly IFftMeasurement fftMeasurement;

		private readonly IMonitorControl monitor;

		private readonly ITalkBackControl talkBack;

		private bool fftActive;

		/// <summary>
		/// Fft measurement event
		/// </summary>
		private FftMultiInputsMeasurementDelegate newFft;
	}
}
