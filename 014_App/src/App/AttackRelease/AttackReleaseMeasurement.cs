/*
 * Wraps an attack/release measurement device so it can be driven as a general measurement. The
 * constructor creates the device through MeasurementControl, hands it to the base as
 * MeasurementDevice, subscribes to its results and then applies defaults. Most settings pass
 * straight through to the device, but Resolution is kept here and only takes effect when
 * SetupMeasurement turns it into a point count. Each result the device reports goes out unchanged
 * through this class's own NewMeasurement event.
 */
using System;

namespace App.AttackRelease
{
  internal class AttackReleaseMeasurement : HitRemMeasurement.HitRemMeasurementBase, ZenveNo.GeneralHardware.HitRem.IAttackReleaseMeasurement, ZenveNo.GeneralHardware.HitRem.IHitRemBase, ZenveNo.GeneralHardware.IMeasurement
  {
    private ZenveNo.HardwareControl.HitRem.IAttackReleaseMeasurement measurement;
    private int resolution;
    private ZenveNo.GeneralHardware.HitRem.AttackReleaseMeasurementDelegate newMeasurement;

    public AttackReleaseMeasurement(ZenveNo.HitRemCore.MainHitRemLogic logic)
      : base(logic)
    {
      // The same device instance is stored both as the base MeasurementDevice and in the typed
      // field used by the properties below.
      this.MeasurementDevice = (this.measurement = MeasurementControl.CreateMeasurement<ZenveNo.HardwareControl.HitRem.IAttackReleaseMeasurement>());
      this.measurement.NewMeasurement += new ZenveNo.GeneralHardware.HitRem.AttackReleaseMeasurementDelegate(this.HandleNewMeasurement);
      // Must follow the assignment above, since SetDefaults writes through this.measurement and
      // would fail if the field were still null.
      this.SetDefaults();
    }

    internal override ZenveNo.GeneralHardware.HitRem.MeasurementType MeasurementType
    {
      get
      {
        return ZenveNo.GeneralHardware.HitRem.MeasurementType.AttackRelease;
      }
    }

    public override Type GetInterfaceType
    {
      get
      {
        return typeof (ZenveNo.GeneralHardware.HitRem.IAttackReleaseMeasurement);
      }
    }

    public override bool GetFeatureSupported(string feature)
    {
      return base.GetFeatureSupported(feature);
    }

    protected override void SetDefaults()
    {
      base.SetDefaults();
      this.SignalKind = ZenveNo.GeneralHardware.HitRem.SignalType.Test;
      this.measurement.AverageTime = 0;
      this.measurement.AverageCycles = 1;
      this.measurement.LowLevel = 40.0;
      this.measurement.HighLevel = 80.0;
      // Resolution has no device property; it is only read in SetupMeasurement.
      this.resolution = 1;
      this.measurement.PreStimulusTime = 50;
      this.measurement.MeasurementTime = 400;
      this.RepeatCount = 5;
      this.FrequencyHz = 1000;
      this.measurement.ReadOutTime = 100;
    }

    /// <summary>
    /// Runs the base setup first, then sizes the point count from the measurement time and
    /// resolution.
    /// </summary>
    protected override void SetupMeasurement()
    {
      base.SetupMeasurement();
      // The division is integer division, so the remainder is dropped before the cast; adding 1.5
      // and truncating then adds one point. With the defaults, 400 / 1 gives 401 points; with
      // resolution 3, 400 / 3 gives 133, so 134 points. A resolution of zero throws
      // DivideByZeroException.
      int num = (int) ((double) (this.measurement.MeasurementTime / this.resolution) + 1.5);
      this.measurement.MeasurePoints = num;
    }

    public double LowLevel
    {
      get
      {
        return this.measurement.LowLevel;
      }
      set
      {
        this.measurement.LowLevel = value;
      }
    }

    public double HighLevel
    {
      get
      {
        return this.measurement.HighLevel;
      }
      set
      {
        this.measurement.HighLevel = value;
      }
    }

    public int PreStimulusTime
    {
      get
      {
        return this.measurement.PreStimulusTime;
      }
      set
      {
        this.measurement.PreStimulusTime = value;
      }
    }

    /// <summary>
    /// Changes take effect only at the next SetupMeasurement, not on the device immediately.
    /// </summary>
    public int Resolution
    {
      get
      {
        return this.resolution;
      }
      set
      {
        this.resolution = value;
      }
    }

    public int MeasurementTime
    {
      get
      {
        return this.measurement.MeasurementTime;
      }
      set
      {
        this.measurement.MeasurementTime = value;
      }
    }

    /// <summary>
    /// Add and remove rebuild the delegate and retry with Interlocked.CompareExchange until no
    /// other thread has replaced it between the read and the write, so concurrent subscriptions are
    /// not lost.
    /// </summary>
    public event ZenveNo.GeneralHardware.HitRem.AttackReleaseMeasurementDelegate NewMeasurement
    {
      add
      {
        ZenveNo.GeneralHardware.HitRem.AttackReleaseMeasurementDelegate releaseMeasurementDelegate = this.newMeasurement;
        ZenveNo.GeneralHardware.HitRem.AttackReleaseMeasurementDelegate comparand;
        do
        {
          comparand = releaseMeasurementDelegate;
          ZenveNo.GeneralHardware.HitRem.AttackReleaseMeasurementDelegate measurementDelegate = comparand + value;
          releaseMeasurementDelegate = System.Threading.Interlocked.CompareExchange<ZenveNo.GeneralHardware.HitRem.AttackReleaseMeasurementDelegate>(ref this.newMeasurement, measurementDelegate, comparand);
        }
        while (releaseMeasurementDelegate != comparand);
      }
      remove
      {
        ZenveNo.GeneralHardware.HitRem.AttackReleaseMeasurementDelegate releaseMeasurementDelegate = this.newMeasurement;
        ZenveNo.GeneralHardware.HitRem.AttackReleaseMeasurementDelegate comparand;
        do
        {
          comparand = releaseMeasurementDelegate;
          ZenveNo.GeneralHardware.HitRem.AttackReleaseMeasurementDelegate source = comparand - value;
          releaseMeasurementDelegate = System.Threading.Interlocked.CompareExchange<ZenveNo.GeneralHardware.HitRem.AttackReleaseMeasurementDelegate>(ref this.newMeasurement, source, comparand);
        }
        while (releaseMeasurementDelegate != comparand);
      }
    }

    /// <summary>
    /// Called by the device for each point; with no subscribers the point is simply dropped.
    /// </summary>
    private void HandleNewMeasurement(int point, double time, double level)
    {
      if (this.newMeasurement == null)
        return;
      this.newMeasurement(point, time, level);
    }
  }
}
