/*
 * Records a calibration sweep and stores it as pre-recorded data. The constructor builds a sweep
 * octave measurement and routes each of its frequency results to OnNewMeasurement.
 * SetupMeasurement starts an empty PreRecordedData. Each callback fills in one slot of that data.
 * When the run ends with result 0, the data is filed in CalibrationData under the current level,
 * signal kind, input transducer and output selection. PreRecordedData and DeletePreRecordedData
 * read and clear the entry under that same key.
 */
namespace PreRecordedSweep
{
    using ZenveNo.GeneralHardware;
    using ZenveNo.GeneralHardware.HitRem;
    using ZenveNo.GeneralHardware.HitRem.Calibration;
    using ZenveNo.HardwareControl.HitRem;
    using ZenveNo.HitRemCore;
    using HitRemMeasurement;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal class PreRecordedSweepMeasurement : HitRemMeasurementBase, IPreRecordedDataCalibration, ZenveNo.GeneralHardware.IMeasurement
    {
        private ISweepOctaveMeasurement sweepMeasurement;

        /// <summary>
        /// Buffer for the run in progress; SetupMeasurement replaces it, so each run starts with
        /// fresh data.
        /// </summary>
        private PreRecordedData preRecordedData;

        /// <summary>
        /// Part of the storage key; its setter keeps OutputSelection consistent with it.
        /// </summary>
        private InputTransducer inputTransducer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreRecordedSweepMeasurement(MainHitRemLogic logic) : base(logic)
        {
            this.inputTransducer = InputTransducer.BuiltInEar;
            // The same device object serves as the base class's MeasurementDevice and as the typed
            // sweep handle used here.
            base.MeasurementDevice = this.sweepMeasurement = this.MeasurementControl.CreateMeasurement<ISweepOctaveMeasurement>();
            this.sweepMeasurement.NewMeasurement = new FrequencyMeasurementDelegate(this.OnNewMeasurement);
            // Must follow the assignment above, because SetDefaults writes resolution, readout
            // time and frequency range through sweepMeasurement.
            this.SetDefaults();
        }

        public int Level
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Convert.ToInt32 rounds to the nearest integer, with halves going to even: 70.5
                // becomes 70 and 71.5 becomes 72. Levels that round the same therefore share one
                // stored calibration entry.
                return Convert.ToInt32(this.InputLevel);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.InputLevel = (double)value;
            }
        }

        public new SignalType SignalType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return base.SignalType;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only Sweep and Eprom are accepted; any other value throws and leaves
                // base.SignalType unchanged.
                switch (value)
                {
                    case SignalType.Sweep:
                    case SignalType.Eprom:
                        base.SignalType = value;
                        return;
                }
                throw new ArgumentException(ResourceText.StringTable.GetString(3504));
            }
        }

        public InputTransducer InputTransducer
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.inputTransducer;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Each local transducer pairs with the built-in ear output, and each remote one
                // pairs with the built-in telephone output.
                switch (value)
                {
                    case InputTransducer.BuiltInEar:
                    case InputTransducer.RightEarInSimulator:
                        this.OutputSelection = OutputTransducer.BuiltInEar;
                        break;
                    case InputTransducer.BuiltInEarRemote:
                    case InputTransducer.RightEarInSimulatorRemote:
                        this.OutputSelection = OutputTransducer.BuiltInTelephone;
                        break;
                    default:
                        throw new ArgumentException(ResourceText.StringTable.GetString(3548));
                }
                // Stored only after the switch, so a rejected value changes neither the transducer
                // nor OutputSelection.
                this.inputTransducer = value;
            }
        }

        public double[] PreRecordedData
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Uses the same four-part key that OnEndMeasurement stores under. A change to
                // Level, signal kind, transducer or output therefore selects a different entry,
                // and null is returned when none exists.
                PreRecordedData data = this.CalibrationData.FindPreRecordedData(this.Level, this.SignalKind, this.inputTransducer, this.OutputSelection);
                if (data == null)
                {
                    return null;
                }
                return data.Levels;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeletePreRecordedData()
        {
            // Storing null under the current key is how the entry is removed.
            this.CalibrationData.StorePreRecordedData(this.Level, this.SignalKind, this.inputTransducer, this.OutputSelection, null);
        }

        int[] IPreRecordedDataCalibration.Frequencies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return HitRemMeasurementBase.OctaveTable.FrequencyArray;
            }
        }

        public event FrequencyMeasurementDelegate NewSweepMeasurement;

        public event FftMeasurementDelegate NewFftMeasurement;

        internal override MeasurementType MeasurementType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return MeasurementType.PreRecordedDataCal;
            }
        }

        public override Type GetInterfaceType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(IPreRecordedDataCalibration);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetDefaults()
        {
            base.SetDefaults();
            this.InputLevel = 70.0;
            this.SignalKind = SignalType.Sweep;
            this.ReferenceInputChoice = InputTransducer.BuiltInTelephone;
            this.MeasuringInputChoice = InputTransducer.BuiltInTelephone;
            this.ReferenceKind = ReferenceMethod.Equalization;
            this.OutputSelection = OutputTransducer.BuiltInEar;
            ((ZenveNo.HardwareControl.HitRem.IMeasurement)this.sweepMeasurement).ReadOutTime = 100;
            this.FrequencyHz = 1000;
            // The 1/24-octave step, start frequency and stop frequency here match the index range
            // walked by Frequencies and the index lookup in OnNewMeasurement.
            this.sweepMeasurement.Resolution = SweepResolution.OctaveStep1_24;
            this.sweepMeasurement.StartFrequency = 100;
            this.sweepMeasurement.StopFrequency = 10000;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void SetupMeasurement()
        {
            base.SetupMeasurement();
            this.preRecordedData = new PreRecordedData();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void OnEndMeasurement(int result)
        {
            // Data is kept only for a result of 0. For any other result the partial buffer is
            // dropped and nothing is stored.
            if (result == 0)
            {
                this.CalibrationData.StorePreRecordedData(this.Level, this.SignalKind, this.inputTransducer, this.OutputSelection, this.preRecordedData);
            }
            base.OnEndMeasurement(result);
        }

        public override IEnumerable<int> Frequencies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                int first = HitRemMeasurementBase.OctaveTable.FindClosestIndex(100, 24);
                int last = HitRemMeasurementBase.OctaveTable.FindClosestIndex(10000, 24);
                int step = HitRemMeasurementBase.OctaveTable.GetStep(24);
                // Walks the octave table from the entry closest to 100 Hz to the entry closest to
                // 10 kHz, in 1/24-octave steps. If first exceeded last, the sequence would be
                // empty.
                for (int index = first; index <= last; index += step)
                {
                    yield return HitRemMeasurementBase.OctaveTable[index];
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnNewMeasurement(int frequency, double inputLevel, double outputLevel)
        {
            // The reported frequency is snapped to the nearest 1/24-octave table entry. Two
            // results that snap to the same index overwrite each other.
            int index = HitRemMeasurementBase.OctaveTable.FindClosestIndex(frequency, 24);
            // The stored value is output relative to input. For example, an output of 82.5 with
            // InputDb at 70 stores 12.5 at that index.
            this.preRecordedData[index] = outputLevel - this.InputDb;
            if (this.NewSweepMeasurement != null)
            {
                // Listeners receive InputDb as the input level, so they see the same reference
                // that the stored difference uses.
                this.NewSweepMeasurement(frequency, this.InputDb, outputLevel);
            }
        }
    }
}
