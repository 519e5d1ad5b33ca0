/*
 * Measures time-domain sample blocks from the reference and measure microphone channels.
 * SetupMeasurement stores both channel masks, puts both channels into calibration, can add output
 * linearization, and clears all buffers. DoAnalysis waits up to 500 ms per pass for data or stop.
 * After each block it updates the RMS meters. Once the reference feed reports ready, it places the
 * first quarter of each block into one quarter of two 4096-sample buffers. After four such blocks
 * it scales the output buffer, blends both buffers into running averages and publishes them.
 */
namespace TimeDelayMeasurements
{
	using System;
	using System.Threading;
	using System.IO;

	using ZenveNo.HardwareControl.HitRem;

	using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
	using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalPath;

	using ExponentialAverage;
	using HitRemMeasurements;
	using HitRemProcessing;
	using InputDevices;
	using SpectralSmoothing;

	internal class TimeDelayMeasurement : MeasurementBase, IRawSampleMeasurement
	{
		private readonly SignalBufferController signalBufferController;
		private int currentAverageIndex;
		private int averageCount;

		/// <summary>
		/// Stores the reference channel's ChannelMask, read before BeginCalibration changes the
		/// channel state.
		/// </summary>
		protected int firstChannelIndex;
		protected int bufferIndex;
		protected int secondChannelIndex;

		#region local buffers

		private readonly double[] outputDataBufferList;
		private readonly double[] measInputDataBufferList;
		private readonly double[] outputFunction;
		private readonly double[] measInputFunction;
		/// <summary>
		/// Filled by MeasureRmsCalibration.Process on each block, then passed as a one-row list to
		/// CheckMeasuredLevels.
		/// </summary>
		private readonly double[] outputShape;

		#endregion

		private TimeDelayMeasurementDelegate _NewMeasurement;
		private TimeDelayMeasurementDelegate _NewRawMeasurement;

		public TimeDelayMeasurement(HardwareControl hCtrl)
			: base(hCtrl)
		{
			averageCount = 10;
			// buffers
			outputDataBufferList = new double[PointCount];
			measInputDataBufferList = new double[PointCount];
			outputFunction = new double[PointCount];
			measInputFunction = new double[PointCount];
			outputShape = new double[1024];

			signalBufferController = Hardware.SignalBufferController;
			PrimaryAverager = new HitRemProcessor();
			SecondaryAverager = null;
		}

		public int PointCount => 4096;

		public int SampleRate => 44100;

		public int AverageCount { get { return averageCount; } set { averageCount = value; } }

		public bool QueueContainsData => false;

		public TimeDelayMeasurementDelegate NewMeasurement { get { return _NewMeasurement; } set { _NewMeasurement = value; } }
		public TimeDelayMeasurementDelegate NewRawMeasurement { get { return _NewRawMeasurement; } set { _NewRawMeasurement = value; } }

		protected override void SetupMeasurement()
		{
			// get hw 
			var inp = (MicrophoneChannel)ReferenceHardware.Input;
			// Both casts throw InvalidCastException if either input is not a MicrophoneChannel.
			var dig = (MicrophoneChannel)MeasureInput.Input;

			// save state
			firstChannelIndex = inp.ChannelMask;
			secondChannelIndex = dig.ChannelMask;

			// change states
			inp.BeginCalibration(true);
			dig.BeginCalibration(true);

			// link settings
			if (ReferenceHardware.OutputLinearization != null)
			{
				int outputIndex = ReferenceHardware.GetOutput().Index;
				var smoothing = new SpectralSmoothingGenerator(signalBufferController[outputIndex]);
				smoothing.SetWeights(ReferenceHardware.OutputLinearization);
				signalBufferController[outputIndex] = smoothing;
			}
			Array.Clear(outputDataBufferList, 0, PointCount);
			Array.Clear(measInputDataBufferList, 0, PointCount);
			Array.Clear(outputFunction, 0, PointCount);
			Array.Clear(measInputFunction, 0, PointCount);
			Array.Clear(outputShape, 0, outputShape.Length);

			bufferIndex = 0;

			currentAverageIndex = 0;

			// referencing
			if (MeasureRmsCalibration == null)
				MeasureRmsCalibration = new ExponentialPowerAverager();
		}

