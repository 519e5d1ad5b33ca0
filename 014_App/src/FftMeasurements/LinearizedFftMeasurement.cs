/*
 * Runs a white-noise FFT measurement and turns the averaged spectrum into a linearization curve
 * for the current reference and output transducer pair. When automatic linearization is on and a
 * curve for that pair is already stored, it loads that curve instead. ConfigureMeasurement either
 * loads the stored curve and reports completion at once, or sets up the hardware measurement and
 * puts OnNewMeasurement and OnEndMeasurement in front of the handlers already assigned.
 * OnNewMeasurement keeps the latest spectrum; after a successful end, that spectrum is reshaped,
 * smoothed and inverted into the curve, which is saved and then returned by GetLinearization.
 */
using System;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.GeneralHardware;
using ZenveNo.HitRemCore;
using HitRemMeasurement;

namespace FftMeasurements
{
	internal class LinearizedFftMeasurement : LinearizedMeasurementBase
	{
        private ZenveNo.HardwareControl.HitRem.IFftMeasurement m_FftMeasurement;
		/// <summary>
		/// Handlers that were on the hardware measurement before ConfigureMeasurement replaced
		/// them; OnEndMeasurement and OnNewMeasurement forward to these.
		/// </summary>
		private EndMeasurementDelegate m_EndMeasurement;
        private FftMeasurementDelegate m_NewMeasurement;
		private double[] m_Spectrum;
        private LinearizationManager m_LinearizationManager;
        private LinearizationCurve m_LinearizationCurve;

