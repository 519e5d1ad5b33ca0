/*
 * Drives one output channel, addressed by a single-bit mask taken from its index, and owns a
 * SignalControl built with that mask. Setters send changes straight to the device. A transducer
 * change sends a transducer-type command, and calibration level sends a volume scaled by 100.
 * Attenuator level and extended range rebuild a full attenuation packet through setupoutput.
 * Connect resets transducer state, then sends a default volume and the receiver transducer type.
 * When attenuation rises and the attached tone-switch control reports mute, the setter blocks the
 * calling thread.
 */
using System;
using System.Threading;
using ZALNERO.Thor.Common.HardwareControl.Audiometer;
using Transducer = ZenveNo.HardwareControl.Hardware.OutputTransducer;
using ZenveNo.StandardCommunication;
using Output = ZenveNo.HardwareControl.Hardware.IOutput;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Hardware;
using App.Outputs;
using SignalControls;

namespace Hardware.Outputs {
internal class OutputChannel : ControlBase, Output {

	readonly int index;
	readonly int mask;
	Transducer transducer;
	readonly SignalControl signal;
	/// <summary>
	/// The starting value of 120 is the baseline for the first delay calculation. Setting 130 first
	/// gives a 10 ms delay.
	/// </summary>
	double attenuatorLevel = 120;
	double calLevel;
	bool extentedRange;
	readonly OutputTransducerController hardware;
	HwTransducerType transducerType;
    ToneSwitchControl audiometry;

	public ToneSwitchControl GetMuteControl()
	{
	    return audiometry;
	}

	public void SetMuteControl(ToneSwitchControl value)
	{
	    audiometry = value;
	}

    public OutputChannel(ControlHost hardwareHandler, OutputController packetSaver, int index, OutputTransducerController hwMgr)
		: base(hardwareHandler)  {
		this.index = index;
		this.mask = 1 << index;
        hardware = hwMgr;
		this.signal = new SignalControl(hardwareHandler, packetSaver, mask);
	}
    public int Index { get { return index; } }

    public int GetChannelMask()
	{
	    return mask;
	}

	public Transducer Output {
		get { return transducer; }
		set {
			// Compared before assignment. UpdateOutput runs on every set, but the command is sent
			// only when the transducer actually changed.
			bool updateTransducerType = (transducer != value);
			transducer = value;
			
			//Only update transducer type of this particular output
			SignalId cmdType = hardware.UpdateOutput(value);

		    if (updateTransducerType)
		    {
		        // Sends the stored transducerType, which SetTransducerType maintains.
		        CommandBus.WriteProURI(CommandCode.TransducerType_KEY, new object[3] { mask, cmdType, transducerType});
		    }
		}
	}

	public ISignalControl Signal { get { return signal; } }

	public double AttenuatorLevel	{
		get { return attenuatorLevel; }
		set {
			// The delay is the rise in level truncated to whole milliseconds. Going from 40 to
			// 60.5 gives 20 ms, and any decrease gives 0.
			int delay =	(value > attenuatorLevel) ? (int)(value - attenuatorLevel) : 0;
			// Stored before setupoutput checks for negative values, so a negative value remains
			// stored even though setupoutput throws.
			attenuatorLevel = value;
			setupoutput(delay);
		}
	}

	public double CalibrationLevel
	{
		get { return calLevel; }
		set {
			// Zero is accepted. Negative values throw before any command is sent, leaving calLevel
			// unchanged.
			if (value < 0) {
				throw new ArgumentException(
						"Calibration level cannot be negative.");
			}
			// Scaled by 100, so 35.5 is sent as 3550. The 3500 that Connect sends corresponds to
			// 35.
			CommandBus.WriteProURI(CommandCode.Volume_KEY, new object[] { mask, value * 100 });
			calLevel = value;
		}
	}

	public bool ExtentedRange {
		get { return extentedRange; }
		set {
			extentedRange = value;
			setupoutput(0);
		}
	}

	public void SetHardwareCalibration(short signalIndex, double calibrationValue, short physicalState)
	{
		var par = new Parameters();
		par.Write((short)mask);
		par.Write(signalIndex);
		par.Write((float)calibrationValue);
		par.Write(physicalState);
		CommandBus.WriteProURI(CommandCode.OutputCal_KEY, ref par);
	}

	public override void Connect() {
	    transducerType = HwTransducerType.Unspecified;
		// Resets to the default without calling UpdateOutput. The receiver type is sent explicitly
		// below.
		transducer = default(Transducer);
		signal.Connect();
		CommandBus.WriteProURI(CommandCode.Volume_KEY, new object[] { mask, 3500 });
		CommandBus.WriteProURI(CommandCode.TransducerType_KEY, new object[3] { mask, SignalId.DEVICE_RECEIVER, transducerType });
	}

	public void SetTransducerType(HwTransducerType value)
	{
	    // An unchanged value sends nothing. A change resends with the current transducer's
	    // mapping.
	    if (transducerType != value)
	    {
	        transducerType = value;
	        var hwTransducer = hardware.UpdateOutput(transducer);
            CommandBus.WriteProURI(CommandCode.TransducerType_KEY, new object[3] { mask, hwTransducer, value });
	    }
	}
	/// <summary>Sends the attenuation of this output to the hardware, with the
	/// values multiplied by 100 as its very fine resolution. The other
	/// outputs get the low resolution attenuation.
	/// </summary>
	/// <param name="delay">in milliseconds to wait while the output is muted</param>
	void setupoutput(int delay) {
		
		Parameters p = new Parameters();
		int bitmask = mask;
		p.Write((short)mask); // Physical mask commanded
		if(extentedRange) p.Write((short)mask); // Extended range mask commanded
		else p.Write((short)0); // Extended range mask commanded
		// Writes one 12000 slot for each lower channel bit. Mask 4 loops twice (4 to 2 to 1), and
		// index 0 writes none.
		while(bitmask!=1) {
			p.Write((short)12000); // Low res attenuation (in mDb) 
			bitmask = bitmask >> 1; 
		}
		if (this.attenuatorLevel<0) {
			throw new ArgumentException("Attenuator cannot be below zero.");
		}
		// Hundredths of the level, so 25.5 becomes 2550. The result must fit in a short, which
		// allows levels up to 327.67.
		p.Write((short)(attenuatorLevel * 100)); // High res attenuation (in mDb)
		
		bitmask = mask << 1; // Continue to setup low resolution for the remaining channels
		// Fills the slots above this channel up to bit 16, which gives five attenuation slots in
		// total. Mask 4 adds slots for bits 8 and 16.
		while(bitmask !=32) {
			p.Write((short)12000); 
			bitmask = bitmask << 1;
		}
		CommandBus.WriteProURI(CommandCode.AttnLevel_KEY, ref p);

		// Sleeps only after the command has been sent, and only when the delay is positive, a mute
		// control is attached and it reports Mute.
		if (delay > 0 && audiometry != null)
		{
		    if (audiometry.Mute)
		    {
		        Thread.Sleep(delay);
		    }        
		}
		
	} // end setupoutput()
}
}
