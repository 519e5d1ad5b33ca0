#region Using directives

using System.Xml;
using System.Collections.Generic;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.GeneralHardware.HitRem;

#endregion

namespace ZenveNo.HitRemCore
{
	/// <summary>
	/// Calibration base class keeping the calibration curves with the intended localization of the curves
	/// primarely at 250 hz since this should be the primary frequency of the HIT-REMs
	/// </summary>
	public abstract class CalibrationBase : IPreRecordedCoupler
	{
		/// <summary>
		/// The actual underlying calibration values for each input transducer
		/// </summary>
		protected Dictionary<InputTransducer, CorrectionCurve> calibrationValues;
		/// <summary>
		/// Interface to the HardwareCalibration
		/// </summary>
		protected IHardwareCalibration hardwareCalibration;
		/// <summary>
		/// The index relating to the frequency of 250Hz. This value is approximate
		/// when using enties like instance a half-octave filter bank that do not hit
		/// 250Hz precisely.
		/// </summary>

		private readonly int closestOctaveBand250Hz;
		/// <summary>
		/// When the setup using the calibration mechanism is in automated mode, the
		/// level of the pre-recordid data are determined in advance, and can only
		/// be used for the particular level. The dictionary keps track of easurements
		/// and the level they are related to
		/// </summary>
		protected Dictionary<PreRecordedKey, PreRecordedData> preRecordedData;
		/// <summary>
		/// Calibration values for the loop transducers.
		/// </summary>
		protected Dictionary<InputTransducer, double> loopCalibration;
		/// <summary>
		/// The local calibration node from the calibration xml document.
		/// </summary>
		protected XmlElement localCalibrationRoot;

		/// <summary>
		/// Initializes a new base calibration class
		/// </summary>
		/// <param name="hardwareCalibration">Reference to the HardwareCalibration class</param>
		protected CalibrationBase(IHardwareCalibration hardwareCalibration)
		{
			calibrationValues = new Dictionary<InputTransducer, CorrectionCurve>();
			preRecordedData = new Dictionary<PreRecordedKey, PreRecordedData>();
			loopCalibration = new Dictionary<InputTransducer, double>();
			this.hardwareCalibration = hardwareCalibration;

			// Bin index for 250 Hz at 1/24-octave resolution; it indexes every correction curve in
			// this class.
			closestOctaveBand250Hz = OctaveFrequencies.Instance.FindClosestIndex(250, 24);
		}

		/// <summary>
		/// Load the calibration.
		/// </summary>
		public abstract void Load(XmlElement root);

		/// <summary>
		/// Save the calibration.
		/// </summary>
		public abstract void Save(XmlElement root);

		/// <summary>
		/// Gets the calibration values.
		/// </summary>
		/// <returns></returns>
		public double GetCalibrationValue(InputTransducer transducer)
		{
			switch (transducer)
			{
				// Loop transducers keep a single scalar value instead of a curve.
				case InputTransducer.DBLoopMicrophone:
				case InputTransducer.LoopMic1:
				case InputTransducer.LoopMic2:
					if (loopCalibration.ContainsKey(transducer))
						return loopCalibration[transducer];
					// NaN, not an exception, marks a transducer with no calibration.
					return double.NaN;

				default:
					if (calibrationValues.ContainsKey(transducer))
						return calibrationValues[transducer][closestOctaveBand250Hz];
					return double.NaN;
			}
		}

		/// <summary>
		/// Sets a calibration value for a specific input transducer at 250 hz
		/// </summary>
		/// <param name="transducer">The input transducer</param>
		/// <param name="value">The correction value to use at 250 hz</param>
		public void SetCalibrationValue(InputTransducer transducer, double value)
		{
			switch (transducer)
			{
				case InputTransducer.DBLoopMicrophone:
				case InputTransducer.LoopMic1:
				case InputTransducer.LoopMic2:
					loopCalibration[transducer] = value;
					break;

				default:
					// Replaces any existing curve with one built from this single value, so the
					// rest of a stored curve is lost.
					calibrationValues[transducer] = new CorrectionCurve(value, true);
					break;
			}
		}

