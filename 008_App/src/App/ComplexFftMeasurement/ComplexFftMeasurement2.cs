/*
 * Turns complex FFT frames from two input channels into per-bin levels in dB and phases. Once a
 * frame from each channel has arrived, it reports both a smoothed view and a raw view.
 * SetupMeasurement resets the averages and lets the base class configure the device. It then
 * resends the DSP settings for a complex 256-bin FFT and registers connection_NewEvent. Each event
 * fills the output or input SpectrumBuffers through CalculateValues; when both channels are
 * present, the phase difference between them is unwrapped and averaged, or just wrapped, and
 * handed to the delegates set through IComplexFftMeasurement.
 */
#region Using Directives

using System;
using System.IO;

using App.FftMeasurement;
using Hardware.DacControl;
using Hardware.Inputs;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.StandardCommunication;
using ZALNERO.Thor.Common.HardwareControl;

using MicrophoneInput = ZenveNo.HardwareControl.Hardware.MicrophoneInput;

#endregion

namespace App.ComplexFftMeasurement
{
	class ComplexFftMeasurement2 : FftMeasurement2, IComplexFftMeasurement
	{
		const int BinCount = 256;

		/// <summary>
		/// Per-channel storage of BinCount values: the latest level and phase of each bin, plus a
		/// running level average that carries over between frames until ClearAveragedLevels is
		/// called.
		/// </summary>
		class SpectrumBuffers
		{
			public double[] levels;
			public double[] phases;
			public double[] averagedLevels;

			public void ClearAveragedLevels()
			{
				for (int i = 0; i < BinCount; i++)
				{
					averagedLevels[i] = 0;
				}
			}
			public SpectrumBuffers()
			{
				levels = new double[BinCount];
				phases = new double[BinCount];
				averagedLevels = new double[BinCount];
			}
		}

		#region Constructor

		public ComplexFftMeasurement2(DacController controller)
			: base(controller)
		{
			// One buffer set per channel: output is filled from frames tagged with the reference
			// channel mask, input from frames tagged with the measured channel mask.
			output = new SpectrumBuffers();
			input = new SpectrumBuffers();
			// Holds the averaged phase difference across frames; CalculateAverageDifference reads
			// each bin's previous value here to unwrap the new one.
			averageOutputMinusInput = new double[BinCount];
			outputMinusInput = new double[BinCount];
		}

		#endregion

		#region IFftMeasurement implementation

		public override int PointCount { get { return 512; } }

		ComplexFftMeasurementDelegate IComplexFftMeasurement.NewMeasurement
		{
			get { return newMeasurement; }
			set { newMeasurement = value; }
		}

		ComplexFftMeasurementDelegate IComplexFftMeasurement.NewRawMeasurement
		{
			get { return newRawMeasurement; }
			set { newRawMeasurement = value; }
		}

		#endregion

		#region Private Fields
		/// <summary>
		/// Counts completed frame pairs for the averaging weight 1/(n+1); since it stops at
		/// averageLimit, the weight settles at 1/(averageLimit+1).
		/// </summary>
		int averageMeasurementNumber;
		readonly SpectrumBuffers output;
		readonly SpectrumBuffers input;
		double[] averageOutputMinusInput;
		double[] outputMinusInput;
		ComplexFftMeasurementDelegate newMeasurement;
		ComplexFftMeasurementDelegate newRawMeasurement;
		#endregion

		#region Private Methods

		protected override void SetupMeasurement()
		{
			output.ClearAveragedLevels();
			input.ClearAveragedLevels();
			averageMeasurementNumber = 0;

			// The base call sends the real-valued FFT settings and registers its own handler; the
			// commands below follow it, so the complex settings are the last ones sent.
			base.SetupMeasurement();

			receivedMask = 0;
			firstInputTag = ((InputChannel)ReferenceControlField.Input).GetChannelMask();
			secondInputTag = ((InputChannel)MeasureInputField.Input).GetChannelMask();

			CommandBus.SendCommand(CommandCode.DSP_SET_CONTROL, 1024);

			Parameters parameters = new Parameters();
			parameters.Write(20f);
			parameters.Write(10000f);
			CommandBus.SendCommand(CommandCode.DSP_SET_SIGNAL, ref parameters);

			CommandBus.SendCommand(CommandCode.DSP_SET_WINDOW, fftWindow);
			// Reassigning the current value runs the SignalType setter again, after the window
			// command.
			ReferenceControlField.Output.Signal.SignalType = ReferenceControlField.Output.Signal.SignalType;

			CommandBus.SendCommand(CommandCode.DSP_SET_FFT, CalibrationFlags.Complex, 256, 4, CalibrationFlags.Complex);

			CommandBus.AddEventHandler(CommandCode.DSP_NEW_FFT, new NewEventDelegate(connection_NewEvent));
			MeasuringTypeField = MeasuringType.Fft;
		}

