/*
 * Holds one input channel and sends per-channel data for it to the device: a calibration curve as
 * a raw data stream, and a table of maximum levels. Both take the channel mask of the current
 * Input as their first parameter, so Input must be set before either method is called.
 */
using System.IO;

using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.StandardCommunication;
using ZenveNo.GeneralHardware.HitRem;

using Hardware.Inputs;

namespace MeasureInputs
{
    internal class MeasureInputControl : ControlBase, IMeasureInputControl
    {
        #region Private Constant Fields

        /// <summary>
        /// Raw command number sent through the command interface instead of a CommandCode value.
        /// </summary>
        private const ushort WriteCalibrationCommand = 33280;

        #endregion

        #region Protected Fields

        protected InputChannel currentInput;

        #endregion

        #region Public Instance Constructors

        public MeasureInputControl( ControlHost parent ) : base( parent )
        {
        }

        #endregion

        #region Public Instance Properties

        public IInput Input
        {
            set
            {
                // The cast throws InvalidCastException for an IInput that is not an InputChannel.
                currentInput = ( InputChannel )value;
            }
            get
            {
                return currentInput;
            }
        }

        #endregion

        #region Public Instance Methods

        public void SendCalibration( CorrectionCurve curve )
        {
            //send channel info first
            Parameters inParams = default( Parameters );
            inParams.WriteInt16Values( currentInput.GetChannelMask() );

            // The curve is written into memory first so its length can be sent with the command.
            Stream data = new MemoryStream();
            curve.WriteRawStream( data );
            // Rewinds the stream so the send reads the curve from the start and not from its end.
            data.Position = 0;
            CommandBus.GetCommandInterface().SendCommand( WriteCalibrationCommand, ref inParams, data,
                ( int )data.Length );
        }

        public void SetMaxLevel( MaxLevels levels )
        {
            Parameters inParams = default( Parameters );
			
			// The order below is the table layout sent with FftMaxTable: the channel mask, the
			// broadband limit and then eleven bands from 125 Hz up to 8000 Hz.
			inParams.Write<short>( currentInput.GetChannelMask() );
			// Levels are scaled by 100, so 94.5 becomes 9450.
			inParams.Write<short>( levels.MaxBroadBand * 100d );
			inParams.Write<short>( levels.Max125Hz * 100d );
			inParams.Write<short>( levels.Max250Hz * 100d );
			inParams.Write<short>( levels.Max500Hz * 100d );
			inParams.Write<short>( levels.Max750Hz * 100d );
			inParams.Write<short>( levels.Max1000Hz * 100d );
			inParams.Write<short>( levels.Max1500Hz * 100d );
			inParams.Write<short>( levels.Max2000Hz * 100d );
			inParams.Write<short>( levels.Max3000Hz * 100d );
			inParams.Write<short>( levels.Max4000Hz * 100d );
			inParams.Write<short>( levels.Max6000Hz * 100d );
			inParams.Write<short>( levels.Max8000Hz * 100d );

            CommandBus.SendCommand( CommandCode.FftMaxTable, ref inParams );
        }

        /// <summary>
        /// Does nothing; this control sends no setup when connected.
        /// </summary>
        public override void Connect()
        {
        }

        #endregion

    }
}
