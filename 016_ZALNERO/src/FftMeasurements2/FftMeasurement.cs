/*
 * Runs a continuous multi-input spectrum measurement. The static constructor builds window tables
 * scaled to a mean of 1. SetupMeasurement creates a power averager for each assigned input and can
 * wrap the output generator in linearization smoothing. DoAnalysis then waits for data or stop,
 * turns each 1024-sample block per input into a 512-bin power spectrum, and blends it into a
 * per-input octave filter bank with a shrinking step. Results go to the raw and averaged delegates
 * on every second spectrum block. The selected window is static, so setting FftWindow on one
 * instance changes it for all instances.
 */
namespace FftMeasurements2
{
	using System;
	using System.IO;
	using System.Threading;

	using MathNet.Numerics.Transformations;
	using MathNet.SignalProcessing.Windowing;

	using ZenveNo.GeneralHardware.HitRem;
	using ZenveNo.HardwareControl.HitRem;
	using ZenveNo.HardwareControl.Hardware;
	using ZenveNo.HitRemCore;

	using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
	using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalPath;

	using Configuration;
	using ExponentialAverage;
	using FilterBank;
	using HitRemMeasurements;
	using HitRemProcessing;
	using MeasureInputControls;
	using SpectralSmoothing;
	using IFftMultiInputsMeasurement = ZenveNo.HardwareControl.HitRem.IFftMultiInputsMeasurement;

	internal class FftMeasurement : MeasurementBase, IFftMultiInputsMeasurement
	{
		protected int averageTarget;
		protected FftWindow selectedWindow;
		private int currentAverageIndex;
		private int rawMeasCnt;
		/// <summary>
		/// Holds one filter bank per input slot, four in all like inputControls; DoAnalysis fills
		/// their correction weights in order, only for slots whose Input is non-null.
		/// </summary>
		private readonly OctaveFilterBank[] fftSmootherList;

		private FftMultiInputsMeasurementDelegate _NewMeasurement;
		private FftMultiInputsMeasurementDelegate _NewRawMeasurement;

		#region Window functions

		private readonly SignalBufferController signalBufferController;
		private static readonly RealFourierTransformation fourierTransformer = new RealFourierTransformation();

		/// <summary>
		/// Shared by all instances and set only through the FftWindow setter; entry 0 of the table
		/// is null, the rectangular case.
		/// </summary>
		private static double[] windowFunction;
		private static readonly double[][] predefinedWindows;

		private static readonly OctaveFrequencies octaveFrequencies = OctaveFrequencies.Instance;

		private readonly double[][] averageList;
		protected readonly MeasureInputControl[] inputControls;

		private ExponentialPowerAverager firstTargetInputData;
		private ExponentialPowerAverager secondTargetInputData;
		private ExponentialPowerAverager[] measuredOutputDataControlList;

		static FftMeasurement()
		{
			MathNet.SignalProcessing.Windowing.Window[] wins = new MathNet.SignalProcessing.Windowing.Window[]
			{
				new BartlettWindow(),
				new HannWindow(),
				new HammingWindow(),
				new BlackmanWindow(),
				new GaussWindow(0.4),
				new BlackmanHarrisWindow(),
				new FlatTopWindow()
			};
			// One extra slot so index 0 can hold the rectangular window, letting (int)FftWindow
			// index the table directly.
			predefinedWindows = new double[wins.Length + 1][];
			predefinedWindows[0] = null; // rectangula window
			int idx = 1;
			foreach (var wn in wins)
			{
				// Matches the 1024-sample block that ComputeFFT transforms.
				wn.Width = 1024;
				double[] wf = wn.CopyToArray();
				// compute average
				double avg = 0;
				for (int i = 0; i < wf.Length; i++)
					avg += wf[i];
				avg /= wf.Length;
				// Dividing by the mean gives each table a mean of 1; a Hann table with mean about
				// 0.5 has every sample doubled.
				for (int i = 0; i < wf.Length; i++)
					wf[i] /= avg;
				predefinedWindows[idx++] = wf;
			}
		}

