/*
 * Builds and coordinates the audio hardware stack of the device: the constructor creates every
 * subcomponent, passing this instance to most of them, and shares one capture buffer host among
 * the sound player and the two capture channels. Connect initializes the player and channels over
 * the communication link's serial and then raises its events, Start begins streaming the signal
 * data, and Disconnect stops everything. Other code obtains components through GetControlInterface
 * by requested type. The simulation flag, fixed at construction, swaps several implementations and
 * skips all hardware initialization and playback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.DirectX.DirectSound;
using ZenveNo.AudioControl;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.License;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Auxiliary;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Sound;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalPath;
using ZenveNo.HardwareControl.HitRem;
using System.Drawing;
using ZenveNo.StandardCommunication.Tools;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl
{
  public class HardwareControl : IHardwareControl, ICommunicationControl
  {
    private readonly IInputControl inputControl;
    private readonly IOutputControl outputControl;
    private readonly IFilter filter;
    private readonly ILedControl ledControl;
    private readonly ISoundPlayer soundPlayer;

    private readonly Measurement.IMeasurement2 playbackChannel;
    private readonly Measurement.IMeasurement2 secondaryChannel;
    private readonly Measurement.IMeasurement2 optionalChannel;

    private readonly SoundDeviceSetup soundDeviceSetup;

    private IStandardCommunication communication;
    private readonly IAudiometerControl audiometerControl;
    private readonly Licensing.LicenseProxy licenseProxy;
    private readonly HardwareInfo.HardwareVersionInfo versionInfo;
    private readonly IDataStorage dataStorage;
    /// <summary>
    /// Set once by the static constructor to the assembly's folder plus a resource suffix; in
    /// simulation the constructor hands it to the license data storage.
    /// </summary>
    internal static readonly string DataDirectory;
    private readonly wJSPqcfJGUCovV0GNOw.IWaveFileControl waveFileControl;
    private readonly ITalkBackControl talkBackControl;
    private readonly App.Metering.RmsMeterControl rmsMeterControl;
    private readonly SignalBufferController signalBufferController;
    private readonly MeasurementControls.MeasurementFactory measurementControl;
    private readonly LoggerManager loggerManager;

    private readonly SignalStreaming.SignalDataStream soundWave;

    private readonly App.Hardware.InputMonitoring.InputMonitor hitRemMonitor;

    private readonly Audio.DuplexBuffers.CaptureBufferHost captureBufferHost;
    private readonly SoundSetup soundSetup;
    private readonly CodecFilterSetup codecFilterSetup;
    private readonly TransducerRouting.TransducerRouter transducerRouter;
    private readonly Recorder recorder;

    private readonly VolumeControl2.VolumeController volumeController;

    /// <summary>
    /// Any object; when it is an IAudiometer the playback channel runs, and when null
    /// IsCalibrationSupported returns true.
    /// </summary>
    private object activeMeasurement;
    private readonly bool isSimulation;
    /// <summary>
    /// True only after Connect finishes without an exception; Disconnect and every Connect attempt
    /// reset it to false first.
    /// </summary>
    private bool connected;
    /// <summary>
    /// Keys are full type names and the value is always 0, so only key membership matters.
    /// </summary>
    private readonly SortedList<string, int> calibrationTypes;

    /// <summary>
    /// Backs the explicit IHardwareControl.ConnectionEstablished event; starting with an empty
    /// delegate lets Connect invoke it without a null check.
    /// </summary>
    private event Action<IHardwareControl> connectionEstablishedHandlers;

    static HardwareControl()
    {
      DataDirectory = Path.GetDirectoryName(typeof(HardwareControl).Assembly.Location) + ResourceStrings.StringTable.svl7ILftAN(44);
    }

    public HardwareControl(IStandardCommunication comm, bool simulation)
    {
      calibrationTypes = new SortedList<string, int>();
      connectionEstablishedHandlers = delegate(IHardwareControl hardware_control) { };
      communication = comm;
      licenseProxy = new Licensing.LicenseProxy(this);
      isSimulation = simulation;
      versionInfo = new HardwareInfo.HardwareVersionInfo(this);
      soundSetup = new SoundSetup();
      transducerRouter = new TransducerRouting.TransducerRouter(this);
      codecFilterSetup = new CodecFilterSetup(this);
      // One host is shared by the sound player and both capture channels created just below.
      captureBufferHost = new Audio.DuplexBuffers.CaptureBufferHost();
      soundPlayer = Audio.Factories.AudioFactory.CreateSoundPlayer(captureBufferHost);
      playbackChannel = Audio.Factories.AudioFactory.CreateAudioCapture(captureBufferHost);
      secondaryChannel = Audio.Factories.AudioFactory.CreateAudioCapture(captureBufferHost);
      // Never assigned elsewhere, so Start and Disconnect guard every use with a null check.
      optionalChannel = null;
      if (simulation)
      {
        waveFileControl = new WaveFileDevice.WaveFilePlayer();
      }
      else
      {
        waveFileControl = new App.Hardware.WaveFile.WaveSampleBuffer();
      }
      // Must be created before the signal data stream built at the end of the constructor, which
      // wraps it.
      signalBufferController = new SignalBufferController(this);
      volumeController = new VolumeControl2.VolumeController(this);
      measurementControl = new MeasurementControls.MeasurementFactory(this);

      soundDeviceSetup = new SoundDeviceSetup()
      {
        MonitorDevice = soundSetup.DefaultSoundPlayBackDevice,
        TalkForwardDevice = soundSetup.DefaultSoundRecordDevice
      };
      audiometerControl = new AudiometerDriver.MagnumAudiometerControl(this, simulation);

      inputControl = new Configuration.InputControl(this);
      outputControl = new OutputControls.MagnumOutputControl(this);
      ledControl = new LedControl.LedController(this);

      // Read from audiometerControl, so this line must stay after the audiometer is created.
      talkBackControl = audiometerControl.TalkBack;

      hitRemMonitor = new App.Hardware.InputMonitoring.InputMonitor(this);
      filter = new Audiometer.AudiometerFilter(this, 0);
      if (simulation)
      {
        dataStorage = new StorageBlocks.LicenseDataStorage(DataDirectory);
      }
      else
      {
        dataStorage = new DataStorage(this);
      }
      rmsMeterControl = new App.Metering.RmsMeterControl(this);
      // Outside simulation only; in simulation loggerManager stays null and GetControlInterface
      // returns null for ILoggerManager.
      if (!simulation)
      {
        loggerManager = new LoggerManager(Properties.Resources.ResourceManager, this);
      }
      soundWave = new SignalStreaming.SignalDataStream(signalBufferController);
      recorder = new Recorder(this);
    }
    public SignalBufferController SignalBufferController
    {
      get
      {
        return signalBufferController;
      }
    }

    public void Start()
    {
      // In simulation nothing starts; otherwise the optional channel, if any, starts before the
      // sound wave is played.
      if (!isSimulation)
      {
        if (optionalChannel != null)
        {
          optionalChannel.Start(null, true);
        }
        soundPlayer.PlayWave(soundWave);
      }
    }

    internal CodecFilterSetup GetCodecFilterSetup()
    {
      return codecFilterSetup;
    }
    internal Measurement.IMeasurement2 GetPlaybackChannel()
    {
      return playbackChannel;
    }
    internal Measurement.IMeasurement2 GetSecondaryChannel()
    {
      return secondaryChannel;
    }
    internal SignalStreaming.SignalDataStream GetSoundWave()
    {
      return soundWave;
    }
    internal Measurement.IMeasurement2 GetOptionalChannel()
    {
      return optionalChannel;
    }
    /// <summary>
    /// Sum of player and playback channel delays, e.g. 10 + 5 gives 15.
    /// </summary>
    internal int GetTotalDelay()
    {
      return soundPlayer.Delay + playbackChannel.Delay;
    }
    internal int GetPrimaryDelay()
    {
      return playbackChannel.Delay;
    }
    internal int GetPlayerDelay()
    {
      return soundPlayer.Delay;
    }
    internal Licensing.LicenseProxy GetLicenseControl()
    {
      return licenseProxy;
    }

    internal VolumeControl2.VolumeController GetInputMonitor()
    {
      return volumeController;
    }

    /// <summary>
    /// Overwrites the file with each sample multiplied by scale and stored as a 4-byte float, so 3
    /// samples give 12 bytes; 0.5 with scale 2 is written as 1.0f.
    /// </summary>
    internal static void WriteScaledSamples(string path, double[] samples, double scale)
    {
      using (FileStream stream = new FileStream(path, FileMode.Create))
      {
        BinaryWriter writer = new BinaryWriter(stream);
        foreach (double sample in samples)
        {
          writer.Write((float)(sample * scale));
        }
      }
    }

    /// <summary>
    /// Same encoding as WriteScaledSamples, but FileMode.Append adds to the end and creates the
    /// file if it is missing.
    /// </summary>
    internal static void AppendScaledSamples(string path, double[] samples, double scale)
    {
      using (FileStream stream = new FileStream(path, FileMode.Append))
      {
        BinaryWriter writer = new BinaryWriter(stream);
        foreach (double sample in samples)
        {
          writer.Write((float)(sample * scale));
        }
      }
    }

    /// <summary>
    /// Appends the raw bytes unchanged; an empty array leaves the file as it was.
    /// </summary>
    internal static void AppendBytes(string path, byte[] data)
    {
      using (FileStream stream = new FileStream(path, FileMode.Append))
      {
        stream.Write(data, 0, data.Length);
      }
    }

    public event ConnectCalledDelegate ConnectCalled;

    public event DisconnectCalledDelegate DisconnectCalled;

    public void Connect()
    {
      // Cleared before any check, so a refused or failed attempt leaves the control disconnected.
      connected = false;
      if (!isSimulation)
      {
        // A blocking device makes Connect return after tracing, without raising any event.
        if (IsBlockingDevicePresent())
        {
          System.Diagnostics.Trace.WriteLine(ResourceStrings.StringTable.svl7ILftAN(50));
          return;
        }
      }
      try
      {
        if (!isSimulation)
        {
          soundPlayer.Initialize(communication.Serial);
          // The playback channel takes index 0 and the secondary channel index 1 on the same
          // serial.
          playbackChannel.Initialize(communication.Serial, 0);
          secondaryChannel.Initialize(communication.Serial, 1);
          // Diode 0 is set to green only after all three initializations succeed.
          ledControl.SetSingleColoredDiode(0, ZenveNo.GeneralHardware.Auxiliary.LedState.On, Color.Green.ToArgb());
        }
      }
      catch (Exception ex)
      {
        // Any initialization failure is traced and ends Connect with no events raised.
        System.Diagnostics.Trace.WriteLine(ZenveNo.Logic.Tools.ErrorLogger.GetError(ResourceStrings.StringTable.svl7ILftAN(160), ex));
        return;
      }
      connected = true;
      // Events fire in this order: ConnectCalled, public ConnectionEstablished, then the explicit
      // interface handlers, which receive this instance.
      if (ConnectCalled != null)
      {
        ConnectCalled();
      }
      if (ConnectionEstablished != null)
      {
        ConnectionEstablished();
      }
      connectionEstablishedHandlers(this);
    }

    public void Disconnect()
    {
      // LED and DisconnectCalled both use the link's own Connected state, not the connected field.
      if (communication.Connected)
      {
        ledControl.SetSingleColoredDiode(0, ZenveNo.GeneralHardware.Auxiliary.LedState.On, Color.Green.ToArgb());
      }
      if (DisconnectCalled != null)
      {
        DisconnectCalled(communication.Connected);
      }
      // Stops all audio parts even if Connect never succeeded.
      soundPlayer.Stop();
      playbackChannel.Stop();
      secondaryChannel.Stop();
      if (optionalChannel != null)
      {
        optionalChannel.Stop();
      }
      connected = false;
    }

    public bool Connected
    {
      get
      {
        return connected;
      }
    }
    /// <summary>
    /// Lists only four of the many types GetControlInterface resolves.
    /// </summary>
    public IEnumerable<Type> GetSupportedInterfaces()
    {
      yield return typeof(IInputControl);
      yield return typeof(IOutputControl);
      yield return typeof(ILedControl);
      yield return typeof(ILicense);
    }
    /// <summary>
    /// Matches the exact requested type, not base types or derived types; any unmatched type
    /// returns default(T), which is null for interfaces.
    /// </summary>
    public T GetControlInterface<T>()
    {
      Type requested = typeof(T);
      if (requested == typeof(IAudiometerControl))
      {
        return (T)((object)audiometerControl);
      }
      if (requested == typeof(IInputControl))
      {
        return (T)((object)inputControl);
      }
      if (requested == typeof(IOutputControl))
      {
        return (T)((object)outputControl);
      }
      if (requested == typeof(ILedControl))
      {
        return (T)((object)ledControl);
      }
      if (requested == typeof(ILicense))
      {
        return (T)((object)licenseProxy);
      }
      if (requested == typeof(IVersionInfo))
      {
        return (T)((object)versionInfo);
      }
      if (requested == typeof(IDataStorage))
      {
        return (T)((object)dataStorage);
      }
      if (requested == typeof(IWaveFileControl))
      {
        return (T)((object)waveFileControl);
      }
      // Both wave file interface types resolve to the same waveFileControl instance.
      if (requested == typeof(wJSPqcfJGUCovV0GNOw.IWaveFileControl))
      {
        return (T)((object)waveFileControl);
      }
      if (requested == typeof(ITalkBackControl))
      {
        return (T)((object)talkBackControl);
      }
      if (requested == typeof(IRmsMeterControl))
      {
        return (T)((object)rmsMeterControl);
      }
      if (typeof(T) == typeof(ILoggerManager))
      {
        return (T)((object)loggerManager);
      }
      if (requested == typeof(ISoundPlayer))
      {
        // Each call builds a new sound player with a null buffer host instead of returning the
        // stored player.
        return (T)((object)Audio.Factories.AudioFactory.CreateSoundPlayer(null));
      }
      if (requested == typeof(Measurement.IMeasurement2))
      {
        // Only the playback channel is reachable this way; the secondary and optional channels
        // come from the internal getters.
        return (T)((object)playbackChannel);
      }
      if (requested == typeof(IMeasurementControl))
      {
        return (T)((object)measurementControl);
      }
      if (requested == typeof(IHitRemMonitor))
      {
        return (T)((object)hitRemMonitor);
      }
      if (requested == typeof(IFilter))
      {
        return (T)((object)filter);
      }
      if (requested == typeof(ISoundDeviceSetup))
      {
        return (T)((object)soundDeviceSetup);
      }
      if (requested == typeof(TransducerRouting.TransducerRouter))
      {
        return (T)((object)transducerRouter);
      }
      if (requested == typeof(IRecorder))
      {
        return (T)((object)recorder);
      }
      return default(T);
    }
    public object ActiveMeasurement
    {
      get
      {
        return activeMeasurement;
      }
      // Setting an IAudiometer starts the playback channel; any other value, including null, stops
      // it.
      set
      {
        activeMeasurement = value;
        IAudiometer audiometer = value as IAudiometer;
        if (audiometer != null)
        {
          playbackChannel.Start(null, true);
          return;
        }
        playbackChannel.Stop();
      }
    }
    public IStandardCommunication Communication
    {
      get
      {
        return communication;
      }
      // Only swaps the reference and notifies listeners; it does not reconnect, and the next
      // Connect uses the new link's serial.
      set
      {
        communication = value;
        if (CommunicationChangedDelegate != null)
        {
          CommunicationChangedDelegate(communication);
        }
      }
    }
    public event CommunicationChangedDelegate CommunicationChangedDelegate;

    public event ConnectionEstablishedDelegate ConnectionEstablished;

    /// <summary>
    /// SortedList.Add throws on a duplicate full name, leaving earlier types of the same call
    /// already added.
    /// </summary>
    public void AddCalibrationsTypes(IEnumerable<Type> types)
    {
      foreach (Type type in types)
      {
        calibrationTypes.Add(type.FullName, 0);
      }
    }
    /// <summary>
    /// Explicit implementation kept apart from the public ConnectionEstablished event; handlers
    /// added here run last in Connect.
    /// </summary>
    event Action<IHardwareControl> IHardwareControl.ConnectionEstablished
    {
      add
      {
        connectionEstablishedHandlers += value;
      }
      remove
      {
        connectionEstablishedHandlers -= value;
      }
    }
    /// <summary>
    /// Enumerates DirectSound devices and checks only the entry at index 1; with fewer than two
    /// entries the answer is false.
    /// </summary>
    private bool IsBlockingDevicePresent()
    {
      if (isSimulation)
      {
        return false;
      }
      DevicesCollection devicesCollection = new DevicesCollection();
      if (devicesCollection.Count >= 2)
      {
        if (InteropTools.IsHardwareType(devicesCollection[1].DriverGuid, 6))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// True when no measurement is active or its runtime type's full name was registered through
    /// AddCalibrationsTypes; any exception yields false.
    /// </summary>
    internal bool IsCalibrationSupported()
    {
      try
      {
        return ((activeMeasurement == null) || calibrationTypes.ContainsKey(activeMeasurement.GetType().FullName));
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}
