/*
 * Collects magnitude FFT frames from the reference and measured input channels and reports them in
 * decibels, both per frame and as a running average. SetupMeasurement resets the averages, sends
 * the DSP configuration and registers connection_NewEvent for new FFT events, and MeasurementEnded
 * deletes those events. Each event is matched to a channel by its mask and fills that channel's
 * arrays. Once both channels have delivered a frame, NewMeasurement and NewRawMeasurement are
 * invoked and the averaging counter advances. The protected fields are shared with the complex
 * subclass, which reuses the channel-mask bookkeeping.
 */
#region Using Directives

using System;
using System.IO;

using Hardware.DacControl;
using Hardware.Inputs;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.StandardCommunication;
using ZALNERO.Thor.Common.HardwareControl;
using Measurement.Core;

#endregion

namespace App.FftMeasurement
{
	class FftMeasurement2 : MeasurementBase, IFftMeasurement, ISubstitutionReferenceControl
	{
		const int PointsCount = 512;

		#region Constructor

		public FftMeasurement2(DacController controller)
			: base(controller, MeasuringType.Fft)
		{
		}

		#endregion

		#region IFftMeasurement implementation

		/// <summary>
		/// Bin spacing of a 1024-point FFT at 44100 Hz, about 43.07 Hz.
		/// </summary>
		public double FrequencyStep { get { return 44100.0 / 1024.0; } }

		public virtual int PointCount { get { return PointsCount; } }

		/// <summary>
		/// Requires a connected device; the value depends on the protocol build and, from build 17
		/// on, also on secondaryTimeout.
		/// </summary>
		public int SingleMeasurementTime
		{
			get
			{
				if (!HardwareField.Connected)
					throw new DeviceNotFoundException();
				if (HardwareField.GetProtocolVersion().Build >= 17)
				{
					if (HardwareField.secondaryTimeout == 2)
						return 45;
					return 91;
				}
				return 43;
			}
		}

		/// <summary>
		/// Setting the count restarts averaging, so the next frame pair replaces the averages
		/// before the weight shrinks again.
		/// </summary>
		public int AverageCount
		{
			get { return averageLimit; }
			set
			{
				averageLimit = value;
				averageMeasurementNumber = 0;
			}
		}

		public FftWindow FftWindow
		{
			get { return fftWindow; }
			set { fftWindow = value; }
		}

		public FftMeasurementDelegate NewMeasurement { get; set; }

		public FftMeasurementDelegate NewRawMeasurement { get; set; }

		/// <summary>
		/// True from protocol build 9 on; throws DeviceNotFoundException when the device is not
		/// connected.
		/// </summary>
		public bool SendsReferenceData
		{
			get
			{
				if (!HardwareField.Connected)
					throw new DeviceNotFoundException();
				return HardwareField.GetProtocolVersion().Build >= 9;
			}
		}

		#endregion

		#region Protected Fields

		/// <summary>
		/// Upper bound on the averaging counter; once it is reached, each new frame gets weight
		/// 1/(averageLimit+1).
		/// </summary>
		protected int averageLimit;
		protected int firstInputTag;
		protected int receivedMask;
		protected int secondInputTag;
		protected FftWindow fftWindow;

		#endregion

		#region Private Fields

		int averageMeasurementNumber;
		readonly double[] averageOutputMeasurement = new double[PointsCount];
		readonly double[] averageInputMeasurement = new double[PointsCount];
		readonly double[] outputAverageRaw = new double[PointsCount];
		readonly double[] inputAverageRaw = new double[PointsCount];
		readonly double[] outputMeasurement = new double[PointsCount];
		readonly double[] inputMeasurement = new double[PointsCount];

		#endregion

		#region Private Methods

