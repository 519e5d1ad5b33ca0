/*
 * Measures a calibration curve with an FFT measurement; its Type is CalibrationMeasurement, so a
 * measurement sequence takes it as its calibration curve. ConfigureMeasurement either accepts an
 * automatic linearization and ends at once through EndMeasurement(0), or sets up FFT timing and a
 * pure-tone sound reference. Level and Linearization depend on the optional correction curve
 * passed in as levelCurve.
 */
using System.Collections.Generic;
using ZenveNo.HitRemCore;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.GeneralHardware.HitRem;
using HitRemMeasurement;
using SampleSequencing;
using Spectrum;
using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;
using HardwareSignalType = ZenveNo.HardwareControl.Hardware.SignalType;
using IFftMeasurement = ZenveNo.HardwareControl.HitRem.IFftMeasurement;
using OutputTransducer = ZenveNo.GeneralHardware.HitRem.OutputTransducer;

internal class LinearizationMeasurement : LinearizedMeasurementBase
{
	/// <summary>
	/// A single-element array whose only entry is 0, passed as the excluded FFT indexes.
	/// </summary>
	static readonly IEnumerable<int> _excludedFftIndexes = new int[1];
	AudioSource _audioSource;
	IFftMeasurement _fftMeasurement;
	IWaveFileControl _waveFileControl;
	/// <summary>
	/// May be null; then no output linearization is set and Linearization returns null.
	/// </summary>
	LinearizedMeasurementBase _correctionCurve;
	LinearizationChecker _measurementTools;

	public LinearizationMeasurement(HitRemMeasurementBase settings, MainHitRemLogic parent, IMeasurementControl measControl, LinearizedMeasurementBase levelCurve) 
		: base(settings, parent)
	{
		_fftMeasurement = measControl.CreateMeasurement<IFftMeasurement>();
		_waveFileControl = parent.GetHardware().GetControlInterface<IWaveFileControl>();
		_correctionCurve = levelCurve;
		_measurementTools = parent.GetLinearizationChecker();
		_audioSource = parent.GetAudioSource();
	}

	public override MeasurementFlags Type
	{
		get
		{
			return MeasurementFlags.CalibrationMeasurement;
		}
	}

	public override IMeasurement ControlMeasurement
	{
		get
		{
			return _fftMeasurement;
		}
	}

	public override void ConfigureMeasurement()
	{
		if (MainLogic.GetLinearizationManager().AutomaticLinearization)
		{
			InputTransducer inputTransducer = Settings.RefenceTransducer;
			OutputTransducer outputTransducer = Settings.OutputTransducer;
			// On success, the end is signalled with 0 and no FFT settings are applied. The caller
			// must already have set EndMeasurement, otherwise nothing is reported.
			if (_measurementTools.TryCreateAutomaticLinearization(inputTransducer, outputTransducer, SignalType.PureToneOut, _excludedFftIndexes, Settings.FileNameId))
			{
				if (_fftMeasurement.EndMeasurement != null)
				{
					_fftMeasurement.EndMeasurement(0);
				}
				return;
			}
		}

		_fftMeasurement.SettleTime = 50;
		_fftMeasurement.SettleCycles = 10;
		_fftMeasurement.AverageTime = 50;
		_fftMeasurement.AverageCycles = 10;
		_fftMeasurement.Continuous = false;
		_fftMeasurement.PreconditionTime = 50;
		// Enough single measurements to cover 250 plus one; a SingleMeasurementTime of 50 gives
		// 250/50 + 1 = 6.
		_fftMeasurement.MeasurementCount = 250 / _fftMeasurement.SingleMeasurementTime + 1;
		_fftMeasurement.ReferenceControl.ReferenceTolerance = 5;
		_fftMeasurement.ReadOutTime = 40;

		IReferenceControl referenceControl = _fftMeasurement.ReferenceControl;
		referenceControl.ReferenceMethod = ReferenceMethod.Sound;
		referenceControl.ReferenceLevel = ReferenceLevel();
		referenceControl.Input.Input = HitRemMeasurementBase.ToMicrophoneInput(Settings.RefenceTransducer);
		referenceControl.Output.Output = HitRemMeasurementBase.ToHardwareOutput(Settings.OutputTransducer);

		referenceControl.Output.Signal.SignalType = HardwareSignalType.PureToneOut;
		// Output linearization uses the correction curve's scale values only when such a curve was
		// given.
		if (_correctionCurve != null)
		{
			referenceControl.OutputLinearization = _correctionCurve.GetLinearization().ScaleValues;
		}
		// Gain and sound request come from the shared audio source for the pure tone.
		_waveFileControl.Gain = _audioSource.GetGain(SignalType.PureToneOut);
		_waveFileControl.RequestSound = _audioSource.GetSoundRequest();
	}

	/// <summary>
	/// The PureToneOut level, replaced by the product norm of the correction curve's scale values
	/// and the samples whenever that curve has a linearization.
	/// </summary>
	public override double Level()
	{
		double signalValue = _audioSource.GetLevel(SignalType.PureToneOut);

		if (_correctionCurve != null)
		{
			LinearizationCurve linearizationCurve = _correctionCurve.Linearization();
			if (linearizationCurve != null)
			{
				double[] scaleValuesArray = _audioSource.GetSamples(SignalType.PureToneOut);
				signalValue = SpectrumAnalyzer.ComputeProductNorm(linearizationCurve.ScaleValues, scaleValuesArray);
			}
		}
		return signalValue;
	}

	public override LinearizationCurve Linearization()
	{
		if (_correctionCurve == null)
		{
			return null;
		}
		return _correctionCurve.Linearization();
	}
}
