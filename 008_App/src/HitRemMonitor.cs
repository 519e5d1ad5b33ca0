/*
 * Routes one measurement input to one output as a live monitor. InputIndex, Active and Level call
 * SetMonitor, which either switches the chosen output on at the requested level and sets a
 * multitone signal fed from the monitor input, or switches it off and restores the idle level and
 * mask. MonitorInputIndex and MonitorOutputIndex only store their values, so they take effect at
 * the next call through one of those three properties.
 */
using System.Threading;

using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.HitRem;

using Hardware.InputControls;
using App.Outputs;
using MeasureInputs;
using Audiometry.Control;

internal class HitRemMonitor : ControlBase, IHitRemMonitor
{
    #region Private Fields

    bool mActive;
    /// <summary>
    /// Attenuation in dB below 120; SetMonitor sends (120 - value) * 100 as the signal level.
    /// </summary>
    double mAttenuation;

    int mInputIndex;
    int mMonitorInputIndex;
    int mMonitorOutputIndex;

    /// <summary>
    /// Single-bit mask of the monitor output, or 0 when no output is chosen.
    /// </summary>
    int mMonitorOutputMask;

    MeasureInputControl mMonitorInput;

    private readonly InputController mInputs;
    private readonly OutputController mOutputs;

    /// <summary>
    /// Signal of the chosen output channel; null when MonitorOutputIndex is -1, which stops
    /// SetMonitor from doing anything.
    /// </summary>
    ISignalControl mSignalControl;
	#endregion

	#region Constructors and Destructors

    public HitRemMonitor( ControlHost parent, InputController inputs,
        OutputController outputs) : base( parent )
	{
        // -1 means no selection, so SetMonitor does nothing until InputIndex, MonitorInputIndex
        // and MonitorOutputIndex are set.
        mInputIndex = -1;
        mMonitorOutputIndex = -1;
        mMonitorInputIndex = -1;
        mAttenuation = 0;
        mActive = false;
        mInputs = inputs;
        mOutputs = outputs;
        mMonitorInput = new MeasureInputControl(parent);
	}

	#endregion

	#region Public Instance Properties

    public int InputIndex
    {
        get
        {
            return mInputIndex;
        }
        set
        {
            mInputIndex = value;
            SetMonitor();
        }
    }

    public int MonitorInputIndex
    {
        get
        {
            return mMonitorInputIndex;
        }
        set
        {
            mMonitorInputIndex = value;
        }
    }

    public int MonitorOutputIndex
    {
        get
        {
            return mMonitorOutputIndex;
        }
        set
        {
            mMonitorOutputIndex = value;
            if (value == -1)
            {
                mMonitorOutputMask = 0;
                mSignalControl = null;
                return;
            }
            // For example, index 2 gives mask 4.
            mMonitorOutputMask = 1 << mMonitorOutputIndex;
            mSignalControl = mOutputs.GetOutputChannels()[mMonitorOutputIndex].Signal;
        }
    }

    public bool Active
    {
        get
        {
            return mActive;
        }
        set
        {
            mActive = value;
            SetMonitor();
        }
    }

    public double Level
    {
        get
        {
            return mAttenuation;
        }
        set
        {
            mAttenuation = value;
            SetMonitor();
        }
    }
	#endregion
	
	#region Public Instance Methods

    public override void Connect()
    {
        // 12000 is the level the active path sends for a Level of 0, and output mask 0 routes the
        // signal to no output.
        CommandBus.SetConfigValue(CommandCode.SignalLevel, 12000);
		CommandBus.SetConfigValue(CommandCode.SignalOutputMask, 0);
    }

	public override void Disconnect( bool restoreDefaults )
	{
        if (restoreDefaults)
        {
            CommandBus.SetConfigValue(CommandCode.SignalLevel, 12000);
            CommandBus.SetConfigValue(CommandCode.SignalOutputMask, 0);
        }
	}
	
	#endregion

	#region Private Instance Methods
	
    private void SetMonitor()
    {
        // Returns without sending anything unless both inputs and an output are chosen.
        if (mInputIndex == -1 || mMonitorInputIndex == -1 || mSignalControl == null)
        {
            return;
        }
        if (mActive)
        {
            // The output is switched On and then LatchOn, with the same order of steps as the Off
            // and LatchOff pair in the inactive path.
            CommandBus.SetConfigValue(CommandCode.SignalPulse,
                mMonitorOutputMask, default(AudiometerController.EnvelopeShape), default(PulseMode));
            CommandBus.SetConfigValue(CommandCode.SignalSwitch,
                mMonitorOutputMask, AudiometerController.SwitchState.On);
            CommandBus.SetConfigValue(CommandCode.SignalSwitch,
                mMonitorOutputMask, AudiometerController.SwitchState.LatchOn);
            // For example, a Level of 20 gives 10000.
            CommandBus.SetConfigValue(CommandCode.SignalLevel,
                (120.0 - this.mAttenuation) * 100.0);
            CommandBus.SetConfigValue(CommandCode.SignalOutputMask,
                mMonitorOutputMask);

            // The monitor input is taken from the monitor index but gets the microphone selection
            // of the input at mInputIndex, and it is written only when the two differ.
            mMonitorInput.Input = mInputs[mMonitorInputIndex];
            MicrophoneInput input = mInputs[mInputIndex].Input;
            if (input != mMonitorInput.Input.Input)
            {
                mMonitorInput.Input.Input = input;
            }
            mSignalControl.InputChannel = mInputs[mMonitorInputIndex];
            mSignalControl.SignalType = SignalType.Multitone;
            CommandBus.SetConfigValue(CommandCode.InputMonitorLevel,
                1 << (mMonitorInputIndex), 0);
        }
        else
        {
            // Waits 20 ms before switching the output off.
            System.Threading.Thread.Sleep(20);
            CommandBus.SetConfigValue(CommandCode.SignalPulse,
                mMonitorOutputMask, default(AudiometerController.EnvelopeShape), default(PulseMode));
            CommandBus.SetConfigValue(CommandCode.SignalSwitch,
                mMonitorOutputMask, AudiometerController.SwitchState.Off);
            CommandBus.SetConfigValue(CommandCode.SignalSwitch,
                mMonitorOutputMask, AudiometerController.SwitchState.LatchOff);
            CommandBus.SetConfigValue(CommandCode.SignalLevel, 12000);
            // Restores the same level and output mask as Connect.
            CommandBus.SetConfigValue(CommandCode.SignalOutputMask, 0);

            mSignalControl.SignalType = SignalType.Sine;
            CommandBus.SetConfigValue(CommandCode.InputMonitorLevel,
                1 << (mMonitorInputIndex), 12000);
        }
    }
	
	#endregion
}
