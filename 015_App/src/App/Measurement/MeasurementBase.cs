namespace App.Measurement {
  using System.Threading;
  using ZenveNo.GeneralHardware;
  using ZenveNo.GeneralHardware.HardwareCalibration;
  using MeasurementType = ZenveNo.GeneralHardware.HitRem.MeasurementType;

  /// <summary>
  ///   Base measurement
  /// </summary>
  internal abstract class MeasurementBase : IMeasurement {
    /// <summary>
    ///   Running state
    /// </summary>
    protected bool IsRunning;


    /// <summary>
    ///   Associated measurement logic
    /// </summary>
    protected readonly IMeasurementLogic MeasurementLogic;


    /// <summary>
    ///   End of measurement handler
    /// </summary>
    private EndMeasurementDelegate endMeasurement;


    /// <summary>
    ///   Create an instance
    /// </summary>
    /// <param name="logic">
    ///   Measurement processing module
    /// </param>
    public MeasurementBase(IMeasurementLogic logic) {
      MeasurementLogic = logic;
    }


    /// <summary>
    ///   Measurement type ID
    /// </summary>
    public int MeasurementId {
      get {
        return (int)MeasurementType;
      }
    }


    /// <summary>
    ///   Retrieve an interface type based upon a given id
    /// </summary>
    public abstract System.Type GetInterfaceType {
      get;
    }


    /// <summary>
    ///   Pre-recorded measurement type
    /// </summary>
    protected abstract MeasurementType MeasurementType {
      get;
    }


    /// <summary>
    ///   Get if the item supports the specified feature
    /// </summary>
    /// <param name="feature">
    ///   Feature name
    /// </param>
    /// <returns>
    ///   True if supported
    /// </returns>
    public virtual bool GetFeatureSupported(string feature) {
      // Exactly one feature name is supported by default. Derived measurements override this
      // method to add more.
      if (feature == "ä³Ã¼Ã°Ã‹V{\u0093") {
        return true;
      }

      return false;
    }


    /// <summary>
    ///   Flag showing the measurement is running
    /// </summary>
    public bool Running {
      get {
        return IsRunning;
      }
    }


    /// <summary>
    ///   Start the measurement
    /// </summary>
    public virtual void Start() {
      // Only one measurement may run at a time. If the logic refuses, it throws with the one
      // currently active, and the running flag is not set.
      if (!MeasurementLogic.RequestStart(this)) {
        throw new MeasurementRunningException(MeasurementLogic.ActiveMeasurement, this);
      }

      IsRunning = true;
    }


    /// <summary>
    ///   Stop the measurement
    /// </summary>
    public virtual void Stop() {
      // The flag is cleared before the logic is told to stop, so Running already reads false while
      // the stop is processed.
      IsRunning = false;

      MeasurementLogic.StopMeasurement(this);
    }


    /// <summary>
    ///   End of measurement event
    /// </summary>
    public event EndMeasurementDelegate EndMeasurement {
      add {
        EndMeasurementDelegate original;
        EndMeasurementDelegate value2 = endMeasurement;
        // This is a lock-free add. The combined delegate is swapped in only if the field has not
        // changed meanwhile, and otherwise the loop retries with the newer value. This way
        // handlers added or removed at the same time on other threads are not lost.
        do {
          original = value2;
          EndMeasurementDelegate value3 = (EndMeasurementDelegate)System.Delegate.Combine(original, value);
          value2 = Interlocked.CompareExchange<EndMeasurementDelegate>(ref endMeasurement, value3, original);
        }
        while (value2 != original);
      }

      remove {
        EndMeasurementDelegate original;
        EndMeasurementDelegate value2 = endMeasurement;
        // This works like add. Removing a handler that was never added leaves the list unchanged,
        // and the loop still ends once the swap succeeds.
        do {
          original = value2;
          EndMeasurementDelegate value3 = (EndMeasurementDelegate)System.Delegate.Remove(original, value);
          value2 = Interlocked.CompareExchange<EndMeasurementDelegate>(ref endMeasurement, value3, original);
        }
        while (value2 != original);
      }
    }
  }
}
