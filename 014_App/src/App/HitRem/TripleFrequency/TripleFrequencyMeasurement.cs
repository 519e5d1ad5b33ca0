/*
 * Wraps a hardware triple-frequency measurement task: the constructor creates the task, hooks its
 * result callback and applies defaults of a 1000, 1600 and 2500 Hz sine. Frequency2 and Frequency3
 * pass straight through to the task, but Frequency1 is copied from FrequencyHz only when
 * SetupMeasurement calls SpecificSetup. Each magnitude and frequency pair that the task reports is
 * relayed to the subscribers of NewMeasurement.
 */
using System;
using System.Collections.Generic;
using ZenveNo.GeneralHardware.HitRem;
using System.Collections;
using ZenveNo.HitRemCore;
using ZenveNo.GeneralHardware;
using HitRemMeasurement;

namespace App.HitRem.TripleFrequency
{
	class TripleFrequencyMeasurement: HitRemMeasurementBase, ZenveNo.GeneralHardware.HitRem.ITripleFrequencyMeasurement
	{
		/// <summary>
		/// Instance of the measurement task.
		/// </summary>
		private ZenveNo.HardwareControl.HitRem.ITripleFrequencyMeasurement _measurement;

		/// <summary>
		/// The action to take when data is received.
		/// </summary>
		private event SimpleMeasurementDelegate _newMeasurement;

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="p"> Instance of MainHitRemLogic</param>
		public TripleFrequencyMeasurement(MainHitRemLogic p):base(p)
		{
			// The task must exist before SetDefaults runs, because SetDefaults writes straight
			// into it.
			MeasurementDevice = _measurement = MeasurementControl.CreateMeasurement<ZenveNo.HardwareControl.HitRem.ITripleFrequencyMeasurement>();

			_measurement.NewMeasurement = OnNewMeasurement;

			SetDefaults();

		}

		#region Frequency properties

		public int Frequency2
		{
			get { return _measurement.Frequency2; }
			set { _measurement.Frequency2 = value; }
		}
		public int Frequency3
		{
			get { return _measurement.Frequency3; }
			set { _measurement.Frequency3 = value; }
		}

		#endregion


		#region Event handling

		/// <summary>
		/// Subscriptions go to the private event, which only OnNewMeasurement raises.
		/// </summary>
		public event SimpleMeasurementDelegate NewMeasurement
		{
			add { _newMeasurement += value; }
			remove { _newMeasurement -= value; }
		}

		#endregion

		#region Run-time methods

		/// <value>The type of the measurement.</value>
		internal override MeasurementType MeasurementType
		{
			get
			{
				return MeasurementType.ORFTripleMeasurement ;
			}
		}

		public override Type GetInterfaceType
		{
			get
			{
				return typeof(ZenveNo.GeneralHardware.HitRem.ITripleFrequencyMeasurement);
			}
		}

		public override bool GetFeatureSupported(string featureName)
		{
			return base.GetFeatureSupported(featureName);
		}

		protected override void SetupMeasurement()
		{
			base.SetupMeasurement();
			
			SpecificSetup();
		}
		/// <summary>
		/// Only the second and third frequencies go to the task here; the first stays in
		/// FrequencyHz until SpecificSetup.
		/// </summary>
		protected override void SetDefaults()
		{
			base.SetDefaults();
			SignalKind = SignalType.Sine			 ;
			FrequencyHz = 1000;
			_measurement.Frequency2 = 1600;
			_measurement.Frequency3 = 2500;
			_measurement.ReadOutTime = 100;
		}

		/// <summary>
		/// Yields the three tones in order, with the first taken from FrequencyHz and not read back
		/// from the task.
		/// </summary>
		public override IEnumerable<int> Frequencies
		{
			get
			{
				yield return FrequencyHz;
				yield return Frequency2;
				yield return Frequency3;
			}
		}


		/// <summary>
		/// Runs after the base setup, so the task gets the FrequencyHz value in force at that time.
		/// </summary>
		internal override void SpecificSetup()
		{
			_measurement.Frequency1 = FrequencyHz;
			
		}



		/// <summary>
		/// Invokes the new measurement delegates
		/// </summary>
		/// <param name="magnitude">The acoustic measured magnitude</param>
		/// <param name="frequency">The frequency of the measurement</param>
		private void OnNewMeasurement(double magnitude, double frequency)
		{
			// With no subscribers the result is dropped instead of causing a null call.
			if (_newMeasurement != null)
				_newMeasurement(magnitude, frequency);
		}


		#endregion
	}
}
