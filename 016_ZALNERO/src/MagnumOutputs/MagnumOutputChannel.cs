/*
 * Drives one hardware output channel: a requested level plus calibration offsets becomes an
 * attenuator word, clamped to 0–4095 and sent with command 0x0600, while the calibration level
 * picks a gain range sent with command 0x0610. Setters for level, calibration, range and enable
 * all send through SendAttenuator, mostly by way of SetControlUpgrade. A TransducerRouter moves
 * the channel between static and routed setups around range and gain changes. The owner's
 * ConnectCalled event resets the channel to 120, zero calibration and AudioGSR.
 */
using System;
using App.Hardware.SignalControl;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using TransducerRouting;


namespace MagnumOutputs
{
	partial class MagnumOutputChannel : CommunicationUser, IOutput
	{
		private readonly HardwareControl hardwareControl;
		private readonly MagnumSignalControl outSignal;
		private OutputTransducer outputTransducer;
		private readonly int index;
		private double calibrationLevel;
		private AttenuatorRange selectedGsrGain;
		/// <summary>
		/// Part of the calibration level that the chosen gain range does not cover; SendAttenuator
		/// adds it to every requested level.
		/// </summary>
		private double tmHzCalibrationLevel;
		private double selectedAttenuatorLevel;
		/// <summary>
		/// Level taken off in the signal buffer rather than the attenuator; GetActualLevel
		/// subtracts it from the selected level.
		/// </summary>
		private double currentAttenuatorLevel;
		private readonly short outputControlIndex;
		private short extentedRange;
		private readonly ZenveNo.HardwareControl.Audiometer.IAudiometerChannel eartip;
		private int calFactor;
		private double tmFactor;
		private bool outputEnabled;
		/// <summary>
		/// Last value set through AttenuatorLevel, which is restored when the output is enabled
		/// again.
		/// </summary>
		private double atenVar;
		private readonly TransducerRouter ottControl;

		public MagnumOutputChannel(HardwareControl owner, int n)
			: base(owner)
		{
			selectedAttenuatorLevel = 120.0;
			calFactor = 4095;
			tmFactor = 1.0;
			outputEnabled = true;
			atenVar = 120.0f;

			hardwareControl = owner;
			outSignal = new MagnumSignalControl(n, owner.SignalBufferController, owner);
			index = n;
			outputControlIndex = (short)n;
			outputTransducer = OutputTransducer.AudioGSR;
			// Stays negative infinity until OnConnectCalled sets it to zero.
			calibrationLevel = double.NegativeInfinity;
			eartip = owner.GetControlInterface<ZenveNo.HardwareControl.Audiometer.IAudiometerControl>()[n];
			owner.ConnectCalled += OnConnectCalled;
			ottControl = owner.GetControlInterface<TransducerRouter>();
		}

		internal MagnumSignalControl GetSignalControl()
		{
			return outSignal;
		}

		/// <summary>
		/// Non-negative values go to the attenuator with unit buffer gain. Negative values leave
		/// the attenuator at 0 and scale the buffer instead: -20 gives gain 10^(20/20) = 10, and
		/// GetActualLevel then returns 0 - 20 = -20.
		/// </summary>
		internal void SetOutputGainDb(double db)
		{
			var ob = hardwareControl.SignalBufferController.GetBuffers()[index];

			if (db >= 0) {
				SendAttenuator(db, 1);
				ob.Gain = 1.0;
				currentAttenuatorLevel = 0.0;
			} else {
				SendAttenuator(0.0, 1);
				// Must come after SendAttenuator, which resets this field to zero.
				currentAttenuatorLevel = -db;
				ob.Gain = Math.Pow(10, currentAttenuatorLevel / 20.0);
			}
		}


		/// <summary>
		/// The second argument must lie in 1..255. With the defaults (calFactor 4095, tmFactor 1,
		/// no calibration offset, extended range off), a level of 60 becomes 40 and yields 4095 -
		/// 40 / 0.0333333 ≈ 2895. A sum above 120 is capped at 120, and a negative sum throws.
		/// </summary>
		internal void SendAttenuator(double o, int @as)
		{
			if (@as < 1 || @as > 255)
			    throw new ArgumentOutOfRangeException("Invalid _wordTime:" + @as);  
			selectedAttenuatorLevel = o;
			currentAttenuatorLevel = 0;
			o += tmHzCalibrationLevel;
			if (o < 0)
				throw new ArgumentOutOfRangeException("Sent a negative auditory level!");
			if (extentedRange == 0)
				o -= 20;
			if (o < 0)
				o = 0;
			else if (o > 120)
				o = 120;
			
			short dcAttenuator = Convert.ToInt16(calFactor - tmFactor * o / 0.0333333);
			// Clip output so we don't go completely nuts.
			if (dcAttenuator < 0)
				dcAttenuator = 0;
			if (dcAttenuator > 4095)
				dcAttenuator = 4095;

			// Send parameters
			var p = new Parameters();
			// The first value is a bit mask that selects this channel.
			p.WriteInt16Values((1 << outputControlIndex), dcAttenuator, extentedRange, @as);

			// Send command.
			Comm.SendCommand(0x0600, ref p);
		}

