/*
 * Simulates a platform harmonic-distortion measurement. Each pass runs measurementCount steps.
 * Every step publishes a smoothed FFT frame from a SignalSimulator and then one set of three
 * random band values to each subscribed distortion event. A simulated clock advances by 40 per
 * step, and WaitForDelay paces the run against it. Continuous mode repeats passes until
 * WaitForDelay reports a stop.
 */
using System;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore.Simulation;
using HitRemMeasurements;
using SignalSimulation;

namespace Measurements.HarmonicDistortion
{
	internal class HarmonicDistortionMeasurement : HitRemMeasurementBase, IHarmonicDistortionMeasurement
	{
		#region Private fields

		#endregion

		#region Constructors and Initializing members
		
		public HarmonicDistortionMeasurement(MainHitRemLogic owner)
			: base(owner)
		{
			this.SetDefaults();
		}/* .ctor */

		#endregion

		#region IHarmonicDistortionMeasurement

		#region Private methods

		#endregion

		#region IMeasurement members

		internal override MeasurementType MeasurementType
		{
			get
			{
				return MeasurementType.PlatformHarmonicDistortion;
			}
		}/* MeasurementType */

		public override Type GetInterfaceType
		{
			get
			{
				return typeof(IHarmonicDistortionMeasurement);
			}
		}/* GetInterfaceType */

		public override bool GetFeatureSupported(string featureName)
		{
			return base.GetFeatureSupported(featureName);
		}/* GetFeatureSupported */

		#endregion

		#region IFftMeasurement members

		/// <summary>
		/// Constant that does not depend on any setting of this instance.
		/// </summary>
		public double FrequencyStep
		{
			get
			{
				return 43.06640625;
			}
		}/* FrequencyStep */

		/// <summary>
		/// Matches the 40 used as the per-step clock advance in DoMeasurement and the 40 passed to
		/// SignalSimulator, so change them together to keep the reported timing consistent.
		/// </summary>
		public int SingleMeasurementTime
		{
			get
			{
				return 40;
			}
		}/* SingleMeasurementTime */

		public event FftMeasurementDelegate NewFftMeasurement;

		#endregion

		#region IDistorsionMeasurement members

		public event NewDistorsionMeasurementDelegate NewMeasurement;

		#endregion

		public event NewDistorsionMeasurementDelegate NewMeasurementAlternateCalculation;

		public event NewDistorsionMeasurementDelegate NewMeasurementAlternateCalculationIndB;
		#endregion

		#region Protected methods

		#endregion

		#region Simulation

		protected override void DoMeasurement()
		{
			base.DoMeasurement();

			int oneFftMeasurementTime = 40;

			// The clock is not reset between continuous passes, so WaitForDelay gets a growing
			// target: with three steps it sees 0, 40, 80, then 120 at the start of the next pass.
			double simTime = 0;

			SignalSimulator fftGenerator = new SignalSimulator(inputLevel, 40, measurementCount);
			do
			{
				for (int rep = 0; rep < this.measurementCount; rep++)
				{
					// A false result ends the run at once, without calling MeasurementEnded.
					if (!this.WaitForDelay((int)simTime))
					{
						return;
					}
					// The step index given to the smoothing restarts at 0 on every continuous
					// pass, while the clock keeps running.
					fftGenerator.UpdateSmoothing(rep);
					fftGenerator.NotifySmoothed(this.NewFftMeasurement);
					// PLATFORM DISTORTIONS

					double bandWhitoutHD = NextRandomDouble(5, 6);
					double bandAll = NextRandomDouble(3, 4);
					double bandHD = NextRandomDouble(3, 2);

					// All three events get the same triple, and any event with no subscribers is
					// skipped.
					if (this.NewMeasurement != null)
					{
						this.NewMeasurement(bandWhitoutHD, bandAll, bandHD);
					}
					if (this.NewMeasurementAlternateCalculation != null)
					{
						this.NewMeasurementAlternateCalculation(bandWhitoutHD, bandAll, bandHD);
					}
					if (this.NewMeasurementAlternateCalculationIndB != null)
					{
						this.NewMeasurementAlternateCalculationIndB(bandWhitoutHD, bandAll, bandHD);
					}

					simTime += oneFftMeasurementTime;
				}
			} while (continuous);

			// Reached only after a full pass ends with continuous set to false.
			this.MeasurementEnded();
		}/* DoMeasurement */

		#endregion

	}/* HarmonicDistortionMeasurement */
}/* Measurements.HarmonicDistortion */
