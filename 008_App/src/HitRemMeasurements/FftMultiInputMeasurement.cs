/*
 * Measures FFT spectra on up to four microphone inputs and averages them. SetupMeasurement builds
 * a channel mask from the configured inputs, sends the FFT settings to the device and registers
 * ThorSignalToneTest_CommandResponse for measurement responses. Each response squares its float
 * magnitudes into power, folds them into a running average and converts both the new frame and the
 * average to dB. Subscribers are notified once every input in the mask has reported, or straight
 * away for a response that carries all four channels at once. RestartAverage and the response
 * handler share the averaging buffers under one lock, and MeasurementEnded removes the handler.
 */
using System;
using System.IO;
using System.Linq;

using ZALNERO.Thor.Common.HardwareControl;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.StandardCommunication;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.GeneralHardware.Auxiliary;

using Measurement.Core;
using Hardware.DacControl;
using Hardware.Inputs;
using MeasureInputs;

namespace HitRemMeasurements
{
    internal class FftMultiInputMeasurement : MeasurementBase, IFftMultiInputsMeasurement, IMeasurement
    {
        #region Private Fields
        
        /// <summary>
        /// Cap for mCurrentAverageCount; once it is reached, each new frame keeps a fixed weight of
        /// 1/(mAverageCount+1).
        /// </summary>
        int mAverageCount;
        /// <summary>
        /// Bits of the single-input responses received since the last notification; these are
        /// compared against mInputsMask.
        /// </summary>
        int mMeasuredInputs;
        /// <summary>
        /// Channel bits of the inputs in use, built in SetupMeasurement and sent to the device as
        /// FftInputsMask.
        /// </summary>
        int mInputsMask;
        /// <summary>
        /// Number of frames already in the average; a negative value counts discarded frames up to
        /// zero.
        /// </summary>
        int mCurrentAverageCount;

        FftWindow mFftWindow;
        IMeasureInputControl[] mInputControls;
        
        /// <summary>
        /// Averaged spectrum in dB per input, passed to NewMeasurement.
        /// </summary>
        double[][] mMeasurementData;
        /// <summary>
        /// Latest single frame in dB per input, passed to NewRawMeasurement.
        /// </summary>
        double[][] mRawMeasurementData;
        /// <summary>
        /// Running average in linear power units per input; its array object is also the lock that
        /// guards all averaging state.
        /// </summary>
        double[][] mAveragedMeasurementData;

        FftMultiInputsMeasurementDelegate mNewMeasurementDelegate;
        FftMultiInputsMeasurementDelegate mNewRawMeasurementDelegate;
		#endregion

		#region Constructors and Destructors

        public FftMultiInputMeasurement(DacController parent) : base(parent, MeasuringType.Fft)
        {
            int i;

            // Four inputs with 512 points each; the response handler indexes these arrays by input
            // 0 to 3.
            mInputControls = new IMeasureInputControl[ 4 ];

            mMeasurementData = new double[ 4 ][];
            mAveragedMeasurementData = new double[ 4 ][];
            mRawMeasurementData = new double[ 4 ][];

            mInputControls = new MeasureInputControl[ 4 ];

            for ( i = 0; i < 4; i++ )
            {
                mMeasurementData[i] = new double[ 512 ];
                mRawMeasurementData[i] = new double[ 512 ];
                mAveragedMeasurementData[i] = new double[ 512 ];
                mInputControls[i] = new MeasureInputControl( CommandBus );
            }

            MeasureInputField = null;
        }

        #endregion

        #region Public Instance Properties

        public double FrequencyStep
        {
            get
            {
                return 43.06640625; // 44100 / 1024
            }
        }

        public virtual int PointCount
        {
            get
            {
                return 512;
            }
        }

        public int AverageCount
        {
            set
            {
                // Resetting the frame count makes the next frame's weight 1, so it replaces the
                // old average without clearing the arrays.
                this.mAverageCount = value;
                this.mCurrentAverageCount = 0;
            }
            get
            {
                return this.mAverageCount;
            }
        }
        
        public int SingleMeasurementTime
        {
			get
			{
                // Throws DeviceNotFoundException when the hardware is not connected; otherwise
                // returns a fixed value chosen by protocol build and secondaryTimeout.
                if ( !HardwareField.Connected )
                {
					throw new DeviceNotFoundException();
                }
                else
                {
                    if ( HardwareField.GetProtocolVersion().Build >= 17 )
                    {
                        if ( HardwareField.secondaryTimeout == 2 )
                        {
                            return 45;
                        }
                        else
                        {
                            return 91;
                        }
                    }
                    else
                    {
                        return 43;
                    }
                }
			}
        }

