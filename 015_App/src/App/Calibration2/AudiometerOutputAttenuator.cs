/*
 * Adapts one numbered audiometer output to the IOutputAttenuator interface used by calibration.
 * Most properties pass straight through to the output, tone switch and pulse objects, which the
 * constructor picks by the same number. Signal selection maps each TestSignal to a hardware signal
 * type. For external sources it also picks which input channel feeds the output. Pulse changes
 * from the hardware are forwarded to SoundChange subscribers.
 */
using System;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.GeneralHardware.HardwareCalibration;
using SignalType = ZenveNo.HardwareControl.Hardware.SignalType;
using OutputTransducer = ZenveNo.HardwareControl.Hardware.OutputTransducer;

namespace App.Calibration2
{
  internal class AudiometerOutputAttenuator : IOutputAttenuator
  {
    readonly IOutput _output;
    readonly IInputControl _inputControl;
    readonly IToneSwitch _toneSwitch;
    readonly IPulse _pulse;
    TestSignal _testSignal;
    /// <summary>
    /// Input channel used for external signals. Only TestSignalToSignalType changes it, and it
    /// keeps its last value when a non-external signal is chosen.
    /// </summary>
    int inputNumber = 0;

    public AudiometerOutputAttenuator( IHardwareControl hardwareControl, int ouputNumber )
    {
      var outputControl = hardwareControl.GetControlInterface<IOutputControl>();
      _output = outputControl[ouputNumber];
      _inputControl  = hardwareControl.GetControlInterface<IInputControl>();
      var audiometerControl = hardwareControl.GetControlInterface<IAudiometerControl>();
      _toneSwitch = audiometerControl[ouputNumber].ToneSwitch;
      _pulse = audiometerControl[ouputNumber].Pulse;
      // Hardware pulse changes reach subscribers through OnPulseChange and the SoundChange event.
      _pulse.ToneSwitchPulseChange += OnPulseChange;
    }

    public DirectOutputTransducer Output
    {
      get
      {
        // Converts between the two transducer enums by member name, so Enum.Parse throws
        // ArgumentException if a name has no match in the other enum.
        return (DirectOutputTransducer)Enum.Parse(typeof(DirectOutputTransducer), _output.Output.ToString());
      }
      set
      {
        _output.Output = (OutputTransducer)Enum.Parse(typeof(OutputTransducer), value.ToString());
      }
    }

    public TestSignal Signal
    {
      get { return _testSignal; }
      set
      {
        // The mapping must run first: for Left, Right, NoiseLeft and NoiseRight it sets
        // inputNumber, which the next line reads. For example, Right sets 1, so input channel 1 is
        // connected.
        var signalType = TestSignalToSignalType( value );
        _output.Signal.InputChannel = _inputControl[inputNumber];
        _output.Signal.SignalType = signalType;
        _testSignal = value;
      }
    }

    public int Frequency
    {
      get { return _output.Signal.Frequency; }
      set { _output.Signal.Frequency = value; }
    }

    public double AttenuatorLevel
    {
      get { return _output.AttenuatorLevel; }
      set { _output.AttenuatorLevel = value; }
    }

    public double CalibrationLevel
    {
         get { return _output.CalibrationLevel; }
         set { _output.CalibrationLevel = value; }
    }

    public bool ExtentedRange
    {
      get
      {
        return _output.ExtentedRange;
      }
      set
      {
        _output.ExtentedRange = value;
      }
    }

    public bool ToneSwitch
    {
      get { return _toneSwitch.ToneSwitch; }
      set { _toneSwitch.ToneSwitch = value; }
    }

    public bool Pulse
    {
      // Reports true only for ToneSwitch pulse mode; any other mode reads as false.
      get { return _pulse.PulseMode == ZenveNo.HardwareControl.Audiometer.PulseMode.ToneSwitch; }
      set
      {
        // Both times are reset to 500 on every set, before the mode is changed, and Apply is
        // called after all three changes.
        _pulse.PulseOnTime = 500;
        _pulse.PulseOffTime = 500;
        _pulse.PulseMode = value ? ZenveNo.HardwareControl.Audiometer.PulseMode.ToneSwitch : ZenveNo.HardwareControl.Audiometer.PulseMode.Off;
        _pulse.Apply();
      }
    }

    SoundChangeDelegate _soundChange;
    public event SoundChangeDelegate SoundChange
    {
      add
      {
        _soundChange += value;
      }
      remove
      {
        _soundChange -= value;
      }
    }

    void OnPulseChange( bool on )
    {
      // Raises SoundChange only when at least one handler is attached.
      if( _soundChange != null )
        _soundChange( on );
    }

    SignalType TestSignalToSignalType( TestSignal testSignal )
    {
      switch( testSignal )
      {
        case TestSignal.Noise:
          return SignalType.WhiteNoise;

        case TestSignal.Silence:
          return SignalType.Silence;

        case TestSignal.Sine:
          return SignalType.Sine;

        case TestSignal.HarmonicSine:
          return SignalType.HarmonicSine;

        case TestSignal.TwoToneSine:
          return SignalType.TwoToneSine;

        case TestSignal.Sweep:
          return SignalType.Sweep;

        case TestSignal.Left:
          inputNumber = 0;
          return SignalType.External;

        case TestSignal.Right:
          inputNumber = 1;
          return SignalType.External;

        case TestSignal.NoiseLeft:
          inputNumber = 2;
          return SignalType.External;

        case TestSignal.NoiseRight:
          inputNumber = 3;
          return SignalType.External;
      }

      // Reached for any TestSignal value that has no case above.
      throw new ArgumentException("Programming error. Illegal TestSignal value." + testSignal.ToString());
    }
  }
}