		/// <summary>
		/// Handles one FFT frame: the parameters carry two skipped 16-bit values, the channel mask
		/// of the source and a temperature, and the stream carries the bin data.
		/// </summary>
		void connection_NewEvent(ushort eventId, Parameters parameters, Stream stream, int index)
		{
			parameters.ReadInt16();
			parameters.ReadInt16();
			int signalSource = parameters.ReadInt16();
			float temperature = parameters.Read<float>();

			// Running-average weight: 1 for the first pair, so the frame replaces the average, and
			// 0.25 once three pairs have been counted.
			double inAve = 1.0 / (averageMeasurementNumber + 1);
			BinaryReader reader = new BinaryReader(stream);
			if (signalSource == firstInputTag)
			{
				// Rewinding makes each frame be read from the start of the stream.
				stream.Position = 0;
				bool hasPhaseShift = IsFirstInput(ReferenceControlField.Input.Input);
				CalculateValues(inAve, reader, hasPhaseShift, output);
			}
			if (signalSource == secondInputTag)
			{
				stream.Position = 0;
				bool hasPhaseShift = IsFirstInput(MeasureInputField.Input.Input);
				CalculateValues(inAve, reader, hasPhaseShift, input);
			}
			// Sources accumulate as bits; with tags of 1 and 2 the mask reaches 3 only after both
			// channels have arrived, in either order, and is then reset for the next pair.
			receivedMask |= signalSource;

			if (receivedMask == (firstInputTag | secondInputTag))
			{
				receivedMask = 0;
				if (newMeasurement != null)
				{
					// Both buffers now hold this pair's data, which the difference needs.
					CalculateAverageDifference(inAve);
					newMeasurement(output.averagedLevels, input.averagedLevels, averageOutputMinusInput);
				}
				if (newRawMeasurement != null)
				{
					CalculateDifference(output.phases, input.phases, outputMinusInput);
					newRawMeasurement(output.levels, input.levels, outputMinusInput);
				}
				if (averageMeasurementNumber < averageLimit)
					averageMeasurementNumber++;
			}
			ReportSignalMeasurement(temperature);
		}

		/// <summary>
		/// Reads BinCount pairs of 32-bit floats, real part then imaginary part, from the current
		/// stream position. Negating both parts shifts the phase by π and leaves the level
		/// unchanged; a zero bin yields negative infinity from Math.Log10(0).
		/// </summary>
		void CalculateValues(double inAve, BinaryReader reader, bool hasPhaseShift, SpectrumBuffers buffers)
		{
			double[] levels = buffers.levels;
			double[] phases = buffers.phases;
			double[] averagedLevels = buffers.averagedLevels;

			for (int i = 0; i < BinCount; i++)
			{
				double real = reader.ReadSingle();
				double imaginary = reader.ReadSingle();
				if (hasPhaseShift)
				{
					real = -real;
					imaginary = -imaginary;
				}
				levels[i] = CalculateMagnitude(real, imaginary);
				phases[i] = CalculatePhase(real, imaginary);
				averagedLevels[i] = averagedLevels[i] * (1 - inAve) + levels[i] * inAve;
			}
		}

		/// <summary>
		/// Only LeftOutput is treated as phase-inverted; every other input is read as it is.
		/// </summary>
		bool IsFirstInput(MicrophoneInput input)
		{
			switch (input)
			{
				case MicrophoneInput.LeftOutput:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// For each bin, the current phase difference and the previous average are moved by whole
		/// turns until they lie within π of each other, so a jump across ±π does not pull the
		/// average through zero. Example: current 3.0 and previous -3.0 differ by 6.0, so 2π is
		/// subtracted from the current value, giving about -3.28.
		/// </summary>
		void CalculateAverageDifference(double inAve)
		{
			double[] outputPhases = output.phases;
			double[] inputPhases = input.phases;
			double[] inputAverageMagnitude = input.averagedLevels;
			double[] inputMagnitude = input.levels;

			for (int i = 0; i < BinCount; i++)
			{
				double magnitudeValue = inputMagnitude[i];

				double relativePhaseShift = outputPhases[i] - inputPhases[i];
				double unwrapRelativePhaseShift = averageOutputMinusInput[i];

				while (Math.Abs(relativePhaseShift - unwrapRelativePhaseShift) > Math.PI)
				{
					if (relativePhaseShift > unwrapRelativePhaseShift)
						relativePhaseShift -= 2 * Math.PI;
					else
						unwrapRelativePhaseShift -= 2 * Math.PI;
				}

				// The blend weight scales with the current input level relative to its average,
				// both in the dB units of CalculateValues; an average of exactly zero falls back
				// to a ratio of 1.
				double alpha = inputAverageMagnitude[i] == 0 ? 1: (magnitudeValue / inputAverageMagnitude[i]);
				double low_pass_alpha = inAve * alpha;
				averageOutputMinusInput[i] = (relativePhaseShift) * low_pass_alpha + (unwrapRelativePhaseShift) * (1 - low_pass_alpha);
			}
			// Unwrapping can leave values outside ±π, so the stored averages are folded back.
			WrapAll(averageOutputMinusInput);
		}

		void CalculateDifference(double[] outputP, double[] inputP, double[] difference)
		{
			for (int i = 0; i < BinCount; i++)
			{
				difference[i] = outputP[i] - inputP[i];
			}
			WrapAll(difference);
		}

		/// <summary>
		/// Folds each value into [-π, π] by whole turns; for example, 4.0 becomes about -2.28. NaN
		/// passes through unchanged.
		/// </summary>
		void WrapAll(double[] toWrap)
		{
			for (int i = 0; i < BinCount; i++)
			{
				double d = toWrap[i];

				while (d < -Math.PI)
					d += 2 * Math.PI;
				while (d > Math.PI)
					d -= 2 * Math.PI;
				toWrap[i] = d;
			}
		}

		/// <summary>
		/// Bin power in decibels, 10·log10(r²+i²), plus a fixed offset of 124.
		/// </summary>
		static double CalculateMagnitude(double r, double i)
		{
			double realTwo = r * r;
			double imaginaryTwo = i * i;
			double magnitudeSquared = realTwo + imaginaryTwo;

			return 10 * Math.Log10(magnitudeSquared) + 124;
		}

		/// <summary>
		/// Angle in radians within [-π, π]; Math.Atan2 takes the imaginary part first.
		/// </summary>
		static double CalculatePhase(double r, double i)
		{
			return Math.Atan2(i, r);
		}
		#endregion
	}
}
