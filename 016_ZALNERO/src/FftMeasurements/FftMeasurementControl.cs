/*
 * Runs a continuous two-channel FFT measurement on blocks of input and output samples. After a
 * warm-up skip and RMS calibration, each block is windowed and turned into 512-bin power spectra,
 * which are folded into two octave filter banks. The banks' averaged and current spectra go to the
 * subscribed delegates on every second accepted block. A static constructor builds the window
 * tables once, and FftWindow picks one of them. SetupMeasurement must run before DoAnalysis
 * because it resets the counters, chooses the skip count and makes sure MeasureRmsCalibration
 * exists.
 */
using System;
using System.IO;
using System.Threading;
using HitRemMeasurements;
using SpectralSmoothing;
using HitRemProcessing;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.Hardware;
using SignalType = ZenveNo.HardwareControl.Hardware.SignalType;
using ZenveNo.HardwareControl.HitRem;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalPath;
using ExponentialAverage;
using FilterBank;
using MathNet.Numerics.Transformations;
using System.Linq;
using MathNet.SignalProcessing.Windowing;
using IFftMeasurement = ZenveNo.HardwareControl.HitRem.IFftMeasurement;

namespace FftMeasurements
{
    class FftMeasurementControl : MeasurementBase, IFftMeasurement, ISubstitutionReferenceControl
    {
        /// <summary>
        /// Cap for countInput, which stops the weight 1/(countInput+1) from shrinking, so at steady
        /// state each new spectrum is added with weight 1/(averageTarget+1).
        /// </summary>
        protected int averageTarget;

