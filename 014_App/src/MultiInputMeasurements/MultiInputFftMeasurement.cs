/*
 * Simulates a multi-input FFT measurement. For each selected input it builds a fixed 512-point
 * baseline. On each timed frame it adds fresh noise to that baseline, publishes the noisy frame as
 * raw data and folds it into a running average published as the main result. The constructor calls
 * SetDefaults. DoMeasurement runs the frame loop, WaitForDelay paces the frames, and the whole
 * loop repeats while continuous is set.
 */
using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware;
using ZenveNo.HitRemCore.Simulation;
using HitRemMeasurements;

namespace MultiInputMeasurements
{
    class MultiInputFftMeasurement : HitRemMeasurementBase, IFftMultiInputsMeasurement
    {
        #region HitRemBase

        public MultiInputFftMeasurement(MainHitRemLogic logic) : base(logic) 
        {
            // Replaced at once by SetDefaults, which assigns a fixed four-element array of inputs.
            inputTransducers = new List<InputTransducer>();
            this.SetDefaults();  
        }

        public double FrequencyStep
        {
            get
            {
                // Same constant that SignalSimulator passes to its Interpolation as the step
                // between spectrum points.
                return 43.06640625;
            }
        }

        public int SingleMeasurementTime
        {
            get
            {
                // Matches the 60 added to the simulated time per frame in DoMeasurement.
                return 60;
            }
        }

        public int AverageCount { get; set; }

        public bool Linearization { get; set; }
        public double LinearizationLevel { get; set; }

        IList<InputTransducer> inputTransducers;
        public IList<InputTransducer> MeasuringTransducers
        {
            get
            {
                return inputTransducers;
            }
            set
            {
                inputTransducers = value;
            }
        }

        public string WaveFileName { get; set; }
        public double CrestFactor
        {
            // Always 0 for this simulated measurement.
            get { return 0; }
        }

        public FftCorrectionMethod CorrectionMethod { get; set; }

        public CorrectionCurve OutputCorrection { get; set; }

        public event FftMultiInputsMeasurementDelegate NewMeasurement;
        public event FftMultiInputsMeasurementDelegate NewRawMeasurement;

        public override void Start()
        {
            base.Start();
        }

        protected override void SetDefaults()
        {
            base.SetDefaults();

            measurementCount = 50;
            AverageCount =  50;
            signalType = SignalType.Tone;

            // Four inputs by default, so DoMeasurement produces four spectra per frame. Spectra
            // are indexed by position in this list.
            inputTransducers = new InputTransducer[] { InputTransducer.Input2, InputTransducer.Input3, InputTransducer.Input4, InputTransducer.Input5 } ;
        }

        internal override MeasurementType MeasurementType
        {
            get { return MeasurementType.Fft | MeasurementType.MultiInputs; }
        }

        public override Type GetInterfaceType
        {
            get { return typeof(IFftMultiInputsMeasurement); }
        }


        public override bool GetFeatureSupported(string featureID)
        {
            return base.GetFeatureSupported(featureID);
        }

        protected override void DoMeasurement()
        {
            base.DoMeasurement();

            int MeasureTime = 60;
            double time = 0;

            // _dataSim1 holds the fixed baseline per input, _data1 the running average, and data
            // the latest noisy frame.
            double[][] _data1 = new double[inputTransducers.Count][];
            double[][] data = new double[inputTransducers.Count][];
            double[][] _dataSim1 = new double[inputTransducers.Count][];

            for (int i = 0; i < inputTransducers.Count; i++)
            {
                _data1[i] = new double[512];
                // Each input's baseline starts 10 higher than the previous one, e.g. with
                // inputLevel -20 the four inputs start at -50, -40, -30 and -20, then wander by
                // steps from NextRandomDouble(-2, 2).
                _data1[i][0] = inputLevel + i * 10 - 30.0;

                _dataSim1[i] = new double[512];
                _dataSim1[i][0] = inputLevel + i * 10 - 30.0;
                for (int j = 1; j < 512; j++)
                {
                    _dataSim1[i][j] = _dataSim1[i][j - 1] + NextRandomDouble(-2, 2);
                    
                    _data1[i][j] = _dataSim1[i][j];
                }

            }

            do
            {
                for (int i = 0; i < measurementCount; i++)
                {
                    // time grows by 60 per frame and is not reset between continuous passes, so
                    // frames stay evenly spaced. A false return ends the method at once without
                    // calling MeasurementEnded.
                    if (!WaitForDelay((int)time)) return;
                    double coeff;
                    // Weight of the new frame: 1 on the first frame, so the average starts from
                    // it, then 1/2, 1/3 and so on, settling at 1/(AverageCount+1), e.g. 1/51 with
                    // the default 50. i restarts at 0 on each continuous pass, so the average
                    // restarts too.
                    if (i > AverageCount)
                        coeff = 1.0 / (AverageCount + 1);
                    else
                        coeff = 1.0 / (i + 1);
                   
                    for (int k = 0; k < inputTransducers.Count; k++)
                    {
                        // Raw arrays are new each frame, whereas the averaged _data1 arrays are
                        // the same objects every time and keep changing after being handed out.
                        data[k] = new double[512];
                        for (int j = 0; j < 512; j++)
                        {
                            double value = _dataSim1[k][j] + NextRandomDouble(-5, 5);
                            data[k][j] = value;
                            _data1[k][j] = _data1[k][j] * (1 - coeff) + value * coeff;
                        }
                    }

                    if (NewMeasurement != null)
                    {
                        NewMeasurement(_data1);
                    }

                    if (NewRawMeasurement != null)
                    {
                        NewRawMeasurement(data);
                    }
                    time += MeasureTime;
                }
            } while (continuous);
            MeasurementEnded();
        }
        #endregion
    }
}