		bool IsOTT(OutputTransducer o)
		{
			return o == OutputTransducer.OTT || o == OutputTransducer.DF || o == OutputTransducer.Bone || o == OutputTransducer.BoneMasking;
		}

		void SelOTTout2Band()
		{
			ottControl.SendStaticSetup(outputControlIndex);
		}

		void SelOTTout2DF()
		{
			ottControl.SendRoutedSetup(outputControlIndex);
		}

		public int Index
		{
			get { return index; }
		}

		#region IOutput

		OutputTransducer IOutput.Output
		{
			get { return outputTransducer; }
			set
			{
				if (outputTransducer != value) {

					ottControl.SetTransducer(value, outputControlIndex);
					outputTransducer = value;
				}
			}
		}

		public ISignalControl Signal
		{
			get { return outSignal; }
		}

		public double AttenuatorLevel
		{
			get { return selectedAttenuatorLevel; }
			set
			{
				selectedAttenuatorLevel = value;
				atenVar = value;

				SetControlUpgrade();
			}
		}

		public double GetActualLevel()
		{
			return selectedAttenuatorLevel - currentAttenuatorLevel;
		}

		public double CalibrationLevel
		{
			get { return calibrationLevel; }
			set
			{
				// An equal value skips both the gain update and the attenuator resend.
				if (calibrationLevel != value) {
					calibrationLevel = value;
					UpdateGSRAudioGainSelect();
					SetControlUpgrade();
				}
			}
		}

		public bool ExtentedRange
		{
			get { return extentedRange == 1; }
			set
			{
				if (extentedRange == Convert.ToInt16(value))
					return;
				extentedRange = Convert.ToInt16(value);
				// The order matters: static router setup first, then the attenuator resend with
				// the new range flag, then the routed setup.
				SelOTTout2Band();
				SetControlUpgrade();
				SelOTTout2DF();
			}
		}
		#endregion

		public void SetHardwareCalibration(short cf, double tmFactor, short gain)
		{
			calFactor = cf;
			this.tmFactor = tmFactor;
			// Resends the current level so the new factors take effect at once.
			SendAttenuator(selectedAttenuatorLevel, 1);
		}

		private void OnConnectCalled()
		{
			SendAttenuator(120.0, 1);
			// Assigned to the field rather than the property, so no second attenuator send follows
			// the 120 send.
			calibrationLevel = 0.0;
			UpdateGSRAudioGainSelect();
			((IOutput)this).Output = OutputTransducer.AudioGSR;
		}

		/// <summary>
		/// Calibration 13 gives an offset of 3 and band 2, which is the default range. Calibration
		/// 30 gives an offset of 5 and gsrgain_10. Calibration -4 gives an offset of -4 and
		/// gsrgain_x1. A command is sent only when the selection changes.
		/// </summary>
		void UpdateGSRAudioGainSelect()
		{
			var oldSelection = selectedGsrGain;
			if (calibrationLevel >= 25.0 ) {
				tmHzCalibrationLevel = calibrationLevel - 25.0;
				selectedGsrGain = AttenuatorRange.gsrgain_10;
			} else if (calibrationLevel < 0.0) {
				tmHzCalibrationLevel = calibrationLevel;
				selectedGsrGain = AttenuatorRange.gsrgain_x1;
			} else {
				tmHzCalibrationLevel = calibrationLevel % 5.0;
				switch ((int)Math.Floor(calibrationLevel / 5.0)) {
				case 0:
					selectedGsrGain = AttenuatorRange.gsrgain_x1;
					break;
				case 1:
					selectedGsrGain = AttenuatorRange.gsrgain_24;
					break;
				case 2:
					selectedGsrGain = default(AttenuatorRange);
					break;
				case 3:
					selectedGsrGain = AttenuatorRange.gsrgain_28;
					break;
				case 4:
					selectedGsrGain = AttenuatorRange.gsrgain_31;
					break;
				}
			}

			if (selectedGsrGain != oldSelection) 
				SendGSRGainSelection(selectedGsrGain);
		}

		void SendGSRGainSelection(AttenuatorRange level)
		{

			// Transducers outside the OTT group are moved to the static setup for the gain command
			// and returned to the routed setup after it.
			if (!IsOTT(outputTransducer))
				SelOTTout2Band();

			var p = new Parameters();
			p.WriteInt16Values(outputControlIndex, level);
			Comm.SendCommand(0x0610, ref p);
			System.Threading.Thread.Sleep(10);

			if (!IsOTT(outputTransducer))
				SelOTTout2DF();

		}

		void SetControlUpgrade()
		{
			if (outputEnabled)
				SendAttenuator(selectedAttenuatorLevel, eartip.ToneSwitch.Mute ? 1 : 30);
			System.Threading.Thread.Sleep(10);
		}
		#region control interface

		internal bool GetEnabled()
		{
			return outputEnabled;
		}

		internal void SetOutputEnabled(bool tmBoolVal)
		{
			if (outputEnabled == tmBoolVal)
				return;
			outputEnabled = tmBoolVal;
			// Disabling sends 120. Enabling restores the last AttenuatorLevel value rather than
			// selectedAttenuatorLevel, which other calls may have changed.
			SendAttenuator((!tmBoolVal) ? 120.0 : atenVar, 35);
		}
		#endregion
	}
}
