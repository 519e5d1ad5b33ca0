/*
 * Runs a spectrum measurement as a chain of child measurements, one for each curve the
 * linearization manager creates. Prepare builds the curve list and a parallel array of control
 * measurements and remembers the precorrected and calibration curves; Restart then starts the
 * first child. Each child reports back through ChildMeasurementEnded, which advances the shared
 * counter and starts the next child, so the children run strictly one after another. The counter
 * is guarded by locking the instance, and Abort moves it past the end so that no further child
 * starts. CalculateCorrection, SetReferenceLevel and ApplyLinearization use the curves remembered
 * by Prepare.
 */
namespace App.Measurement
{
	using System;
	using System.Collections.Generic;
	using ZenveNo.HitRemCore;
	using ZenveNo.HardwareControl.HitRem;
	using ZenveNo.GeneralHardware;
	using ZenveNo.GeneralHardware.HitRem;
	using ZenveNo.HardwareControl.Hardware;
	using HitRemMeasurement;
	using SampleSequencing;
	using Spectrum;
	using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;
	using IMeasurement = ZenveNo.HardwareControl.HitRem.IMeasurement;

	internal class MeasurementSequence
	{
		/// <summary>
		/// Liste mit den Messungen die zu der Spektrummessung gehören. 
		/// Die Messungen können aus mehreren 'Child-Measurments' bestehen und die messen auch mehrere Kurven hintereinander weg.
		/// </summary>
		IList<LinearizedMeasurementBase> _acqMeasCurveCollection;
		/// <summary>
		/// Index i holds the ControlMeasurement of curve i in _acqMeasCurveCollection. It starts
		/// empty, so IsComplete is true until Prepare has run.
		/// </summary>
		IMeasurement[] _childMeasurements = new IMeasurement[0];

		/// <summary>
		/// Last curve of the collection flagged Precorrected, or null if there is none.
		/// </summary>
		LinearizedMeasurementBase _levelCorrectionCurve;
		/// <summary>
		/// Last curve of the collection flagged CalibrationMeasurement, or null if there is none.
		/// </summary>
		LinearizedMeasurementBase _calFactorCurve;

		/// <summary>
		/// Aktuelle Child-Messung, deren Ergebnis abgefragt wird
		/// </summary>
		int _measurementCounter = 0;

		/// <summary>
		/// Konstruktor, zu erstellen durch den Benutzer.
		/// </summary>
		public MeasurementSequence(MainHitRemLogic mainLogic, HitRemMeasurementBase measSettings)
		{
			_MainLogic = mainLogic;
			_settings = measSettings;
			_inputControl = mainLogic.GetHardware().GetControlInterface<IInputControl>();
		}

		public event EndMeasurementDelegate MeasurementFinished;

		public void Prepare(CorrectionCurve correctionCurve, bool preCorrected, double measureTime)
		{
			// The counter is reset before the flag check, so it stays reset even when the
			// NotSupportedException below is thrown.
			_measurementCounter = 0;
			MeasurementFlags type = MeasurementFlags.None;
			if (preCorrected)
			{
				type |= MeasurementFlags.Precorrected;
			}
			SignalType signalType = _settings.SignalType;
			if (_settings.ReferenceMethod == ReferenceMethod.SplAutoCal)
			{
				if (signalType != SignalType.PureToneOut && signalType != SignalType.BinaurYN0)
				{
					throw new NotSupportedException("Der eingestellte Signaltyp wird bei autom. CAL Messung nicht unterstützt. Nur binaurale Messungen sind zugelassen.");
				}

				type |= MeasurementFlags.CalibrationMeasurement;
			}

			_acqMeasCurveCollection = _MainLogic.GetLinearizationManager().CreateMeasurementCurves(_settings, type, correctionCurve);
			_childMeasurements = new IMeasurement[_acqMeasCurveCollection.Count];
			int measCurveCollectionIdx = 0;

			// Cleared so that curves from an earlier Prepare do not survive; if several curves
			// carry the same flag, the loop keeps the last one.
			_calFactorCurve = null;
			_levelCorrectionCurve = null;

			foreach (LinearizedMeasurementBase curve in _acqMeasCurveCollection)
			{
				_childMeasurements[measCurveCollectionIdx++] = curve.ControlMeasurement;
				curve.SetMeasurementTime(measureTime);

				if ((curve.Type & MeasurementFlags.Precorrected) != 0)
				{
					_levelCorrectionCurve = curve;
				}
				if ((curve.Type & MeasurementFlags.CalibrationMeasurement) != 0)
				{
					_calFactorCurve = curve;
				}
			}
		}

		public void Restart()
		{
			lock (this)
			{
				try
				{
					// Failure to start is reported to the settings as -1 and then rethrown to the
					// caller.
					_measurementCounter = 0;
					StartCurrentChildMeasurement();
				}
				catch (Exception)
				{
					_settings.MeasurementEnded(-1);
					throw;
				}
			}
		}

		/// <summary>
		/// Moving the counter to Length makes IsComplete true. When the stopped child reports back,
		/// the counter goes to Length+1, so neither the finish branch nor the start-next branch in
		/// ChildMeasurementEnded runs. Stop is called only after the lock is released.
		/// </summary>
		public void Abort()
		{
			IMeasurement measurement = null;
			lock (this)
			{
				if (_measurementCounter < _childMeasurements.Length)
				{
					measurement = _childMeasurements[_measurementCounter];
				}
				_measurementCounter = _childMeasurements.Length;
			}
			if (measurement != null)
			{
				measurement.Stop();
			}
		}

