/*
 * Drives one recorder input channel. It sends device commands that carry a single-bit mask taken
 * from the channel index, so each command addresses only this channel. Setting Input stores the
 * microphone selection, then sends a recorder-input command with the code from ToChannelCode.
 * Connect selects the mixer-in code and then sends a fixed recorder level. SetHardwareCalibration
 * packs the mask, channel, value and physical state into an ADC calibration command.
 */
using System;
using ZenveNo.StandardCommunication;
using Microphone = ZenveNo.HardwareControl.Hardware.MicrophoneInput;
using IInput = ZenveNo.HardwareControl.Hardware.IInput;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Hardware;

namespace Hardware.Inputs {
	internal class InputChannel : ControlBase, IInput {
		
	#region Variables
		readonly int index;
		readonly int mask;
		Microphone input;

	#endregion Variables

	///<summary>Initializes the class.</summary>
	///<param name="hardwareHandler">Hardware handler</param>
	///<param name="index">Index number</param>
	public InputChannel(ControlHost hardwareHandler, int index)
		:base (hardwareHandler) {
		this.index = index;
		// For example, index 2 gives mask 4 (binary 100).
		this.mask = 1 << index;
	}

	public int GetChannelMask()
	{
		return mask;
	}

	public int Index { get { return index; } }

	/// <summary>Maps Thor.SignalType to hardware input selection 
	/// command.</summary>
	public Microphone Input {
		get { return input; }
		set { 
			// The field is assigned before the code is mapped. If ToChannelCode throws
			// NotSupportedException, Input already returns the rejected value and no command is
			// sent.
			input = value; 
			CommandBus.WriteProURI(CommandCode.RecorderInput_KEY,
						new object[2] {mask,
					ToChannelCode(input)}); 
		}
	}

	public void SetHardwareCalibration(short chan, double val, short phys)
	{
		var par = new Parameters();
		// Fields are written in this order: mask as short, channel, value narrowed to float, then
		// physical state.
		par.Write((short)mask);
		par.Write(chan);
		par.Write((float)val);
		par.Write(phys);
		CommandBus.WriteProURI(CommandCode.AdcCal_KEY, ref par);
	}

	public bool IsSupportedInput(Microphone sig)
	{
		// Five and any value not listed return false, which matches the values ToChannelCode
		// rejects.
		switch(sig)
		{
            case Microphone.Silence:
            case Microphone.One:
    	    case Microphone.Two:
            case Microphone.Three:
            case Microphone.Four:
            case Microphone.One_Double:
	        case Microphone.Line1:
	        case Microphone.Line2:
	        case Microphone.Line3:
	        case Microphone.Line4:
	        case Microphone.Line5:
	        case Microphone.Line6:
	        case Microphone.Line7:
	        case Microphone.Line8:
	        case Microphone.Line9:
	        case Microphone.Line10:
                return true;
            default: return false;
		} // end switch(...)
	}
	/// <summary>Maps thor signal types into control audioSource types.
	/// </summary> 
	private enum ChannelCode {
        /// <summary>
        /// These numeric values are sent as the command argument, so editing one changes what the
        /// device receives. The Line codes are not sequential.
        /// </summary>
        Microphone1=6, Microphone2=7, Microphone3=10, Microphone4=11,
        Line1=1, Line2=0, Line3=5, Line4=3, Line5=4, Line6=2, Line7=8, Line8=9, Line9=13, Line10=12,
        MixerIn=15
	}

	private ChannelCode ToChannelCode(Microphone value)
	{
	    switch (value)
	    {
            // Silence selects MixerIn, the same code Connect sends.
            case Microphone.Silence:
                return ChannelCode.MixerIn;
            case Microphone.One:
	        // One and One_Double produce the same command, so the device cannot tell them apart
	        // through this path.
	        case Microphone.One_Double:
	            return ChannelCode.Microphone1;
    		case Microphone.Two:
                return ChannelCode.Microphone2;
            case Microphone.Three:
                return ChannelCode.Microphone3;
            case Microphone.Four:
                return ChannelCode.Microphone4;
	        case Microphone.Line1:
	            return ChannelCode.Line1;
	        case Microphone.Line2:
	            return ChannelCode.Line2;
	        case Microphone.Line3:
	            return ChannelCode.Line3;
	        case Microphone.Line4:
	            return ChannelCode.Line4;
	        case Microphone.Line5:
	            return ChannelCode.Line5;
	        case Microphone.Line6:
	            return ChannelCode.Line6;
	        case Microphone.Line7:
	            return ChannelCode.Line7;
	        case Microphone.Line8:
	            return ChannelCode.Line8;
	        case Microphone.Line9:
	            return ChannelCode.Line9;
	        case Microphone.Line10:
	            return ChannelCode.Line10;
            // Five and every unlisted value throw, so the Input setter fails for them.
            case Microphone.Five:
            default:
	            throw new NotSupportedException();
		} // end switch(...)
	}
	/// <summary>Connects the class.</summary>
	public override void Connect() {
		//Recorder signal input HWM_REC_MIXER_IN
		CommandBus.WriteProURI(CommandCode.RecorderInput_KEY, 
			new object[2]{mask, ChannelCode.MixerIn});
		// Sends the input selection first, then a level of 12000 for this channel's mask.
		CommandBus.WriteProURI(CommandCode.RecorderLevel_KEY, new object[2]{mask, 12000});
	}
	
	} // end class InputControl
}
