/*
 * Runs a two-step swept noise measurement over the frequencies of an internal SweepMeasurement2.
 * Both steps use that sweep's control measurement, and the sweep's NewMeasurement event is routed
 * by CurrentIndex. Step 0 plays the tone: it forwards each reading to NewToneMeasurement and
 * registers its frequency. Step 1 sets up a silent run with no reference output and a switched
 * output transducer. It keeps a running minimum per frequency and raises NewSilentMeasurement with
 * both the raw reading and that minimum. Resolution, start and stop frequency are passed straight
 * through to the internal sweep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore;
using ZenveNo.HardwareControl.HitRem;
using Measurement.Sequencing;
using SweepMeasurements;

namespace App.SweepMeasurement
{
    class EqInputNoiseSweepMeasurement : SequencedMeasurement, IEqInputNoiseSweptMeasurement
    {
        FrequencyMeasurementDelegate m_NewToneMeasurement;
        EqInputNoiseSweptMeasurementDelegate m_NewSilentMeasurement;
        FrequencyMeasurementDelegate m_NewMeasurement;
        SweepMeasurement2 m_InternalMeasurement;
        /// <summary>
        /// Holds the lowest silent level seen for each frequency. It is cleared in Start and filled
        /// during step 0.
        /// </summary>
        Dictionary<int, double> fSilentMeasurementValues;
        /// <summary>
        /// Length of the silent run. It is divided by the device read-out time to get the number of
        /// readings; the default is 500.
        /// </summary>
        int silentTime;

        public int SilentTime
        {
            get { return silentTime; }
            set { silentTime = value; }
        }

        public EqInputNoiseSweepMeasurement(MainHitRemLogic m)
            : base(m)
        {
            fSilentMeasurementValues = new Dictionary<int, double>();
            m_InternalMeasurement = new SweepMeasurement2(m);
            SetDefaults();
            // The handler is attached after SetDefaults, and all sweep results reach this class
            // only through it.
            m_InternalMeasurement.NewMeasurement += 
                new FrequencyMeasurementDelegate(m_InternalMeasurement_NewMeasurement);            
        }

        internal override MeasurementType MeasurementType
        {
            get { return MeasurementType.EqInputNoiseSweptMeasurement; }
        }

        public override Type GetInterfaceType
        {
            get { return typeof(IEqInputNoiseSweptMeasurement); }
        }

        public override bool GetFeatureSupported(string feature)
        {
            return base.GetFeatureSupported(feature);
        }

        protected override void SetDefaults()
        {
            base.SetDefaults();
            SignalKind = SignalType.Equipment;
            silentTime = 500;
        }

        public override IEnumerable<int> Frequencies
        {
            get
            {
                return m_InternalMeasurement.Frequencies;
            }
        }

        protected override void SetupMeasurement()
        {
            base.SetupMeasurement();            

            m_InternalMeasurement.ApplyFrequencyRange();
            MeasurementDevice.ReadOutTime = 100;
            m_InternalMeasurement.SignalType = SignalKind;

            // Only the second step, the silent one, changes the reference settings; step 0 keeps
            // the base setup.
            if (this.CurrentIndex == 1)
            {
                // setup silent
                IReferenceControl refControl = MeasurementDevice.ReferenceControl;
                refControl.ReferenceLevel = 0.0;
                refControl.ReferenceMethod = ReferenceMethod.NoOutput;

                // OutputA and OutputG swap with each other, None stays as it is, and any other
                // output is set to OutputG.
                switch (refControl.Output.Output)
                {
                    case ZenveNo.HardwareControl.Hardware.OutputTransducer.OutputA:
                        refControl.Output.Output = ZenveNo.HardwareControl.Hardware.OutputTransducer.OutputG;
                        break;
                    case ZenveNo.HardwareControl.Hardware.OutputTransducer.OutputG:
                        refControl.Output.Output = ZenveNo.HardwareControl.Hardware.OutputTransducer.OutputA;
                        break;
                    case ZenveNo.HardwareControl.Hardware.OutputTransducer.None:
                        break;
                    default:
                        refControl.Output.Output = ZenveNo.HardwareControl.Hardware.OutputTransducer.OutputG;
                        break;
                }

                // With the default 500 and the read-out time of 100 set above, this gives 5
                // readings. A silent time below 100, such as 50, gives 0 by integer division,
                // which the next line raises to 1.
                MeasurementDevice.MeasurementCount = this.silentTime / MeasurementDevice.ReadOutTime;
                if (MeasurementDevice.MeasurementCount == 0)
                    MeasurementDevice.MeasurementCount = 1;
            }             
        }

        public override void Start()
        {
            fSilentMeasurementValues.Clear();
            // One entry per step of the sequence, and both entries point to the same control
            // measurement.
            Measurements = new ZenveNo.HardwareControl.HitRem.IMeasurement[2];
            Measurements[0] = m_InternalMeasurement.ControlMeasurement;
            Measurements[1] = m_InternalMeasurement.ControlMeasurement;
            // The internal sweep takes this measurement's settings before base.Start begins the
            // sequence.
            m_InternalMeasurement.CopySettingsFrom(this);
            base.Start();
        }

        void m_InternalMeasurement_NewMeasurement(int frequency, double level, double measuredLevel)
        {
            // Readings at 0 Hz are dropped in both steps.
            if (frequency == 0)
                return;

            switch (CurrentIndex)
            {
                case 0: // Transfer  
                    // Seeding with Double.MaxValue makes the first silent reading become the
                    // minimum. Add throws if a frequency repeats within one run.
                    fSilentMeasurementValues.Add(frequency, Double.MaxValue);
                    if (m_NewToneMeasurement != null)
                        m_NewToneMeasurement(frequency, level, measuredLevel);
                    break;                    
                case 1: // Silent
                    // The indexer needs the frequency to have been registered in step 0; otherwise
                    // it throws KeyNotFoundException. If readings of 2.0 and then 1.5 arrive, the
                    // stored minimum becomes 1.5.
                    double minLevel = Math.Min(fSilentMeasurementValues[frequency], measuredLevel);
                    fSilentMeasurementValues[frequency] = minLevel;
                    if (m_NewSilentMeasurement != null)
                        m_NewSilentMeasurement(frequency, measuredLevel, minLevel);
                    break;
            }
        }

        #region IEqInputNoiseSweptMeasurement Members

        public event FrequencyMeasurementDelegate NewToneMeasurement
        {
            add { m_NewToneMeasurement += value; }
            remove { m_NewToneMeasurement -= value; }
        }

        public event EqInputNoiseSweptMeasurementDelegate NewSilentMeasurement
        {
            add { m_NewSilentMeasurement += value; }
            remove { m_NewSilentMeasurement -= value; }
        }

        #endregion

        #region IEqInputNoiseSweptMeasurement Members

        /// <summary>
        /// Stored only in the internal sweep, which supplies Frequencies and performs the sweep.
        /// </summary>
        public SweepResolution Resolution
        {
            get
            {
                return m_InternalMeasurement.Resolution;
            }
            set
            {
                m_InternalMeasurement.Resolution = value;
            }
        }

        public int StartFrequency
        {
            get
            {
                return m_InternalMeasurement.StartFrequency;
            }
            set
            {
                m_InternalMeasurement.StartFrequency = value;
            }
        }

        public int StopFrequency
        {
            get
            {
                return m_InternalMeasurement.StopFrequency;
            }
            set
            {
                m_InternalMeasurement.StopFrequency = value;
            }
        }

        public event FrequencyMeasurementDelegate NewMeasurement
        {
            add { m_NewMeasurement += value; }
            remove { m_NewMeasurement -= value; }
        }


        #endregion
    }
}