		public FftMeasurement(HardwareControl hCtrl)
			: base(hCtrl)
		{
			// buffers
			fftSmootherList = new OctaveFilterBank[]
			{
				new OctaveFilterBank(),
				new OctaveFilterBank(),
				new OctaveFilterBank(),
				new OctaveFilterBank()
			};
			// Gives one 1024-sample buffer per non-reference input, read in DoAnalysis at inputIdx
			// - 1.
			averageList = new double[InputControl.ChannelCount - 1][];
			inputControls = new MeasureInputControl[4];
			// Slot order (reference, measure input, two extra inputs) must match
			// measuredOutputDataControlList and the rows returned by MeasureLevels.
			inputControls[0] = ReferenceHardware;
			inputControls[1] = MeasureInput;
			inputControls[2] = new MeasureInputControl(DataProcessor);
			inputControls[3] = new MeasureInputControl(DataProcessor);
			signalBufferController = Hardware.SignalBufferController;
			PrimaryAverager = new HitRemProcessor();
			SecondaryAverager = null;
			for (int i = 0; i < averageList.Length; i++)
				averageList[i] = new double[1024];
		}

		/// <summary>
		/// 44100 / 1024 is about 43.07 Hz per bin.
		/// </summary>
		public double FrequencyStep => 44100.0 / 1024;

		/// <summary>
		/// Half of the 1024-point transform, the length ComputeFFT returns.
		/// </summary>
		public virtual int PointCount => 512;

		public int SingleMeasurementTime => 48;

		public int AverageCount
		{
			get { return averageTarget; }
			set
			{
				averageTarget = value;
				// Restarts the running average, so the next spectrum gets step 1 and replaces the
				// old one.
				currentAverageIndex = 0;
			}
		}

		public FftWindow FftWindow
		{
			get { return selectedWindow; }
			set
			{
				selectedWindow = value;
				// Casts the enum straight into the table; a value above 7 throws
				// IndexOutOfRangeException.
				windowFunction = predefinedWindows[(int)selectedWindow];
			}
		}

		public IMeasureInputControl[] MeasureInputControls => inputControls;

		FftMultiInputsMeasurementDelegate IFftMultiInputsMeasurement.NewMeasurement { get { return _NewMeasurement; } set { _NewMeasurement = value; } }
		FftMultiInputsMeasurementDelegate IFftMultiInputsMeasurement.NewRawMeasurement { get { return _NewRawMeasurement; } set { _NewRawMeasurement = value; } }

		#endregion

		public void RestartAverage()
		{
		}

		public bool IsMeasurementEnabled()
		{
			return true;
		}

		protected override void SetupMeasurement()
		{
			// measured inputs
			if (IsMeasurementEnabled())
			{
				IInput inp2 = inputControls[2].Input;
				// A slot with no input gets a null averager, and DoAnalysis skips null entries.
				firstTargetInputData = inp2 != null ? new ExponentialPowerAverager(inp2.Index) : null;
				inp2 = inputControls[3].Input;
				secondTargetInputData = inp2 != null ? new ExponentialPowerAverager(inp2.Index) : null;
			}
			else
			{
				firstTargetInputData = null;
				secondTargetInputData = null;
			}

			// referencing
			if (MeasureRmsCalibration == null)
				MeasureRmsCalibration = new ExponentialPowerAverager(MeasureInput.Input.Index);

			// Index i here is paired with inputRawDataList[i] in DoAnalysis, so the order must
			// stay reference, measure, first, second.
			measuredOutputDataControlList = new ExponentialPowerAverager[]
			{
				ReferenceRmsCalibration,
				MeasureRmsCalibration,
				firstTargetInputData,
				secondTargetInputData
			};

			// Linearization settings
			if (ReferenceHardware.OutputLinearization != null)
			{
				int outputIndex = ReferenceHardware.GetOutput().Index;
				// Wraps the current generator for that output and replaces it in the controller,
				// so later reads get smoothed output.
				var smoothing = new SpectralSmoothingGenerator(signalBufferController[outputIndex]);
				smoothing.SetWeights(ReferenceHardware.OutputLinearization);
				signalBufferController[outputIndex] = smoothing;
			}

			// encore une sotie analogique?
			currentAverageIndex = 0;
			if (ReferenceHardware.SecondaryOutput != null)
			{
				// Thrown after currentAverageIndex is reset but before rawMeasCnt is reset.
				throw new NotSupportedException("Magnum does not support multi synched out path");
			}

			rawMeasCnt = 0;
		}