		protected override void MeasurementEnded()
		{
			base.MeasurementEnded();
		}

		protected internal override void DoAnalysis()
		{
			try
			{
				// Read once per run; every assembled output buffer is multiplied by this factor
				// before averaging.
				double colorNoise = ReferenceHardware.GetCorrectionCurve().AverageScale;
				int decimator = 0;
				EventWaitHandle[] evWaitList = new EventWaitHandle[] {
					DataReadySignal, StopSignal };
				while (IsRunning)
				{
					// On timeout WaitAny returns WaitHandle.WaitTimeout, so the loop still calls
					// TryMeasure and rechecks IsRunning.
					int eventIdx = WaitHandle.WaitAny(evWaitList, 500);
					if (eventIdx == 1)
						break; // measurement was stopped

					double[] rawOutData, rawInData;
					bool callNewData;
					if (TryMeasure(out rawOutData, out rawInData, out callNewData))
					{
						if (!IsRunning)
							break; // measurement was stopped

						// assign target data
						if(ReferenceRmsCalibration != null)
							ReferenceRmsCalibration.Process(rawOutData, null);
						MeasureRmsCalibration.Process(rawInData, outputShape);
						RmsMeter.UpdateRmsMeterPair(ReferenceRmsCalibration, MeasureRmsCalibration);

						double[] refInputFunction = (double[])rawOutData.Clone();

						PrimaryAverager.ComputeAverage(refInputFunction);
						bool refInputReady = ReferenceHardware.TryFeed(refInputFunction, callNewData);

						if (refInputReady)
						{
							// Computed on each ready block but used only on every fourth; the
							// index rises only after a publish, so the step falls to
							// 1/(averageCount+1), 1/11 by default.
							double averageStep = 1.0 / (currentAverageIndex + 1);

							// Increments before the copy, so quarter offsets go 1024, 2048, 3072,
							// then 0, and the block landing at 0 completes the buffer.
							decimator = (decimator + 1) % 4;

							// assign
							Array.Copy(rawOutData, 0, outputDataBufferList, decimator * (PointCount / 4), PointCount / 4);
							Array.Copy(rawInData, 0, measInputDataBufferList, decimator * (PointCount / 4), PointCount / 4);

							if (decimator == 0)
							{
								// perform averaging x4 point better resol for display
								ScaleBuffer(outputDataBufferList, colorNoise);

								BlendAverage(outputDataBufferList, outputFunction, averageStep);
								BlendAverage(measInputDataBufferList, measInputFunction, averageStep);

								// pass function
								_NewMeasurement?.Invoke(outputFunction, measInputFunction);
								_NewRawMeasurement?.Invoke(outputDataBufferList, measInputDataBufferList);
								// A true result ends DoAnalysis before the average index advances.
								if (AdvanceCycle())
									return;

								if (currentAverageIndex < averageCount)
									currentAverageIndex++;
							}
						}

						// Checked on every measured block, whether or not the reference feed was
						// ready.
						if (CheckMeasuredLevels(refInputFunction, new double[][] { outputShape }))
							return;
						// Runs only when TryMeasure succeeded; timed-out or failed passes loop
						// without the delay.
						DataProcessor.DelayToLessenCPU();
					}
				} // end of main loop
			}
			catch (FileLoadException)
			{
			}
		}

		/// <summary>
		/// Changes arrayA in place; there is no copy.
		/// </summary>
		private void ScaleBuffer(double[] arrayA, double scalar)
		{
			for (int i = 0; i < arrayA.Length; ++i)
				arrayA[i] *= scalar;
		}

		/// <summary>
		/// Blends in place: arrayB = arrayB·(1−s) + arrayA·s. With s = 0.25, old 4 and new 8 give
		/// 5; s = 1 replaces arrayB.
		/// </summary>
		private void BlendAverage(double[] arrayA, double[] arrayB, double step_AfterAverage)
		{
			for (int i = 0; i < arrayA.Length; i++)
				arrayB[i] = (arrayB[i] * (1.0f - step_AfterAverage)) + (arrayA[i] * step_AfterAverage);
		}
	}
}
