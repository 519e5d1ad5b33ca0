/*
 * Builds a frequency-correction curve for an output and reference transducer pair from a
 * white-noise FFT measurement, or loads a stored curve when automatic linearization is on and one
 * exists. ConfigureMeasurement sets up the FFT task and swaps in its own NewMeasurement and
 * EndMeasurement handlers. OnNewMeasurement keeps the latest amplitude spectrum, and
 * OnEndMeasurement turns it into a curve, saves it and then calls the handler that was installed
 * before. LoadSpectrum feeds an external spectrum through the same calculation.
 */
using System;
using System.Collections.Generic;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.GeneralHardware;
using HitRemMeasurement;
using FftMeasurementDevice;
using SampleSequencing;
using IFftMeasurement = ZenveNo.HardwareControl.HitRem.IFftMeasurement;
using OutputTransducer = ZenveNo.GeneralHardware.HitRem.OutputTransducer;


namespace App.HitRem.Linearization
{
    class FftLinearizationControl: LinearizedMeasurementBase
    {
        private IFftMeasurement _measurement;
        /// <summary>
        /// Holds the EndMeasurement handler found before ConfigureMeasurement replaced it, so
        /// OnEndMeasurement can still call it after its own work.
        /// </summary>
        private EndMeasurementDelegate _origEndMEasurement;

		/// <summary>
		/// Latest spectrum in FFT bins; it stays null until a measurement delivers data or
		/// LoadSpectrum copies some in.
		/// </summary>
		private double[] _amplitudeData;

        private LinearizationManager _linearizationHandler;

        private LinearizationCurve _linearizationCurve;

        private IWaveFileControl _waveFileControl;

        private AudioSource _playbackControlConfig;

        

        public FftLinearizationControl(HitRemMeasurementBase c, MainHitRemLogic p, IMeasurementControl mc) : 
			base(c, p)
        {
            _linearizationCurve = new LinearizationCurve();
			_measurement = mc.CreateMeasurement<IFftMeasurement>();

            _linearizationHandler = p.GetLinearizationManager();

            _amplitudeData = null;

            _waveFileControl =
                p.GetHardware().GetControlInterface<IWaveFileControl>();

            _playbackControlConfig = p.GetAudioSource();
            
        }

        public override MeasurementFlags Type
        {
            get { return MeasurementFlags.Linearization; }
        }

        public override ZenveNo.HardwareControl.HitRem.IMeasurement ControlMeasurement
        {
            get { return _measurement; }
        }

        public override void ConfigureMeasurement()
        {
// Part for linearization
            if (_linearizationHandler.AutomaticLinearization)
            {

                InputTransducer inTr = Settings.RefenceTransducer;
                OutputTransducer outTr = Settings.OutputTransducer;

                if (_linearizationHandler.HasLinearizationCurve(inTr, outTr))
                {
                    _linearizationCurve = _linearizationHandler.LoadLinearizationCurve(inTr, outTr);
                    // A stored curve makes the measurement unnecessary, so completion is signalled
                    // at once with code 0 and configuration stops here.
                    if (_measurement.EndMeasurement != null) _measurement.EndMeasurement(0);
                    return;
                }
            }
            _amplitudeData = null;

			_measurement.SettleTime = 10;
			_measurement.SettleCycles = 5;
				
			_measurement.AverageTime = 50;
			_measurement.AverageCycles = 10;
			_measurement.Continuous = false;
			_measurement.PreconditionTime = 0;		
			_measurement.ReadOutTime = 40;
			_measurement.ReferenceControl.ReferenceMethod = ReferenceMethod.OnValue;
			_measurement.ReferenceControl.ReferenceLevel = ReferenceLevel();
			_measurement.ReferenceControl.ReferenceTolerance = 5;
			// Sizes the run so that one pass spans about a second, e.g. a SingleMeasurementTime of
			// 250 gives 1000/250 + 1 = 5 measurements.
			_measurement.MeasurementCount = 
                1000/_measurement.SingleMeasurementTime + 1; // at least once a second

// Setup for reference measurement
			_measurement.FftWindow = FftWindow.Hanning;
			_measurement.ReferenceControl.Output.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.WhiteNoise;

			_waveFileControl.Gain = 
				_playbackControlConfig.GetGain(ZenveNo.GeneralHardware.HitRem.SignalType.WhiteNoise);

            _waveFileControl.RequestSound = 
                _playbackControlConfig.GetSoundRequest() ;
            
            // Setup for measurement:
            _measurement.AverageCount = _measurement.MeasurementCount;

            // Must be read before the next two assignments, or the earlier handler would be lost
            // and never called.
            _origEndMEasurement = _measurement.EndMeasurement;

            _measurement.NewMeasurement = OnNewMeasurement;
            _measurement.EndMeasurement = OnEndMeasurement;
            }

        public override LinearizationCurve GetLinearization()
        {
			return _linearizationCurve;
        }

        private void OnEndMeasurement(int i)
        {
            // Only completion code 0 computes and saves a new curve; any other code just forwards
            // the current curve and chains to the earlier handler.
            if (i == 0)
            {
                CalculateLinearization();

                InputTransducer inTr = Settings.RefenceTransducer;
                OutputTransducer outTr = Settings.OutputTransducer;

                _linearizationHandler.SaveLinearizationCurve(inTr, outTr, _linearizationCurve);
            }

            HitRemFftMeasurement ifftMeasurement;
            ifftMeasurement = Settings as HitRemFftMeasurement;
            if (ifftMeasurement != null)
            {
                // The curve is passed on whether it was just measured, loaded in
                // ConfigureMeasurement or left from an earlier run.
                ifftMeasurement.HandleSpectrum(_linearizationCurve.ToArray());
            }

            if (_origEndMEasurement != null)
                _origEndMEasurement(i);
        }