		/// <summary>
		/// With 3 children, a successful end of child 2 raises the counter to 3, which equals
		/// Length and fires MeasurementFinished(0). With 2 or fewer, the next child starts. A
		/// nonzero isError is passed to OnEndMeasurement, and the counter is forced to Length so
		/// that later callbacks start nothing.
		/// </summary>
		void ChildMeasurementEnded(int isError)
		{
			lock (this)
			{
				_measurementCounter++;
				if (isError != 0)
				{
					_settings.OnEndMeasurement(isError);
					_measurementCounter = _childMeasurements.Length;
				}	
				else if (_measurementCounter == _childMeasurements.Length)
				{
					if (MeasurementFinished != null)
					{
						MeasurementFinished(0);
					}
				}
				else if (_measurementCounter < _childMeasurements.Length)
				{
					try
					{
						StartCurrentChildMeasurement();
					}
					catch (Exception)
					{
						// Unlike in Restart, the exception is swallowed here after -1 is reported.
						_settings.MeasurementEnded(-1);
					}
				}
			}
		}

		/// <summary>
		/// Ermittlung des Soll-Pegels und Start der aktuell verfügbaren Kurvenmessung
		/// </summary>
		void StartCurrentChildMeasurement()
		{
			if (IsComplete())
			{
				if (MeasurementFinished != null)
				{
					MeasurementFinished(0);
				}
				return;
			}

			int measCurveCollectionIdx = _measurementCounter;
			IMeasurement measurement = _childMeasurements[_measurementCounter];
			// A null child is skipped by reporting success, which advances the counter and starts
			// the following child.
			if (measurement == null)
			{
				ChildMeasurementEnded(0);
				return;
			}

			// Set before AdaptReferenceLevel because ConfigureMeasurement may end the child at
			// once through this callback.
			measurement.EndMeasurement = ChildMeasurementEnded;

			// Dämpfungsregelung der Referenzsignalen:
			AdaptReferenceLevel();

			// If the child ended during configuration, for example through an accepted automatic
			// linearization, the counter has already moved on and the child must not be started.
			if (measCurveCollectionIdx != _measurementCounter)
			{
				return;
			}
			measurement.Start();
		}

		/// <summary>
		/// The general settings are applied first and ConfigureMeasurement runs last, so the
		/// curve's own settings override them. An SplAutoCal reference is configured as Sound for
		/// the child itself.
		/// </summary>
		private void AdaptReferenceLevel()
		{
			IMeasurement measurement = _childMeasurements[_measurementCounter];
			_settings.ApplySettingsTo(measurement);
			measurement.BatteryMeasurement = null;
			ReferenceMethod referenceMethod = _settings.ReferenceMethod;
			if (referenceMethod == ReferenceMethod.SplAutoCal)
			{
				_settings.ConfigureReference(measurement, ReferenceMethod.Sound);
			}
			else
			{
				_settings.ConfigureReference(measurement, _settings.ReferenceMethod);
			}
			measurement.MeasureInputControl.Input = _settings.GetMeasuringInput();
			measurement.MeasureInputControl.Input.Input = MicrophoneInput.MeasurementIntput;
			measurement.EndMeasurement = ChildMeasurementEnded;
			_acqMeasCurveCollection[_measurementCounter].ConfigureMeasurement();
		}

		public bool IsComplete()
		{
			return _measurementCounter >= _childMeasurements.Length;
		}

		#region private vars
		MainHitRemLogic _MainLogic;
		HitRemMeasurementBase _settings;
		IInputControl _inputControl;

		#endregion

		/// <summary>
		/// Returns 20·log10(cal level / measured level / gain) in dB; a cal Level of 2 with a
		/// measured level of 1 and a gain of 1 gives about 6.02. The result is 0 when there is no
		/// calibration curve or the signal type is not PureToneOut or BinaurYN0. Any result above
		/// 40 dB, a ratio above 100, throws.
		/// </summary>
		internal double CalculateCorrection(AudioSource audioSource)
		{
			if (_calFactorCurve == null)
			{
				return 0;
			}
			SignalType signalType = _settings.SignalType;
			if (signalType != SignalType.PureToneOut && signalType != SignalType.BinaurYN0)
			{
				return 0;
			}
			double physicalValue2 = audioSource.GetLevel(signalType);
			double scaleValue = audioSource.GetGain(signalType);
			LinearizationCurve linearizationCurve = _calFactorCurve.Linearization();
			if (linearizationCurve != null)
			{
				double[] scaleValuesArray = audioSource.GetSamples(signalType);
				// With a linearization, the plain level is replaced by the product norm of its
				// scale values and the source samples.
				physicalValue2 = SpectrumAnalyzer.ComputeProductNorm(linearizationCurve.ScaleValues, scaleValuesArray);
			}

			double result = 20.0 * Math.Log10(_calFactorCurve.Level() / physicalValue2 / scaleValue);

			if (result > 40.0) throw new Exception("Error during Level determination");

			return result;
		}

		/// <summary>
		/// Switches the control measurement to an Electrical reference at InputLevel + diff; for
		/// example, 60 and 6 give 66. Nothing changes without a calibration curve.
		/// </summary>
		internal void SetReferenceLevel(double diff)
		{
			if (_calFactorCurve == null)
			{
				return;
			}
			IMeasurement controlMeasurement = _settings.ControlMeasurement;
			controlMeasurement.ReferenceControl.ReferenceMethod = ReferenceMethod.Electrical;
			controlMeasurement.ReferenceControl.ReferenceLevel = _settings.InputLevel + diff;
		}

		internal void ApplyLinearization(IMeasurement measurement)
		{
			if (_levelCorrectionCurve != null)
			{
				// Without a precorrected curve the measurement keeps its current output
				// linearization.
				measurement.ReferenceControl.OutputLinearization = _levelCorrectionCurve.GetLinearization().ScaleValues;
			}
		}
	}
}