		/// <summary>
		/// Retrieves the correction curve for a given input transducer
		/// </summary>
		/// <param name="transducer">The input transducer in question</param>
		/// <returns>The calibration curve</returns>
		public CorrectionCurve GetCalibrationCurve(InputTransducer transducer)
		{
			CorrectionCurve result;

			// Returns null when the transducer has no curve.
			calibrationValues.TryGetValue(transducer, out result);

			return result;
		}

		/// <summary>
		/// Replace a correction with a new correction
		/// </summary>
		/// <param name="transducer">The input transducer in question</param>
		/// <param name="curve">The new correction curve</param>
		public void SetCalibration(InputTransducer transducer, CorrectionCurve curve)
		{
			calibrationValues[transducer] = curve;
		}

		/// <summary>
		/// The HardwareCalibration interface class
		/// </summary>
		public IHardwareCalibration HardwareCalibration
		{
			get
			{
				return hardwareCalibration;
			}
		}

		/// <summary>
		/// Read a stored FFT measurement for a specific input/output configuration, if one is present
		/// </summary>
		/// <param name="level">The level from which to read a pre-recorded measurement</param>
		/// <param name="signal">The stimululus to read the measurement in respect of</param>
		/// <param name="input">The input transducer to select</param>
		/// <param name="output">The output transducer to select</param>
		/// <returns>A clone of the magnitude</returns>
		public double[] ReadPreRecordedData(int level, SignalType signal, InputTransducer input, OutputTransducer output)
		{
			PreRecordedData preRecorded = FindPreRecordedData(level, signal, input, output);
			if (preRecorded == null)
				return null;
			else
				return (double[])preRecorded.Levels.Clone();
		}

		/// <summary>
		/// In automated mode, the stimulus with it's respective level used in the original recording of the input/output configuration has to be known.
		/// Give a signaltype, return the level
		/// </summary>
		/// <param name="signal"></param>
		/// <returns></returns>
		public abstract int GetPreRecordedCalibrationLevel(SignalType signal);

		#region IPreRecordedCoupler Members

		/// <summary>
		/// Find in dictionary, if present
		/// </summary>
		/// <param name="level"></param>
		/// <param name="signal"></param>
		/// <param name="input"></param>
		/// <param name="output"></param>
		/// <returns></returns>
		internal PreRecordedData FindPreRecordedData(int level, SignalType signal, InputTransducer input, OutputTransducer output)
		{
			// The key includes the level the abstract implementation reports for this signal, so a
			// change in that level makes earlier stored entries unreachable.
			int preRecordedLevel = GetPreRecordedCalibrationLevel(signal);
			// The trailing 1 must match the one in StorePreRecordedData, or lookups miss.
			PreRecordedKey key = new PreRecordedKey(level, preRecordedLevel, signal, input, output, 1);
			if (preRecordedData.ContainsKey(key))
				return preRecordedData[key];
			return null;
		}

		/// <summary>
		/// Find the stimulus level used in the recording, store in dictionary
		/// </summary>
		/// <param name="level"></param>
		/// <param name="signal"></param>
		/// <param name="input"></param>
		/// <param name="output"></param>
		/// <param name="data"></param>
		internal void StorePreRecordedData(int level, SignalType signal, InputTransducer input, OutputTransducer output, PreRecordedData data)
		{
			int preRecordedLevel = GetPreRecordedCalibrationLevel(signal);
			PreRecordedKey key = new PreRecordedKey(level, preRecordedLevel, signal, input, output, 1);
			// An existing entry for the same key is overwritten.
			if (preRecordedData.ContainsKey(key))
				preRecordedData[key] = data;
			else
				preRecordedData.Add(key, data);
		}

		#endregion
	}
}