        private void OnNewMeasurement(double[] amplitudes, double[] frequencies)
        {
            // Each call replaces the previous array; only the last spectrum before completion is
            // used, and the frequencies are ignored.
            _amplitudeData = amplitudes;
        }

        /// <summary>
        /// Requires _amplitudeData to be non-null; it changes that array in place before smoothing
        /// it.
        /// </summary>
        private void CalculateLinearization()
        {
			double deltaF;

			if (_measurement == null)
				deltaF = 43.06640625;
			else
				deltaF = _measurement.FrequencyStep;

			// Bin indices follow from the bin width, e.g. with deltaF = 50 Hz, startF = 2 and
			// equalF = 240.
			int arrLength = _amplitudeData.Length;

			// Look at the spectrum from 100 Hz and up:
			int startF = (int)(100.0/deltaF);

            int equalF = (int)(12000.0 / deltaF);

            // Raising every bin above 12 kHz by 100 makes those bins about 100 lower in the final
            // curve, after the subtraction below.
            for (int i = equalF + 1; i < arrLength; i++)
            {
                _amplitudeData[i] += 100;
            }

            _amplitudeData = Smooth(_amplitudeData, 100);

            // Despite its name, this ends up holding the lowest smoothed value in the 100 Hz to 12
            // kHz band.
            double max =  double.MaxValue ;

// Find the minimum value between 100 Hz and 12 kHz:
			for (int i = startF; i <= equalF; i++)
			{
				max = Math.Min(_amplitudeData[i], max);
			}

			_linearizationCurve = new LinearizationCurve();

			// Create the linearization curve		
            for (int i = 0; i < arrLength; i++)
            {
                // Each bin becomes the band minimum minus its own level, capped at 0, so the curve
                // only attenuates: a bin 6 above the minimum gets -6, and one below it gets 0.
                _linearizationCurve[i] = max - _amplitudeData[i];
                if (_linearizationCurve[i] > 0)
                    _linearizationCurve[i] = 0;
            }
        }

        public override double GetSignalLevel()
        {
            return
            _playbackControlConfig.GetLevel(ZenveNo.GeneralHardware.HitRem.SignalType.WhiteNoise);
        }

		internal void LoadSpectrum(double[] data)
		{
            
			int arrLength = data.Length;
			_amplitudeData = new double[arrLength];

			// Copying keeps the caller's array safe from the in-place +100 step in
			// CalculateLinearization.
			data.CopyTo(_amplitudeData, 0);

			CalculateLinearization();

		}

        /// <summary>
        /// Weighted moving average over 7 bins centred on each index; neighbours that fall outside
        /// the array count as baseValue. Handles the first four bins, then the interior, then the
        /// last three.
        /// </summary>
        private double[] Smooth(double[] firstToSecondStepAmplitudeUQ, double baseValue)
        {
            double[] arr = new double[firstToSecondStepAmplitudeUQ.Length];

            // With a window of 3 the weights are 1,2,3,4,3,2,1 divided by 16, e.g. a flat input of
            // 10 stays 10.
            double[] w = CreateWeights(3);

            int i;

            int j;

            int start = 0;
            int stop = 3;

            for (i = start; i <= stop; i++)
            {
                for (j = 0; j < w.Length; j++)
                {
                    
                    int k = i + j - 3;

                    if (k > 0)
                    {
                        arr[i] += w[j] * firstToSecondStepAmplitudeUQ[k];
                    }
                    else
                    {
                        arr[i] += w[j] * baseValue;
                    }
                }
            }

            // Here i starts at 4, and indices i-3 to i+3 all lie inside the array.
            while (i < firstToSecondStepAmplitudeUQ.Length - 3)
            {
                for (j = 0; j < w.Length; j++)
                {
                    arr[i] += w[j] * firstToSecondStepAmplitudeUQ[i + j - 3];
                }
                i++;
            }

            while (i < firstToSecondStepAmplitudeUQ.Length)
            {
                for (j = 0; j < w.Length; j++)
                {
                    int k = i + j - 3;
                    if (k < firstToSecondStepAmplitudeUQ.Length)
                    {
                        arr[i] += w[j] * firstToSecondStepAmplitudeUQ[k];
                    }
                    else
                    {
                        arr[i] += w[j] * baseValue;
                    }
                }
                i++;
            }
            
            return arr;
        }

        /// <summary>
        /// Builds a triangular kernel of 2*windowSize+1 weights that rise by 1 towards the centre
        /// and are normalized so they sum to 1.
        /// </summary>
        private static double[] CreateWeights(int windowSize)
        {
            double[] retArr = new double[2 * windowSize + 1];

            double sum = 0;
            for (int i = 0; i < windowSize; i++)
            {
                double v = (double)(i + 1);
                retArr[retArr.Length - 1 - i] = v;
                retArr[i] = v;
                sum += 2 * v;
            }
            double pos = (double)(windowSize + 1);
            retArr[windowSize] = pos;
            sum += pos;

            for (int i = 0; i < retArr.Length; i++)
            {
                retArr[i] /= sum;
            }

            return retArr;
        }
    }
}
