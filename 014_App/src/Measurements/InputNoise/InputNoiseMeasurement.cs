/*
 * Simulates an equivalent input-noise measurement. Each pass first emits measurementCount signal
 * readings: a level near inputLevel paired with a level 40 higher. It then emits a silent phase of
 * noise readings near 40, each sent with the running minimum. A millisecond clock advances by 100
 * per reading and WaitForDelay paces the run. Continuous mode repeats passes, and the two extra
 * frequencies are kept on an owned RmsMeasurement.
 */
using System;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore.Simulation;
using HitRemMeasurements;
using RmsMeasurements;

namespace Measurements.InputNoise
{
	internal class InputNoiseMeasurement : HitRemMeasurementBase, IEqInputNoiseMeasurement, ITripleFrequencyMeasurement
	{
		#region Private fields

		private EqInputNoiseType eqInputNoiseType;

		/// <summary>
		/// Length of the silent phase in ms. DoMeasurement turns it into silentTime/100 + 1
		/// readings, so the default 500 gives 6.
		/// </summary>
		private int silentTime = 500;

		private RmsMeasurement rmsMeasurement;

		#endregion

		#region Constructors and Initializing members

		public InputNoiseMeasurement(MainHitRemLogic owner)
			: base(owner)
		{
			// Frequency2 and Frequency3 read and write this object, so it is created here before
			// anything can use them.
			this.rmsMeasurement = new RmsMeasurement(owner);
			this.SetDefaults();
		}/* .ctor */

		#endregion

		#region Public methods

		#endregion

		#region IEqInputNoiseMeasurement members

		#region Public properties

		public EqInputNoiseType EqInputNoiseType
		{
			get
			{
				return this.eqInputNoiseType;
			}
			set
			{
				this.eqInputNoiseType = value;
			}
		}/* EqInputNoiseType */

		public int SilentTime
		{
			get
			{
				return this.silentTime;
			}
			set
			{
				this.silentTime = value;
			}
		}/* SilentTime */

		public event SimpleMeasurementDelegate NewSignalMeasurement;

		public event EqInputNoiseMeasurementDelegate NewSilentMeasurement;

		#endregion

		#endregion

		#region ITripleFrequencyMeasurement members

		#region Public properties

		public int Frequency2
		{
			get
			{
				return this.rmsMeasurement.Frequency2;
			}
			set
			{
				this.rmsMeasurement.Frequency2 = value;
			}
		}/* Frequency2 */

		public int Frequency3
		{
			get
			{
				return this.rmsMeasurement.Frequency3;
			}
			set
			{
				this.rmsMeasurement.Frequency3 = value;
			}
		}/* Frequency3 */

		public event SimpleMeasurementDelegate NewMeasurement;

		#endregion

		#endregion

		#region Protected methods

		protected override void SetDefaults()
		{
			base.SetDefaults();
		}/* SetDefaults */

		#endregion

		#region Implementing IMeasurement

		internal override MeasurementType MeasurementType
		{
			get
			{
				return MeasurementType.EqInputNoise;
			}
		}/* MeasurementType */

		public override Type GetInterfaceType
		{
			get
			{
				// Only IEqInputNoiseMeasurement is reported, even though the class also implements
				// ITripleFrequencyMeasurement.
				return typeof(IEqInputNoiseMeasurement);
			}
		}/* GetInterfaceType */
		
		public override bool GetFeatureSupported(string featureName)
		{
			return base.GetFeatureSupported(featureName);
		}/* GetFeatureSupported */

		#endregion

		#region Simulation

		protected override void DoMeasurement()
		{
			base.DoMeasurement();

			int oneMeasurementTime = 100;

			double simTime = 0;		// in ms
			do
			{
				// Waits for the start of the pass. simTime carries over from the previous pass, so
				// the target keeps growing.
				if (!this.WaitForDelay((int)simTime))
				{
					return;
				}
				// ON
				double on = inputLevel;
				// The pair stays fixed for the pass. Each reading adds its own
				// NextRandomDouble(-1, 1) offset to each of the two values.
				double off = inputLevel + 40d;
				for (int r = 0; r < this.measurementCount; r++)
				{
					// SIGNAL
					if (this.NewSignalMeasurement != null)
					{
						this.NewSignalMeasurement(on + NextRandomDouble(-1, 1), off + NextRandomDouble(-1, 1));
					}
					simTime += oneMeasurementTime;
					// Waiting after every signal reading lets a stop take effect between readings.
					// A false result ends the run without calling MeasurementEnded.
					if (!this.WaitForDelay((int)simTime))
					{
						return;
					}
				}
				// Reset on each pass, so the minimum covers only this pass's silent readings. The
				// loop count uses integer division, so silentTime 450 gives 4 + 1 = 5 readings and
				// 0 still gives one.
				double minNoise = double.MaxValue;
				// NOISE
				for (int silentI = 0; silentI < this.silentTime / oneMeasurementTime + 1; silentI++)
				{
					if (!this.WaitForDelay((int)simTime))
					{
						return;
					}
					double noise = 40 + NextRandomDouble(-5, 5);
					// Readings of 41, 38 and 39 report minimums of 41, 38 and 38.
					if (noise < minNoise)
					{
						minNoise = noise;
					}
					if (this.NewSilentMeasurement != null)
					{
						this.NewSilentMeasurement(noise, minNoise);
					}
					simTime += oneMeasurementTime;
				}
			} while (continuous);

			// Reached only after a full pass ends with continuous set to false.
			this.MeasurementEnded();
		}/* DoMeasurement */

		#endregion

	}/* InputNoiseMeasurement */
}/* Measurements.InputNoise */