		protected override void SetupMeasurement()
		{
			receivedMask = 0;
			firstInputTag = ((InputChannel)ReferenceControlField.Input).GetChannelMask();
			secondInputTag = ((InputChannel)MeasureInputField.Input).GetChannelMask();

			averageMeasurementNumber = 0;

			// Only the linear power averages are cleared; the dB arrays are overwritten by each
			// channel's next frame.
			for (int i = 0; i < PointsCount; i++)
			{
				outputAverageRaw[i] = 0;
				inputAverageRaw[i] = 0;
			}

			CommandBus.SendCommand(CommandCode.DSP_SET_CONTROL, 1024);

			Parameters parameters = new Parameters();
			parameters.Write(100f);
			parameters.Write(10000f);
			CommandBus.SendCommand(CommandCode.DSP_SET_SIGNAL, ref parameters);

			CommandBus.SendCommand(CommandCode.DSP_SET_WINDOW, fftWindow);
			ReferenceControlField.Output.Signal.SignalType = ReferenceControlField.Output.Signal.SignalType;

			CommandBus.SendCommand(CommandCode.DSP_SET_FFT, CalibrationFlags.None, HardwareField.primaryTimeout, HardwareField.secondaryTimeout, CalibrationFlags.None);

			CommandBus.AddEventHandler(CommandCode.DSP_NEW_FFT, new NewEventDelegate(connection_NewEvent));
			// With a secondary output present, the measurement is reported as intermodulation
			// distortion instead of plain FFT.
			if (ReferenceControlField.SecondaryOutput == null)
			{
				MeasuringTypeField = MeasuringType.Fft;
				return;
			}
			MeasuringTypeField = MeasuringType.IntermodulatedDistortion;
		}

		protected override void MeasurementEnded()
		{
			base.MeasurementEnded();
			// Deletes the DSP_NEW_FFT events registered in SetupMeasurement.
			CommandBus.DeleteEvents(CommandCode.DSP_NEW_FFT);
		}

		void connection_NewEvent(ushort eventId, Parameters parameters, Stream stream, int index)
		{
			// primaryTimeout serves as the number of floats per frame; it must not exceed
			// PointsCount, or the array writes throw IndexOutOfRangeException.
			int size = HardwareField.primaryTimeout;
			parameters.ReadInt16();
			parameters.ReadInt16();
			int signalSource = parameters.ReadInt16();
			float temperature = parameters.Read<float>();

			double inAve = 1.0 / (averageMeasurementNumber + 1);
			BinaryReader reader = new BinaryReader(stream);
			if (signalSource == firstInputTag)
			{
				stream.Position = 0;
				for (int i = 0; i < size; i++)
				{
					// Each value is squared to a power; the average is kept in linear power and
					// converted to dB only afterwards, so the averaging never operates on
					// logarithms. A zero value gives negative infinity in dB.
					double v = (double)reader.ReadSingle();
					double v2 = v * v;
					outputAverageRaw[i] = outputAverageRaw[i] * (1 - inAve) + v2 * inAve;
					outputMeasurement[i] = 10 * Math.Log10(v2) + 124; 
					averageOutputMeasurement[i] = 10 * Math.Log10(outputAverageRaw[i]) + 124;
				}
			}
			if (signalSource == secondInputTag)
			{
				stream.Position = 0;
				for (int i = 0; i < size; i++)
				{
					double v = (double)reader.ReadSingle();
					double v2 = v * v;
					inputAverageRaw[i] = inputAverageRaw[i] * (1 - inAve) + v2 * inAve;
					inputMeasurement[i] = 10 * Math.Log10(v2) + 124;
					averageInputMeasurement[i] = 10 * Math.Log10(inputAverageRaw[i]) + 124;
				}
			}
			// Masks accumulate until both channels have reported; the delegates receive field
			// arrays that later frames reuse and overwrite.
			receivedMask |= signalSource;

			if (receivedMask == (firstInputTag | secondInputTag))
			{
				receivedMask = 0;
				if (NewMeasurement != null)
					NewMeasurement(averageOutputMeasurement, averageInputMeasurement);
				if (NewRawMeasurement != null)
					NewRawMeasurement(outputMeasurement, inputMeasurement);

				// The counter stops at averageLimit, which turns the running mean into an
				// exponential average.
				if (averageMeasurementNumber < averageLimit)
					averageMeasurementNumber++;
			}
			ReportSignalMeasurement(temperature);
		}

		#endregion
	}
}