        /// <summary>
        /// 43.06640625 is exactly 44100 / 1024; the transform in ComputePowerSpectra is 1024
        /// samples long.
        /// </summary>
        public double FrequencyStep
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 43.06640625; }
        }

        /// <summary>
        /// Matches the 512 power bins that ComputePowerSpectra produces per channel.
        /// </summary>
        public virtual int PointCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 512; }
        }

        public int SingleMeasurementTime
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return 48; }
        }

        public int AverageCount
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return averageTarget; }
            // Resetting countInput makes the next weightingFactor in DoAnalysis 1 again, so the
            // running average starts over.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { averageTarget = value; countInput = 0; }
        }

        protected FftWindow selectedWindow;

        public FftWindow FftWindow
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return selectedWindow; }
            // Looks up the table by the enum's integer value: 0 gives null, and 1 to 7 give the
            // normalized windows built in the static constructor.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { selectedWindow = value; windowCoefficients = windowTables[(int) selectedWindow]; }
        }

        /// <summary>
        /// Number of spectra in the running average, capped at averageTarget; countOutput counts
        /// accepted blocks and decides which ones are published.
        /// </summary>
        int countInput;
        int countOutput;

        /// <summary>
        /// Input (reference) and output (measure) spectrum accumulators; DoAnalysis loads their
        /// correction weights before the loop starts.
        /// </summary>
        readonly OctaveFilterBank inputSpectrum;
        readonly OctaveFilterBank outputSpectrum;

        FftMeasurementDelegate newMeasurement;

        public FftMeasurementDelegate NewMeasurement
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return newMeasurement; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { newMeasurement = value; }
        }

        FftMeasurementDelegate newRawMeasurement;

        public FftMeasurementDelegate NewRawMeasurement
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return newRawMeasurement; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { newRawMeasurement = value; }
        }

        public bool SendsReferenceData
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return true; }
        }

        /// <summary>
        /// Static, so one transform instance is shared by every FftMeasurementControl.
        /// </summary>
        static readonly RealFourierTransformation fourierTransform = new RealFourierTransformation();

        double[] windowCoefficients;

        /// <summary>
        /// Slot 0 is null for no window; slots 1 to 7 hold Bartlett, Hann, Hamming, Blackman,
        /// Gauss, Blackman-Harris and FlatTop, in that order.
        /// </summary>
        static readonly double[][] windowTables;

        readonly SignalBufferController signalBufferController;
        /// <summary>
        /// Filled by MeasureRmsCalibration.Process for each block and then passed to
        /// CheckMeasuredLevels.
        /// </summary>
        readonly double[] referenceBuffer;
        /// <summary>
        /// Blocks thrown away at the start of a run: 5 by default, or 0 when any output plays
        /// uniform white or pink noise.
        /// </summary>
        int skipCount;

        private static bool IsSupportedSignal(IOutput output)
        {
            return output.Signal.SignalType == SignalType.UniformWhiteNoise || output.Signal.SignalType == SignalType.UniformPinkNoise;
        }

        static FftMeasurementControl()
        {
            // The array order fixes the table index that each FftWindow value maps to.
            Window[] aw = new Window[] { new BartlettWindow(), new HannWindow(), new HammingWindow(), new BlackmanWindow(), new GaussWindow(0.4), new BlackmanHarrisWindow(), new FlatTopWindow()};
            // One extra slot, so that index 0 can stand for no window.
            windowTables = new double[aw.Length + 1][];
            windowTables[0] = null;

            int i = 1;
            foreach (var window in aw)
            {
                window.Width = 1024;
                double[] bt = window.CopyToArray();

                // Dividing by the mean makes every table average 1, so a constant signal sums to
                // the same value windowed or not; for example, a window averaging 0.5 is doubled
                // everywhere.
                double sum = 0.0;
                for (int u = 0; u < bt.Length; u++)
                    sum += bt[u];
                sum /= bt.Length;

                for (int u = 0; u < bt.Length; u++)
                    bt[u] /= sum;

                windowTables[i++] = bt;
            }
        }

        public FftMeasurementControl(HardwareControl hardwareControl) : base(hardwareControl)
        {
            inputSpectrum = new OctaveFilterBank();
            outputSpectrum = new OctaveFilterBank();
            referenceBuffer = new double[1024];
            // Default warm-up, which SetupMeasurement sets again on every run.
            skipCount = 5;

            signalBufferController = Hardware.SignalBufferController;

            PrimaryAverager = new HitRemProcessor();
            // Only PrimaryAverager is used in DoAnalysis.
            SecondaryAverager = null;
        }

        protected override void SetupMeasurement()
        {
            // Wraps the output's signal buffer in a smoothing generator that uses the
            // linearization weights, and puts it back in the same slot.
            if (ReferenceHardware.OutputLinearization != null)
            {
                int i = ReferenceHardware.GetOutput().Index;
                SpectralSmoothingGenerator smoothing = new SpectralSmoothingGenerator(signalBufferController[i]);
                smoothing.SetWeights(ReferenceHardware.OutputLinearization);
                signalBufferController[i] = smoothing;
            }

            countInput = 0;
            skipCount = 5;
            // With uniform white or pink noise on any output, no blocks are skipped.
            if(Hardware.GetControlInterface<IOutputControl>().Outputs.Any(IsSupportedSignal))
            {
                skipCount = 0;
            }
            if (ReferenceHardware.SecondaryOutput != null)
            {
                throw new NotSupportedException("secondary output is not supported for FFT measurement");
            }


            countOutput = 0;

            // An existing calibration averager is kept across runs; a new one is made only when
            // none is set.
            if (MeasureRmsCalibration == null)
            {
                MeasureRmsCalibration = new ExponentialPowerAverager();
            }
        }

        protected internal override void DoAnalysis()
        {
            // Correction curves are read once per run; if they change during the run, the weights
            // are not rebuilt.
            inputSpectrum.BuildCorrectionWeights(ReferenceHardware.GetCorrectionCurve());
            outputSpectrum.BuildCorrectionWeights(MeasureInput.GetCorrectionCurve());

            try
            {
                EventWaitHandle[] ewh = new EventWaitHandle[] { DataReadySignal, StopSignal };
                while (IsRunning)
                {
                    // Index 1 is StopSignal. A timeout returns WaitHandle.WaitTimeout rather than
                    // 1, so TryMeasure is still tried after a timeout.
                    if (WaitHandle.WaitAny(ewh, 500) == 1)
                        break;

                    double[] input, output; bool overloaded;
                    if (TryMeasure(out input, out output, out overloaded))
                    {
                        if (!IsRunning)
                            break;

                        // Warm-up blocks are dropped before they reach calibration, averaging or
                        // the spectra.
                        if (skipCount > 0)
                        {
                            skipCount--;
                            continue;
                        }

                        if (ReferenceRmsCalibration != null)
                            ReferenceRmsCalibration.Process(input, null);

                        MeasureRmsCalibration.Process(output, referenceBuffer);
                        RmsMeter.UpdateRmsMeterPair(ReferenceRmsCalibration, MeasureRmsCalibration);

                        // PrimaryAverager and TryFeed work on this copy, so ComputePowerSpectra
                        // still gets the input as received.
                        double[] ucln = (double[])input.Clone();

                        PrimaryAverager.ComputeAverage(ucln);

                        bool overload = ReferenceHardware.TryFeed(ucln, overloaded);

                        // Spectra are accumulated only after the background-noise phase reports
                        // finished, and that phase is given the TryFeed overload result.
                        if (BackgroundNoiseFinished(overload))
                        {
                            double[] spectrumInput, spectrumOutput;
                            ComputePowerSpectra(input, output, out spectrumInput, out spectrumOutput);

                            // The weight is 1 for countInput 0, 0.5 for 1 and 0.25 for 3, and it
                            // stays at 1/(averageTarget+1) once the cap is reached.
                            double weightingFactor = 1.0 / (countInput + 1);

                            inputSpectrum.AddSpectrum(spectrumInput, weightingFactor);
                            outputSpectrum.AddSpectrum(spectrumOutput, weightingFactor);

                            // The post-increment publishes when countOutput was 0, 2, 4 and so on,
                            // which is the first, third, fifth accepted block; AdvanceCycle is
                            // checked only on these blocks.
                            if ((countOutput++ & 1) == 0)
                            {
                                if (newRawMeasurement != null)
                                {
                                    newRawMeasurement(
                                        inputSpectrum.averagedSpectrum,
                                        outputSpectrum.averagedSpectrum);
                                }

                                if (newMeasurement != null)
                                {
                                    newMeasurement(
                                        inputSpectrum.currentSpectrum,
                                        outputSpectrum.currentSpectrum);
                                }

                                if (AdvanceCycle()) return;
                            }

                            if (countInput < averageTarget)
                                countInput++;
                        }

                        // Runs for every block that was not skipped, including those from before
                        // the background-noise phase finished, using the averaged copy and the
                        // calibrated reference buffer.
                        if (CheckMeasuredLevels(ucln, new double[][] { referenceBuffer })) return;
                        DataProcessor.DelayToLessenCPU();
                    }
                }
            }
            catch (FileLoadException) { }
        }

        /// <summary>
        /// Both signals use the same window coefficients and only their first 1024 samples; only
        /// bins 0 to 511 are kept.
        /// </summary>
        void ComputePowerSpectra(double[] inputSignal, double[] outputSignal, out double[] inputPower, out double[] outputPower)
        {
            fourierTransform.TransformForward(
                inputSignal, 0, 1024,
                windowCoefficients,
                out double[] inputReal, out double[] inputImag);

            fourierTransform.TransformForward(
                outputSignal, 0, 1024,
                windowCoefficients,
                out double[] outputReal, out double[] outputImag);

            inputPower = new double[512];
            outputPower = new double[512];

            // power spectrum normalize to dft size 1024 and factor 2, because of half spectrum.
            for (int i = 0; i < 512; i++)
            {
                double r = inputReal[i];
                double m = inputImag[i];
                // For example, a bin with r = 512 and m = 0 gives 512 * 512 / 512 / 2 = 256.
                inputPower[i] = (r * r + m * m) / 512 / 2;

                r = outputReal[i];
                m = outputImag[i];
                outputPower[i] = (r * r + m * m) / 512 / 2;
            }
        }
    }
}
