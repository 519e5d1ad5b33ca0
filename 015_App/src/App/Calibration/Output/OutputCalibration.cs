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

namespace App.Calibration.Output
{
  /// <summary>Calibration measurement for the audiometer output channels.</summary>
  internal class OutputCalibration : MeasurementBase, IOutputCalibration, IMeasurement
  {
    /// <summary>
    /// Per-channel calibration values; edits change these values and reach the hardware only while
    /// the measurement is running.
    /// </summary>
    private readonly IHardwareCalibration hardwareCalibration;
    private readonly IOutputControl outputControl;
    /// <summary>
    /// Null until the first Channel assignment; Channel get, Level and the calibration properties
    /// need it set.
    /// </summary>
    private IOutput output;
    private IAttenuatorCalibration attenuatorCalibration;
    private readonly IAudiometerControl audiometerControl;

    /// <summary>
    /// The default constructor with measurement logic and Hardware Control and Hardware Calibration objects.
    /// </summary>
    /// <param name="measurementLogic">The Measurement Logic object.</param>
    /// <param name="hardwareControl">The Hardware Control object.</param>
    /// <param name="hardwareCal">The Hardware Calibration object.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public OutputCalibration(IMeasurementLogic measurementLogic, IHardwareControl hardwareControl, IHardwareCalibration hardwareCal)
      : base(measurementLogic)
    {
      this.hardwareCalibration = hardwareCal;
      this.outputControl = hardwareControl.GetControlInterface<IOutputControl>();
      this.audiometerControl = hardwareControl.GetControlInterface<IAudiometerControl>();
    }

    /// <summary>Property to get the number of output channels.</summary>
    public int ChannelCount
    {
      // The property always asks the output control, so it tracks the hardware's channel count.
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.outputControl.NumberOfOutputChannels;
      }
    }

    /// <summary>
    /// Property to get and set the channel to control or to get information from.
    /// </summary>
    public int Channel
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return this.output.Index;
      }
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        // The previously selected channel is silenced and reset before the new one is taken, so at
        // most one channel sounds during calibration.
        if (this.output != null)
        {
          this.output.Output = OutputTransducer.None;
          this.output.AttenuatorLevel = 120.0;
          this.output.ExtentedRange = false;
          this.audiometerControl[this.output.Index].ToneSwitch.Mute = true;
          this.audiometerControl[this.output.Index].ToneSwitch.ToneSwitch = false;
        }
        // The output and its calibration entry are both looked up by the same index, so value must
        // be valid for both collections.
        this.output = this.outputControl[value];
        this.attenuatorCalibration = this.hardwareCalibration.OutputAttenuators[value];
        if (this.IsRunning)
        {
          // A 20 attenuator level with extended range off corresponds to a Level of 0 dBHL: 20 -
          // 20 = 0.
          this.output.ExtentedRange = false;
          this.output.AttenuatorLevel = 20.0;
          this.output.Output = OutputTransducer.Phones;
          this.output.Signal.Frequency = 1000;
          this.output.Signal.SignalType = SignalType.Tone;
          this.output.CalibrationLevel = 0.0;
          this.audiometerControl[value].ToneSwitch.Mute = false;
          this.audiometerControl[value].ToneSwitch.ToneSwitch = true;
        }
        // This is called last, so the new channel's calibration is applied after its tone setup;
        // while stopped it does nothing.
        this.ApplyHardwareCalibration();
      }
    }

    /// <summary>
    /// Property to get and set the output levelof the channelin dBHL.
    /// </summary>
    public int Level
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        // Inverse of the setter: an attenuator level of 35 reads as -15 dBHL, and 20 reads as 0.
        return Convert.ToInt32(-this.output.AttenuatorLevel + 20.0);
      }
      [MethodImpl(MethodImplOptions.NoInlining)] set
      {
        // While stopped, the set is ignored and the attenuator keeps its previous value.
        if (!this.IsRunning)
          return;
                // Positive levels need extended range; for example, 10 dBHL gives an attenuator
                // level of 10 with extended range on.
                if (value > 0)
                {
                    this.output.ExtentedRange = true;
                    this.output.AttenuatorLevel = (double)(-value + 20);
                    return;
                }
        // For zero or negative levels, extended range is switched off after the attenuator is set;
        // for example, -30 dBHL gives 50.
        this.output.AttenuatorLevel = (double) (-value + 20);
        this.output.ExtentedRange = false;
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
        // The value is stored even when stopped; Start applies it later through the Channel
        // setter.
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

    /// <summary>
    /// Returns whether featuresare supportedby the measurementtype.
    /// </summary>
    /// <param name="featureName">
    /// The feature string to check.</param>
    /// <returns>
    /// Whether the feature is supported or not.</returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool GetFeatureSupported(string featureName)
    {
      if (featureName == ResourceStrings.StringTable.GetString(6144) || featureName == ResourceStrings.StringTable.GetString(6654) || (featureName == ResourceStrings.StringTable.GetString(6670) || featureName == ResourceStrings.StringTable.GetString(6682)))
        return true;
      return base.GetFeatureSupported(featureName);
    }

    /// <summary>
    /// Starts any measurement taking place or triggers an input item.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Start()
    {
      base.Start();
      // Every channel is muted first, and only the selected one is then unmuted by the Channel
      // setter.
      for (int index = 0; index < this.outputControl.NumberOfOutputChannels; ++index)
      {
        this.audiometerControl[index].ToneSwitch.Mode = ToneSwitchMode.ToneSwitch;
        this.audiometerControl[index].ToneSwitch.Mute = true;
        this.audiometerControl[index].ToneSwitch.ToneSwitch = false;
      }
      // Reassigning the current index reruns the setter so the running setup and calibration reach
      // the hardware.
      if (this.output == null)
        this.Channel = 0;
      else
        this.Channel = this.output.Index;
    }

    /// <summary>Stops any measurement taking place or trigger.</summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void Stop()
    {
      base.Stop();
      // Only the tone switches are reset; the selected channel and its attenuator settings stay as
      // they were.
      for (int index = 0; index < this.outputControl.NumberOfOutputChannels; ++index)
      {
        this.audiometerControl[index].ToneSwitch.Mute = true;
        this.audiometerControl[index].ToneSwitch.ToneSwitch = false;
      }
    }

    /// <summary>Property to get the calibration type used.</summary>
    public override Type GetInterfaceType
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return typeof (IOutputCalibration);
      }
    }

    /// <summary>Property to get the measurement type.</summary>
    protected override MeasurementType MeasurementType
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return (MeasurementType) (MeasurementRange.ReferenceReal | MeasurementRange.Type2);
      }
    }

    /// <summary>
    /// Sends all three stored values together, so changing any one of them re-sends the others.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ApplyHardwareCalibration()
    {
      if (!this.IsRunning)
        return;
      this.output.SetHardwareCalibration(this.attenuatorCalibration.Offset, (double) this.attenuatorCalibration.Gain, this.attenuatorCalibration.Thd);
    }
  }
}