        public FftWindow FftWindow
        {
            set
            {
                this.mFftWindow = value;
            }
            get
            {
                return this.mFftWindow;
            }
        }

		public IMeasureInputControl[] MeasureInputControls
		{
			get
			{
				return mInputControls;
			}
		}

        public FftMultiInputsMeasurementDelegate NewMeasurement
        {
            set
            {
                this.mNewMeasurementDelegate = value;
            }
            get
            {
                return this.mNewMeasurementDelegate;
            }
        }

        public FftMultiInputsMeasurementDelegate NewRawMeasurement
        {
            set
            {
                this.mNewRawMeasurementDelegate = value;
            }
            get
            {
                return this.mNewRawMeasurementDelegate;
            }
        }

		#endregion
		
		#region Public Instance Methods

        public void RestartAverage()
        {
            // Takes the same lock as the response handler, so a frame can never be averaged into
            // half-cleared arrays.
            lock (this.mAveragedMeasurementData)
            {
                for (int i = 0; i < 512; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        this.mAveragedMeasurementData[j][i] = 0;
                    }
                }
				mMeasuredInputs = 0;
				// Starting at -5 makes the handler drop the next five responses, one per
				// increment, before averaging begins again.
				mCurrentAverageCount = -5;
			}
        }

		#endregion

		#region Protected Instance Methods

		protected override void SetupMeasurement()
		{
			int i;
            MicrophoneInput currentInput;
			Parameters inParams;
			Version limitVersion;
			bool limitMaster;

			// Throws when the reference control names an input other than input 0's; a reference
			// of InputNone skips this check.
			if( ( currentInput = ReferenceControlField.Input.Input ) != MicrophoneInput.InputNone
				&& currentInput != mInputControls[ 0 ].Input.Input )
			{
				throw new ArgumentException( "Input settings dont match" );
			}

            mCurrentAverageCount = 0;
            mMeasuredInputs = 0;
            mInputsMask = 0;

			//read in input selections
			for( i = 0; i < mInputControls.Length; i++ )
			{
				// Inputs with no Input assigned add no bits to the mask, and their averaged arrays
				// are not cleared.
				if( mInputControls[ i ].Input != null )
				{
					// In calibration mode an input joins the mask even when its microphone
					// selection is InputNone.
					if( mInputControls[ i ].Input.Input != MicrophoneInput.InputNone
						|| CalibrationModeField )
					{
						mInputsMask |=
							( ( InputChannel )mInputControls[ i ].Input ).GetChannelMask();
					}

                    for (int j = 0; j < 512; j++)
                    {
                        mAveragedMeasurementData[i][j] = 0;
                    }
                }
			}

            CommandBus.SetConfigValue(CommandCode.FftInputsMask, mInputsMask);
			
            // 1 << 10 is 1024.
            CommandBus.SetConfigValue(CommandCode.FftAverageCount, 1 << 10);

			inParams = default(Parameters);
			// Written in this order: 100 first, then 10000.
			inParams.Write<float>( 100f );
			inParams.Write<float>( 10000f );

			CommandBus.SendCommand(CommandCode.FftFrequencyRange, ref inParams);

            CommandBus.SetConfigValue(CommandCode.FftWindowType, mFftWindow);

			ReferenceControlField.Output.Signal.SignalType = ReferenceControlField.Output.Signal.SignalType;

			limitVersion = HardwareField.GetControlInterface< IVersionInfo >().FirmwareVersion;
			limitMaster = limitVersion.CompareTo( new Version( 1, 0, 7, 29 ) ) >= 0;
            CommandBus.SetConfigValue( CommandCode.FftDetectorConfig,
				limitMaster ? CalibrationFlags.LimitMaster : CalibrationFlags.None,
				HardwareField.primaryTimeout,
                HardwareField.secondaryTimeout, CalibrationFlags.None );

			// The handler is registered last, so no response is handled before the configuration
			// above has been sent.
			CommandBus.AddResponseHandler( CommandCode.FftMeasurementResponse,
				new NewEventDelegate( ThorSignalToneTest_CommandResponse ) );
		}
        
		protected override void MeasurementEnded()
		{
			base.MeasurementEnded();
            // Unregisters the handler added in SetupMeasurement.
            CommandBus.RemoveResponseHandler( CommandCode.FftMeasurementResponse );
		}
		
		#endregion

		#region Private Instance Methods
		
