using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.HardwareCalibration;
using MeasurementType = ZenveNo.GeneralHardware.HitRem.MeasurementType;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using System;
using System.Runtime.CompilerServices;
using App.Measurement;
using OutputTransducer = ZenveNo.HardwareControl.Hardware.OutputTransducer;
using SignalType = ZenveNo.HardwareControl.Hardware.SignalType;

namespace App.Calibration.Talkback
{
  /// <summary>Calibration measurement for the audiometer talkback path.</summary>
  internal class TalkBackCalibration : MeasurementBase, ITalkBackCalibration, IMeasurement
  {
    private readonly IHardwareCalibration hardwareCalibration;
    private readonly IOutputControl outputControl;
    /// <summary>
    /// Unlike the output calibration, there is a single talkback attenuator entry, fixed at
    /// construction.
    /// </summary>
    private IAttenuatorCalibration attenuatorCalibration;
    private IAudiometerControl audiometerControl;
    private ITalkBackControl talkBack;

    /// <summary>
    /// The default constructor with measurement logic and Hardware Control and Hardware Calibration objects.
    /// </summary>
    /// <param name="measurementLogic">The Measurement Logic object.</param>
    /// <param name="hardwareControl">The Hardware Control object.</param>
    /// <param name="hardwareCal">The Hardware Calibration object.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public TalkBackCalibration(IMeasurementLogic measurementLogic, IHardwareControl hardwareControl, IHardwareCalibration hardwareCal)
      : base(measurementLogic)
    {
      this.hardwareCalibration = hardwareCal;
      this.outputControl = hardwareControl.GetControlInterface<IOutputControl>();
      this.audiometerControl = hardwareControl.GetControlInterface<IAudiometerControl>();
      this.talkBack = this.audiometerControl.TalkBack;
      this.attenuatorCalibration = hardwareCal.TalkbackAttenuator;
    }

    /// <summary>Property to get and set the talkback level.</summary>
    public int Level
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        // Talkback level is kept shifted by 120: a hardware level of 120 reads as 0, and 0 reads
        // as -120.
        return Convert.ToInt32(this.talkBack.Level - 120.0);
      }
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        // Writes while stopped are dropped, so Start and Stop decide the talkback level outside a
        // run.
        if (!this.IsRunning)
          return;
        this.talkBack.Level = (double) (value + 120);
      }
    }

    /// <summary>
    /// Property to get and set the hardware calibrationvalue for the offset.
    /// </summary>
    public short Offset
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.attenuatorCalibration.Offset;
      }
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        // Stored even when stopped; it is not re-sent on Start, so it reaches the hardware only on
        // a later set while running.
        this.attenuatorCalibration.Offset = value;
        this.ApplyHardwareCalibration();
      }
    }

    /// <summary>
    /// Property to get and set the hardware calibrationvalue for the gain.
    /// </summary>
    public float Gain
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.attenuatorCalibration.Gain;
      }
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.attenuatorCalibration.Gain = value;
        this.ApplyHardwareCalibration();
      }
    }

    /// <summary>
    /// Property to get and set the hardware calibration value for THD.
    /// </summary>
    public short Thd
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.attenuatorCalibration.Thd;
      }
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        this.attenuatorCalibration.Thd = value;
        this.ApplyHardwareCalibration();
      }
    }

    /// <summary>Event to call when talking back.</summary>
    public event VuMeterDelegate VuMeterData;

    /// <summary>
    /// Starts any measurement taking place or triggers an input item.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start()
    {
      base.Start();
      for (int index = 0; index < this.outputControl.NumberOfOutputChannels; ++index)
      {
        this.audiometerControl[index].ToneSwitch.Mode = ToneSwitchMode.ToneSwitch;
        this.audiometerControl[index].ToneSwitch.Mute = false;
        this.audiometerControl[index].ToneSwitch.ToneSwitch = true;
        // All channels are unmuted but held at attenuator level 120 with no transducer, so tone
        // generation runs without routed output.
        this.outputControl[index].AttenuatorLevel = 120.0;
        this.outputControl[index].CalibrationLevel = 0.0;
        this.outputControl[index].Output = OutputTransducer.None;
        this.outputControl[index].Signal.Frequency = 1000;
        // Channel 0 is the tone master; the other channels are linked to it through MasterChannel
        // 0.
        if (index == 0)
          this.outputControl[index].Signal.SignalType = SignalType.Tone;
        else
          this.outputControl[index].Signal.SignalType = SignalType.Linked;
        this.outputControl[index].Signal.MasterChannel = 0;
      }
      // 120 corresponds to a talkback Level of 0.
      this.talkBack.Level = 120.0;
    }

    /// <summary>Stops any measurement taking place or trigger.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Stop()
    {
      base.Stop();
      for (int index = 0; index < this.outputControl.NumberOfOutputChannels; ++index)
      {
        this.audiometerControl[index].ToneSwitch.Mode = ToneSwitchMode.ToneSwitch;
        this.audiometerControl[index].ToneSwitch.Mute = true;
        this.audiometerControl[index].ToneSwitch.ToneSwitch = false;
        this.outputControl[index].Signal.Frequency = 1000;
        this.outputControl[index].Signal.SignalType = SignalType.None;
      }
      // Hardware level 0 reads back as a talkback Level of -120.
      this.talkBack.Level = 0.0;
    }

    /// <summary>Property to get the calibration type used.</summary>
    public override Type GetInterfaceType
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return typeof (ITalkBackCalibration);
      }
    }

    /// <summary>Property to return the measurement type.</summary>
    protected override MeasurementType MeasurementType
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return (MeasurementType) (MeasurementRange.ReferenceReal | MeasurementRange.Type3);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ApplyHardwareCalibration()
    {
      // The talkback control is used through its IInput interface to receive the calibration
      // values.
      if (!this.IsRunning)
        return;
      ((IInput) this.talkBack).SetHardwareCalibration(this.attenuatorCalibration.Offset, (double) this.attenuatorCalibration.Gain, this.attenuatorCalibration.Thd);
    }
  }
}