		protected internal override void DoAnalysis()
		{
			int filterIdx = 0;
			foreach (var mc in inputControls)
				if (mc.Input != null)
					fftSmootherList[filterIdx++].BuildCorrectionWeights(mc.GetCorrectionCurve());

			// A FileLoadException ends the analysis quietly and is not rethrown.
			try
			{
				EventWaitHandle[] evWaitList = new EventWaitHandle[] {
					DataReadySignal,
					StopSignal
				};

				while (IsRunning)
				{
					// Index 0 is DataReadySignal and index 1 is StopSignal, the order of
					// evWaitList.
					int eventIdx = WaitHandle.WaitAny(evWaitList);
					if (eventIdx == 1)
						break; // measurement was stopped

					bool callNewData;
					double[][] inputRawDataList = MeasureLevels(inputControls, out callNewData);
					if (inputRawDataList == null)
						continue; // no valid data

					if (!IsRunning)
						break; // measurement was stopped

					// assign target data
					if (ReferenceRmsCalibration != null)
						ReferenceRmsCalibration.Process(inputRawDataList[0], null);

					// Starts at 1 because the reference row was handled above without an average
					// buffer, so averageList is offset by one.
					for (int inputIdx = 1; inputIdx < inputRawDataList.Length; ++inputIdx)
						if (measuredOutputDataControlList[inputIdx] != null)
							measuredOutputDataControlList[inputIdx]
							.Process(inputRawDataList[inputIdx], averageList[inputIdx - 1]);

					if(inputRawDataList.Length>1)
						RmsMeter.UpdateRmsMeters(measuredOutputDataControlList);

					// Works on a copy, so ComputeAverage and TryFeed leave the raw reference block
					// unchanged for the FFT below.
					double[] refInputFunction = (double[])inputRawDataList[0].Clone();

					PrimaryAverager.ComputeAverage(refInputFunction);
					bool refInputReady = ReferenceHardware.TryFeed(refInputFunction, callNewData);

					double[][] measuredFunctionList = new double[inputRawDataList.Length][];
					if (BackgroundNoiseFinished(refInputReady))
					{
						// Step is 1/(n+1): n = 0 gives 1 (replace), n = 3 gives 0.25; n stops at
						// averageTarget, so with a target of 10 the step stays at 1/11.
						double averageStep = 1.0 / (currentAverageIndex + 1);
						double[][] rawSpectra = new double[inputRawDataList.Length][];
						double[][] averagedSpectra = new double[inputRawDataList.Length][];

						for (int inputIdx = 0; inputIdx < inputRawDataList.Length; inputIdx++)
						{
							// do FFT
							ComputeFFT(inputRawDataList[inputIdx], out measuredFunctionList[inputIdx]);

							// do average and update buffers
							fftSmootherList[inputIdx].AddSpectrum(measuredFunctionList[inputIdx], averageStep);
							rawSpectra[inputIdx] = fftSmootherList[inputIdx].averagedSpectrum;
							averagedSpectra[inputIdx] = fftSmootherList[inputIdx].currentSpectrum;
						}

						// pass new results; every second cycle
						if (rawMeasCnt++ % 2 == 0)
						{
							// The counter is read before it is incremented, so counts 0, 2, 4…
							// publish; the first spectrum block after setup is sent.
							_NewRawMeasurement?.Invoke(rawSpectra);
							_NewMeasurement?.Invoke(averagedSpectra);

							// A true result ends DoAnalysis; currentAverageIndex is then not
							// advanced.
							if (AdvanceCycle())
								return;
						}

						if (currentAverageIndex < averageTarget)
							currentAverageIndex++;
					}

					// Runs on every data block, including those before background noise is
					// finished; true ends the analysis.
					if (CheckMeasuredLevels(refInputFunction, averageList))
						return;
					DataProcessor.DelayToLessenCPU();
				} // end of main loop
			}
			catch (FileLoadException)
			{
			}
		}

		protected override void SetRmsMeterCalibration()
		{
			base.SetRmsMeterCalibration();
			if (firstTargetInputData != null)
				firstTargetInputData.SetCalibration(inputControls[2].GetCorrectionCurve());
			if (secondTargetInputData != null)
				secondTargetInputData.SetCalibration(inputControls[3].GetCorrectionCurve());
		}

		#region private methods

		private void ComputeFFT(double[] realFunctionInput, out double[] squaredTransformationOutput)
		{
			// convert input function type and multiply it by window
			double[] realPart, imagPart;
			// Transforms 1024 samples from offset 0 with windowFunction applied; a null entry
			// stands for the rectangular window.
			fourierTransformer.TransformForward(
				realFunctionInput, 0, 1024,
				windowFunction, // window settings
				out realPart, out imagPart);

			// compute squared magnitude
			squaredTransformationOutput = new double[512];
			// Keeps only the first 512 bins and stores |X|² / 512 for each.
			for (int i = 0; i < 512; ++i)
			{
				double re = realPart[i];
				double im = imagPart[i];
				squaredTransformationOutput[i] = (re * re + im * im) / 512d;
			}
		}
		#endregion
	}
}