        public LinearizedFftMeasurement(HitRemMeasurementBase measurement, MainHitRemLogic logic, IMeasurementControl control)
			: base(measurement, logic)
		{
            // Starts with a default-constructed curve so GetLinearization has a value to return
            // before any load or measurement.
            m_LinearizationCurve = new LinearizationCurve();
            m_FftMeasurement = control.CreateMeasurement<ZenveNo.HardwareControl.HitRem.IFftMeasurement>();
            m_LinearizationManager = logic.GetLinearizationManager();
            m_Spectrum = null;
		}
		public override MeasurementFlags Type
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return MeasurementFlags.Fft;
			}
		}

		public override ZenveNo.HardwareControl.HitRem.IMeasurement ControlMeasurement
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return m_FftMeasurement; }
		}

		public override void ConfigureMeasurement()
		{
			if (m_LinearizationManager.AutomaticLinearization)
			{
                InputTransducer refenceTransducer = Settings.RefenceTransducer;
                OutputTransducer outputTransducer = Settings.OutputTransducer;
                if (m_LinearizationManager.HasLinearizationCurve(refenceTransducer, outputTransducer))
                {
                    m_LinearizationCurve = m_LinearizationManager.LoadLinearizationCurve(refenceTransducer, outputTransducer);
                    // Reports status 0 straight away to whatever end handler is currently set, so
                    // callers go on without a measurement being run.
                    if (m_FftMeasurement.EndMeasurement != null)
                        m_FftMeasurement.EndMeasurement(0);
                    return;
                }
			}

			m_Spectrum = null;
			m_FftMeasurement.SettleTime = 10;
			m_FftMeasurement.SettleCycles = 5;
			m_FftMeasurement.AverageTime = 50;
			m_FftMeasurement.AverageCycles = 5;
			m_FftMeasurement.Continuous = false;
			m_FftMeasurement.PreconditionTime = 50;
			m_FftMeasurement.ReadOutTime = 40;
			m_FftMeasurement.ReferenceControl.ReferenceMethod = ReferenceMethod.Manual;
			m_FftMeasurement.ReferenceControl.ReferenceLevel = ReferenceLevel();
			m_FftMeasurement.MeasurementCount = 50;
			m_FftMeasurement.FftWindow = FftWindow.Hanning;
			m_FftMeasurement.ReferenceControl.Output.Signal.SignalType = ZenveNo.HardwareControl.Hardware.SignalType.WhiteNoise;
			// All MeasurementCount spectra are averaged.
			m_FftMeasurement.AverageCount = m_FftMeasurement.MeasurementCount;
			// The existing handlers have to be captured before they are overwritten below, or the
			// forwarding in OnNewMeasurement and OnEndMeasurement would lose them.
			m_NewMeasurement = m_FftMeasurement.NewMeasurement;
			m_EndMeasurement = m_FftMeasurement.EndMeasurement;
			m_FftMeasurement.NewMeasurement = OnNewMeasurement;
			m_FftMeasurement.EndMeasurement = OnEndMeasurement;
        }

        public override LinearizationCurve GetLinearization()
		{
			return m_LinearizationCurve;
		}

        private void OnEndMeasurement(int status)
		{
            // Only status 0 builds and saves a new curve; the status is forwarded to the saved
            // handler in every case.
            if (status == 0)
            {
                GenerateOutputLinearizationCurve();
                InputTransducer input = Settings.RefenceTransducer;
                OutputTransducer output = Settings.OutputTransducer;
                m_LinearizationManager.SaveLinearizationCurve(input, output, m_LinearizationCurve);
            }
			if (m_EndMeasurement != null)
				m_EndMeasurement(status);
		}

        private void OnNewMeasurement(double[] spectrum, double[] secondSpectrum)
		{
            // GenerateOutputLinearizationCurve works on whichever spectrum arrived last.
            m_Spectrum = spectrum;
			if (m_NewMeasurement != null)
                m_NewMeasurement(spectrum, secondSpectrum);
		}

		/// <summary>
		/// Requires m_Spectrum from at least one OnNewMeasurement call, with more than iend bins,
		/// and edits it in place. Bins above 12000 Hz gain 40 times the natural log of their
		/// frequency over 12000 Hz; with a 10 Hz step, bin 2400 at 24000 Hz gains about 27.7.
		/// </summary>
		private void GenerateOutputLinearizationCurve()
		{
			double step = m_FftMeasurement.FrequencyStep;
			int length = m_Spectrum.Length;
            double start = 0;
            double end = 12000;
			int istart = (int)(start / step);
			int iend = (int)(end / step);
			m_Spectrum[0] += 120;
			int k = 1;
            double min;
			// Because start is 0, istart is 0 and this loop body never runs, so min is seeded from
			// bin 1 and covers the raw bins 1 to iend.
			for (; k <= istart; k++)
			{
				double logRatio = Math.Log(start / (k * step));
				m_Spectrum[k] += logRatio * 40;
			}
			min = m_Spectrum[k];
			for (; k <= iend; k++)
			{
				if (m_Spectrum[k] < min)
					min = m_Spectrum[k];
			}
			for (; k < length; k++)
			{
				double logRatio = Math.Log(k * step / end);
				m_Spectrum[k] += logRatio * 40;
			}
			// The smoothed spectrum includes the boosts added above, while min comes from the
			// unsmoothed band.
			m_LinearizationCurve = new LinearizationCurve(SmoothSpectrum(m_Spectrum));
			k = 0;
			for (; k < length; k++)
			{
				// Each value becomes min minus the smoothed value, capped at 0. For example, min
				// -60 and smoothed -50 give -10, and any smoothed value below min gives 0.
				m_LinearizationCurve[k] = min - m_LinearizationCurve[k];
				if (m_LinearizationCurve[k] > 0)
					m_LinearizationCurve[k] = 0;
			}
			m_LinearizationCurve.ScaleValues[0] = 0;
			m_LinearizationCurve.ScaleValues[1] = 0;
			m_LinearizationCurve.ScaleValues[2] = 0;
        }

		/// <summary>
		/// Weighted moving average whose window widens in proportion to k, spanning
		/// round(k*tFakt)-1 to round(k/tFakt)+1 clamped to the array. Weights fall off linearly
		/// from 1 at k to 0 at the window edges, and the result is divided by their sum. For k =
		/// 100, m = 97 and n = 103, which gives weights 1/3, 2/3, 1, 2/3, 1/3 over bins 98 to 102,
		/// divided by 3. Bin 0 comes back unchanged.
		/// </summary>
		private double[] SmoothSpectrum(double[] y)
		{
			const double dt = 1.0 / 24;
			const double tFakt = 1 - dt * 0.5;
			int len = y.Length;
			double[] yp = new double[len];
			for (int k = 0; k < len; k++)
			{
				yp[k] = y[k];
				double summierer = 1;
				// Convert.ToInt32 rounds to the nearest integer, with ties going to even, rather
				// than truncating.
				int m = Convert.ToInt32(k * tFakt)-1;
                if (m < 0)
                    m = 0;
				int n = Convert.ToInt32(k / tFakt)+1;
                if (n >= len)
                    n = len - 1;
				for (int i = m; i < k; i++)
				{
					double f = k - i;
					// k - m is at least 1 whenever this loop body runs, so it never divides by
					// zero.
					f /= (k - m);
					f = 1 - f;
					yp[k] += f * y[i];
					summierer += f;
				}
				for (int i = n; i > k; i--)
				{
					double f = i - k;
					f /= (n - k);
					f = 1 - f;
					yp[k] += f * y[i];
					summierer += f;
				}
				yp[k] /= summierer;
			}
			return yp;
		}

	}
}
