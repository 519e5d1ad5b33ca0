/*
 * Sweep measurement over an octave-fraction frequency grid, with start and stop frequencies
 * snapped to the nearest grid frequency for the chosen resolution. The constructor creates the
 * hardware sweep control, and each per-frequency result the control reports is relayed through the
 * NewMeasurement event. Start and stop are kept as raw values and written to the control as
 * snapped values. SetupMeasurement reapplies both, so later Resolution or StopFrequency changes
 * take effect there. Frequencies lists the grid points the sweep covers.
 */
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using System;
using System.Collections.Generic;
using ZenveNo.HitRemCore;
using HitRemMeasurement;

namespace SweepMeasurements
{
	internal class SweepMeasurement2 : HitRemMeasurementBase, ISweepMeasurement
	{
		private ZenveNo.HardwareControl.HitRem.ISweepOctaveMeasurement m_SweepControl;
		public event FrequencyMeasurementDelegate NewMeasurement;
		private int m_StartFrequency;
		private int m_StopFrequency;

		public SweepMeasurement2(MainHitRemLogic logic)
			: base(logic)
		{
			// SetDefaults is called after m_SweepControl is assigned because it writes to the
			// control.
			MeasurementDevice = m_SweepControl = MeasurementControl.CreateMeasurement<ZenveNo.HardwareControl.HitRem.ISweepOctaveMeasurement>();
			m_SweepControl.NewMeasurement = new FrequencyMeasurementDelegate(SweepControl_NewMeasurement);
			SetDefaults();
		}

		public SweepResolution Resolution
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return m_SweepControl.Resolution;
			}
			set
			{
				m_SweepControl.Resolution = value;
			}
		}


		public int StartFrequency
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return m_StartFrequency;
			}
			set
			{
				m_StartFrequency = value;
				// Snapped with the resolution in effect at this moment; a later Resolution change
				// only shows once ApplyFrequencyRange runs.
				m_SweepControl.StartFrequency = OctaveTable.FindClosestFrequency(m_StartFrequency, (int)m_SweepControl.Resolution);
			}
		}

        public int StopFrequency
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return m_StopFrequency;
			}
			set
			{
				// Only stored here; the control receives the stop frequency at the next
				// ApplyFrequencyRange.
				m_StopFrequency = value;
			}
		}

		protected override void SetDefaults()
		{
			base.SetDefaults();
			m_SweepControl.ReadOutTime = 100;
			SignalKind = SignalType.Sine;
			FrequencyHz = 1000;
			InputDb = 70;
			m_SweepControl.Resolution = SweepResolution.OctaveStep1_24;
			// Written to the fields directly, so the control's range is not updated until
			// SetupMeasurement.
			m_StartFrequency = 200;
			m_StopFrequency = 8000;
        }

		public override IEnumerable<int> Frequencies
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				// Recomputed on each enumeration from the current start, stop and resolution. If
				// the stop index is below the start index, nothing is yielded.
				int start = OctaveTable.FindClosestIndex(StartFrequency, (int)Resolution);
				int end = OctaveTable.FindClosestIndex(StopFrequency, (int)Resolution);
				int step = OctaveTable.GetStep((int)Resolution);
				for (int i = start; i <= end; i += step)
					yield return OctaveTable[i];
			}
		}

        internal void ApplyFrequencyRange()
		{
			m_SweepControl.StartFrequency = HitRemMeasurementBase.OctaveTable.FindClosestFrequency(m_StartFrequency, (int)m_SweepControl.Resolution);
            m_SweepControl.StopFrequency = HitRemMeasurementBase.OctaveTable.FindClosestFrequency(m_StopFrequency, (int)m_SweepControl.Resolution);
		}

		protected override void SetupMeasurement()
		{
			// The signal frequency gets the raw start value before the base setup, and the snapped
			// range is applied after it.
			FrequencyHz = m_StartFrequency;
			base.SetupMeasurement();
			ApplyFrequencyRange();
		}
		internal override MeasurementType MeasurementType
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return MeasurementType.Hardocp | MeasurementType.Local;
			}
		}

		public override Type GetInterfaceType
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return typeof(ISweepMeasurement); }
		}

		public override bool GetFeatureSupported(string feature)
		{
			return base.GetFeatureSupported(feature);
		}

		void SweepControl_NewMeasurement(int frequency, double value1, double value2)
		{
			// Null when nothing is subscribed, in which case the hardware result is dropped.
			if (NewMeasurement != null)
				NewMeasurement(frequency, value1, value2);
		}
	}
}