		private void ThorSignalToneTest_CommandResponse( ushort command, Parameters parameters, Stream stream, int dataLength )
		{
			int inputs, index, i;

			// The first two Int16 values are read only to skip them; the third is the bit mask of
			// the reporting input(s).
			parameters.ReadInt16();
			parameters.ReadInt16();
			inputs = parameters.ReadInt16();
			float zeroDb = parameters.Read<float>();

			BinaryReader reader = new BinaryReader( stream );

            // Maps a single-input bit to its array index (for example 4 becomes 2); 15 marks a
            // response with all four inputs, and any other mask throws.
            switch( inputs )
			{
				case 1:
					index = 0;
					break;
				case 2:
					index = 1;
					break;
				case 4:
					index = 2;
					break;
				case 8:
					index = 3;
					break;
				case 15:
					index = 15;
					break;
				default:
					throw new ArgumentException( "Received incorrect input parameter" );
			}

            lock (mAveragedMeasurementData)
            {
                //read data in
                if (index == 15)
                {
                    //read in 4 channels of data
                    for (int k = 0; k < 4; k++)
                    {
                        // The first discarded frame returns from inside the channel loop, so none
                        // of the four channels is read and ReportSignalMeasurement is skipped.
                        if (mCurrentAverageCount < 0)
                        {
                            mMeasuredInputs = 0;
                            mCurrentAverageCount++;
                            return;
                        }

                        // Running-mean weight 1/(n+1): with n = 0 the frame replaces the average,
                        // and with n = 1 it is the mean of two frames; n stops rising at
                        // mAverageCount.
                        double counter = 1.0 / (mCurrentAverageCount + 1);
                        for (i = 0; i < 256; i++)
                        {
                            double value = reader.ReadSingle();
                            // Squaring turns the magnitude into power before averaging, so
                            // 10*log10 of it gives dB plus the fixed 124 offset.
                            value *= value;
                            double newValue = mAveragedMeasurementData[k][i] * (1.0 - counter) + value * counter;
                            mAveragedMeasurementData[k][i] = newValue;
                            mRawMeasurementData[k][i] = 10.0 * Math.Log10(value) + 124.0;
                            mMeasurementData[k][i] = 10.0 * Math.Log10(newValue) + 124.0;
                        }

                        // Only the first 256 bins carry data in the four-channel response; the
                        // rest of each 512-point buffer is zeroed.
                        for (int j = 256; j < mMeasurementData[k].Count(); j++)
                        {
                            mMeasurementData[k][j] = 0;
                            mRawMeasurementData[k][j] = 0;
                        }
                    }

                    if (mNewMeasurementDelegate != null)
                    {
                        mNewMeasurementDelegate(mMeasurementData);
                    }

                    if (mNewRawMeasurementDelegate != null)
                    {
                        mNewRawMeasurementDelegate(mRawMeasurementData);
                    }


                    // Counts the frame only after notifying, so the next frame gets weight
                    // 1/(n+2).
                    if (mCurrentAverageCount < mAverageCount)
                    {
                        mCurrentAverageCount++;
                    }
                }
                else
                {
                    if (mCurrentAverageCount < 0)
                    {
                        mMeasuredInputs = 0;
                        mCurrentAverageCount++;
                        return;
                    }

                    double counter = 1.0 / (mCurrentAverageCount + 1);

                    // The number of bins read for a single input comes from
                    // HardwareField.primaryTimeout.
                    for (i = 0; i < HardwareField.primaryTimeout; i++)
                    {
                        double value = reader.ReadSingle();
                        value *= value;
                        double newValue = mAveragedMeasurementData[index][i] * (1.0 - counter) + value * counter;
                        mAveragedMeasurementData[index][i] = newValue;
                        mRawMeasurementData[index][i] = 10.0 * Math.Log10(value) + 124.0;
                        mMeasurementData[index][i] = 10.0 * Math.Log10(newValue) + 124.0;
                    }

                    mMeasuredInputs |= inputs;

                    // Notifies only once every input in the mask has reported; with mask 5, a
                    // response for input bit 1 and then one for bit 4 make mMeasuredInputs 5 and
                    // fire both delegates.
                    if (mMeasuredInputs == mInputsMask)
                    {
                        mMeasuredInputs = 0;

                        if (mNewMeasurementDelegate != null)
                        {
                            mNewMeasurementDelegate(mMeasurementData);
                        }

                        if (mNewRawMeasurementDelegate != null)
                        {
                            mNewRawMeasurementDelegate(mRawMeasurementData);
                        }

                        if (mCurrentAverageCount < mAverageCount)
                        {
                            mCurrentAverageCount++;
                        }
                    }
                }
            }

            // Runs outside the lock for every response that was not discarded, whether or not
            // subscribers were notified.
            ReportSignalMeasurement( zeroDb );
		}
		
		#endregion
	}
}
