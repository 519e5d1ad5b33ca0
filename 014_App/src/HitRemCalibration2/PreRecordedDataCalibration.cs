/*
 * Records a per-frequency calibration curve from a swept-sine measurement and stores it under a
 * key made of level, signal type, input and output transducer. Start creates an empty record and
 * runs the sweep. Each sweep point writes one entry into that record. When the sweep ends without
 * error, the record is saved under the key the properties hold at that moment. The same key is
 * used to read or delete a stored curve.
 */
using System;
using HitRemMeasurements;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware.HitRem.Calibration;
using ZenveNo.HitRemCore.Simulation;
using Measurements.Sweep;

namespace HitRemCalibration2
{
    internal sealed class PreRecordedDataCalibration : HitRemMeasurementBase, IPreRecordedDataCalibration, IMeasurement
    {
        private InputTransducer inputTransducer;

        private readonly SweepMeasurement2 sweepMeasurement;

        private PreRecordedData measuredData;

        public PreRecordedDataCalibration(MainHitRemLogic logic)
            : base(logic)
        {
            // Starts on Transducer2 by writing the field directly, so the setter and its
            // output-head pairing are not run here.
            inputTransducer = InputTransducer.Transducer2;
            sweepMeasurement = new SweepMeasurement2(logic);
            SetDefaults();
            sweepMeasurement.NewMeasurement += OnFrequencyMeasurement;
            sweepMeasurement.EndMeasurement += OnEndMeasurement;
            // Sweeps 100 Hz to 10000 Hz at normal resolution.
            sweepMeasurement.StartFrequency = 100;
            sweepMeasurement.StopFrequency = 10000;
            sweepMeasurement.Resolution = SweepResolution.NormalSweep;
        }

        public override Type GetInterfaceType => typeof(IPreRecordedDataCalibration);

        internal override MeasurementType MeasurementType => MeasurementType.PreRecordedData;

        public override void Start()
        {
            // A fresh record is created before the sweep starts, because OnFrequencyMeasurement
            // writes into it and old points must not carry over.
            measuredData = new PreRecordedData();
            sweepMeasurement.Start();
        }

        public override void Stop()
        {
            sweepMeasurement.Stop();
        }

        public int Level
        {
            // Converts InputLevel to an int, so the storage key uses a whole-number level.
            get => Convert.ToInt32(InputLevel);
            set => InputLevel = value;
        }

        public new SignalType SignalType
        {
            get => base.SignalType;
            set
            {
                // Only Harmonic and Random are accepted; any other value throws and leaves the
                // signal type unchanged.
                switch (value)
                {
                    case SignalType.Harmonic:
                    case SignalType.Random:
                        base.SignalType = value;
                        break;
                    default:
                        throw new ArgumentException("Не поддерживается данный тип сигнала");
                }
            }
        }

        public new InputTransducer InputTransducer
        {
            get => inputTransducer;
            set
            {
                // Each input is paired with an output head: Transducer2 or Acoustic1 with Head3,
                // Transducer3 or Acoustic2 with Head4. An unsupported input throws before either
                // field is written.
                switch (value)
                {
                    case InputTransducer.Transducer2:
                    case InputTransducer.Acoustic1:
                        outputTransducer = OutputTransducer.Head3;
                        break;
                    case InputTransducer.Transducer3:
                    case InputTransducer.Acoustic2:
                        outputTransducer = OutputTransducer.Head4;
                        break;
                    default:
                        throw new ArgumentException("Не поддерживается данный преобразователь");
                }

                inputTransducer = value;
            }
        }
        public int[] Frequencies => octaveFrequencies.FrequencyArray;

        public double[] PreRecordedData
        {
            get
            {
                // Returns null while no signal type is chosen; it also returns null when no curve
                // is stored for the current key.
                if (signalType == default(SignalType))
                {
                    return null;
                }
                return calibration.FindPreRecordedData(Level, signalType, inputTransducer, outputTransducer)?.Levels;
            }
        }

        public void DeletePreRecordedData()
        {
            // Deletes by storing null under the current key.
            calibration.StorePreRecordedData(Level, signalType, inputTransducer, outputTransducer, null);
        }

        public event FrequencyMeasurementDelegate NewSweepMeasurement;

        public event FftMeasurementDelegate NewFftMeasurement;

        public event EndMeasurementDelegate EndMeasurement;

        private void OnEndMeasurement(int errorCode)
        {
            // Only an error code of 0 saves the curve; the end event is raised in every case.
            if (errorCode == 0)
            {
                calibration.StorePreRecordedData(Level, signalType, inputTransducer, outputTransducer, measuredData);
            }
            EndMeasurement?.Invoke(errorCode);
        }

        private void OnFrequencyMeasurement(int frequency, double measured, double level)
        {
            var index = octaveFrequencies.FindClosestIndex(frequency, 24);
            // For example, a reading of 70 becomes 30 after the fixed offset. With an input level
            // of 20 it is stored as 10, and 30 is the value sent to listeners.
            level -= 40;
            measuredData[index] = level - inputLevel;
            NewSweepMeasurement?.Invoke(frequency, measured, level);
        }
    }
}
