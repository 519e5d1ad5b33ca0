/*
 * Assembles one device's controls on a shared command bus, using a simulated communication when
 * none is given, and adds itself as the last member of that bus so its own Connect runs after the
 * others. Callers reach the parts through GetControlInterface, which maps a requested interface
 * type to the matching field. Output state is kept as a ChannelFlags mask that is resent with the
 * MeasureMode command on each change, and the sound channel bits decide whether the Sounder flag
 * is set. Connecting resets the channel mask, connects the bus controls, loads license data and
 * subscribes to RMS level events, which are turned into decibel spectrum values. It also counts
 * calibration use per measurement type and checks firmware versions against per-type minimums.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.License;
using ZenveNo.StandardCommunication;
using ZenveNo.StandardCommunication.Tools;
using ZALNERO.Thor.Common.HardwareControl;
using App.Outputs;
using Audiometry.Control;
using Hardware.InputControls;
using LicenseSupport;
using RmsMeterControls;

namespace Hardware.DacControl
{
    /// <summary>
    /// Interaction between Thor communication and various other tasks
    /// </summary>
    internal sealed class DacController : ControlBase, IHardwareControl, IDacControl, ICommunicationControl
    {
        private InputController inputControl;
        private OutputController outputControl;
        private AudiometerController audiometerControl;
        private IWaveFileControl waveFileControl;
        private MeasurementControl measurementControl;
        private IDataStorage dataStorage;
        private OutputTransducerController signalControl;
        /// <summary>
        /// Mask of measurement outputs last sent with MeasureMode; it is reset to 0 on connect and
        /// on a visible disconnect.
        /// </summary>
        private ChannelFlags outputFlags;
        private RmsMeterControl rmsMeterControl;
        private ILoggerManager loggerManager;
        private VersionInfo versionInfo;
        private LicenseValidator license;
        private IStandardCommunication communication;
        private LedControl ledControl;
        private IDockedControl dockedControl;
        private AudiometerKeyboard audiometerKeyboard;
        private int enabledChannels;  // a bit mask that indicate which sound channels are enabled
        /// <summary>
        /// Fixed five-slot buffer reused for every RMS event, so SpectrumDataReceived handlers get
        /// the same array, which the next event overwrites.
        /// </summary>
        private double[] spectrumValues;
        internal static readonly string assemblyDirectory;
        private int featureFlags;
        private HitRemMonitor hitRemMonitor;
        internal readonly int primaryTimeout;
        internal readonly int secondaryTimeout;
        private object activeMeasurement; // active measurement
        /// <summary>
        /// Use counts keyed by a type's FullName; keys come only from AddCalibrationsTypes and
        /// start at 0.
        /// </summary>
        private System.Collections.Generic.SortedList<string, int> calibrationUseCounts = new SortedList<string, int>();
        /// <summary>
        /// Starts with an empty handler so the Connect override can raise it without a null check.
        /// </summary>
        private event Action<IHardwareControl> hardwareConnectionEstablished = delegate { };

        /// <summary>
        /// Builds the controls of the device on one command bus. Without a communication the
        /// device is simulated.
        /// </summary>
        internal DacController(IStandardCommunication comm, int productId, string product)
            : base(new V54FG8wNwamVGZk2Ey.ControlHost(comm ?? new SimulatedCommunication(product)))
        {
            // Read from the bus after the base constructor has chosen real or simulated
            // communication; Connect later passes this captured value to the license loader, even
            // if SetCommunication has since replaced the bus communication.
            communication = CommandBus.GetCommunication();
            primaryTimeout = 512;
            secondaryTimeout = 4;
            spectrumValues = new double[5];
            license = new LicenseValidator();
            loggerManager = new LoggerManager(ZALNERO.Thor.Common.HardwareControl.Properties.Resources.ResourceManager, this);
            // Creation order follows the constructor arguments: outputControl needs signalControl,
            // audiometerControl needs outputControl, and hitRemMonitor needs inputControl and
            // outputControl, so moving a line up would pass a still-null field.
            audiometerKeyboard = new AudiometerKeyboard(CommandBus);
            signalControl = new OutputTransducerController(CommandBus, productId);
            outputControl = new OutputController(CommandBus, signalControl);
            inputControl = new InputController(this, CommandBus);
            audiometerControl = new AudiometerController(this, CommandBus, outputControl);
            waveFileControl = new App.Sound.WaveFileController(CommandBus, this);
            rmsMeterControl = new RmsMeterControl(CommandBus);
            // measurementControl, dataStorage and dockedControl are created here but are not among
            // the controls added to the bus below.
            measurementControl = new MeasurementControl(this);
            dataStorage = new DataStorage(CommandBus);
            ledControl = new LedControl(CommandBus);
            dockedControl = new DockedControl(CommandBus);
            hitRemMonitor = new HitRemMonitor(CommandBus, inputControl, outputControl);

            // Connected in this order; this control comes last, so the connection is reported
            // once every part is ready.
            CommandBus.Add(signalControl);
            CommandBus.Add(outputControl);
            CommandBus.Add(inputControl);
            CommandBus.Add(audiometerControl);
            CommandBus.Add((ControlBase)waveFileControl);
            CommandBus.Add(rmsMeterControl);
            CommandBus.Add(hitRemMonitor);
            CommandBus.Add(audiometerKeyboard);
            CommandBus.Add(ledControl);
            CommandBus.Add(this);
        }

        static DacController()
        {
            var location = typeof(DacController).Assembly.Location;
            // If there is no separator, LastIndexOf gives -1 and the directory becomes empty.
            // "/opt/App/x.dll" gives "/opt/App/", keeping the trailing separator.
            int lastSeparator = location.LastIndexOf(Path.DirectorySeparatorChar);
            assemblyDirectory = location.Substring(0, lastSeparator + 1);
        }

        /// <summary>
        /// A last bus status of 0 counts as ready; any other value counts as not ready.
        /// </summary>
        internal bool IsReady()
        {
            return CommandBus.GetLastStatus() == 0;
        }

        internal OutputTransducerController GetSignalControl()
        {
            return signalControl;
        }

        internal OutputController GetOutputControl()
        {
            return outputControl;
        }

        internal LicenseValidator GetLicense()
        {
            return license;
        }

        public IStandardCommunication GetCommunication()
        {
            return CommandBus.GetCommunication();
        }

        public void SetCommunication(IStandardCommunication newCommunication)
        {
            CommandBus.SetCommunication(newCommunication);
        }

        /// <summary>
        /// versionInfo is only created by the Connect override, so these three version getters
        /// would dereference null if called before connecting.
        /// </summary>
        public Version GetHardwareVersion()
        {
            return versionInfo.HardwareVersion;
        }

        public Version GetSoftwareVersion()
        {
            return versionInfo.GetSoftwareVersion();
        }

        public Version GetProtocolVersion()
        {
            return versionInfo.GetProtocolVersion();
        }

        #region interfaces
        /// <summary>
        /// Clears the channel mask, then connects each bus control in the order added, which ends
        /// with this class's Connect override raising the connection event. Only after that are
        /// dummy event responses sent, license data loaded and the RMS handler registered, so
        /// handlers of the connection event run before those steps.
        /// </summary>
        void IHardwareControl.Connect()
        {
            enabledChannels = 0;

            foreach (ControlBase child in CommandBus.Controls)
                child.Connect();
            CommandBus.GetCommunication().SendDummyEventResponses(0x5200);
            CommandBus.GetCommunication().SendDummyEventResponses(0x1000);
            CommandBus.GetCommunication().SendDummyEventResponses(0x1001);
            CommandBus.GetCommunication().SendDummyEventResponses(0x1002);
            CommandBus.GetCommunication().SendDummyEventResponses(0x1200);
            CommandBus.GetCommunication().SendDummyEventResponses(0x1201);
            CommandBus.GetCommunication().SendDummyEventResponses(0x1202);
            CommandBus.GetCommunication().SendDummyEventResponses(0x1203);
            CommandBus.GetCommunication().SendDummyEventResponses(0x1204);
            CommandBus.GetCommunication().SendDummyEventResponses(0x1205);
            license.LoadLicenseData(communication); // select the module that holds the license register, update the license control about it
            // From here on RMS level events reach OnRmsValuesReceived, which turns them into
            // spectrum data.
            CommandBus.RegisterEvent(CommandCode.RmsLevel, new ZenveNo.StandardCommunication.NewEventDelegate(OnRmsValuesReceived));
        }

        /// <summary>
        /// Disconnect from the hardware
        /// </summary>
        public void Disconnect()
        {
            // Connection state is read before anything is sent; when it is false no command goes
            // out and the children are told the disconnect is not visible.
            bool visibleDisconnect = CommandBus.IsConnected();
            if (visibleDisconnect)
            {
                // disable tx
                outputFlags = 0;
                CommandBus.SendCommand(CommandCode.MeasureMode, 0);
                enabledChannels = 0;
            }
            // This class is one of the bus controls, so its Disconnect override runs in this loop
            // and resends MeasureMode 0 when the disconnect is visible.
            foreach (ControlBase child in CommandBus.Controls)
                child.Disconnect(visibleDisconnect);
        }

        public bool Connected { get { return CommandBus.GetCommunication().Connected; } }

        /// <summary>
        /// Lists three interfaces, while GetControlInterface resolves more types than these.
        /// </summary>
        public IEnumerable<Type> GetSupportedInterfaces()
        {
            return new Type[] { typeof(IMeasurementControl), typeof(IAudiometerControl), typeof(IDataStorage) };
        }

        /// <summary>
        /// Checks the requested type against each known interface in turn and returns the first
        /// match; for example GetControlInterface&lt;ITalkBackControl&gt;() returns
        /// audiometerControl.TalkBack. An unknown type gives default(T), which is null for
        /// interfaces.
        /// </summary>
        public T GetControlInterface<T>()
        {
            // this implementation is a strange bit force, but it proved to be the least time consuming
            Type t = typeof(T);

            if (t == typeof(IMeasurementControl))
                return (T)(object)measurementControl;
            if (t == typeof(IAudiometerControl))
                return (T)(object)audiometerControl;
            if (t == typeof(IDataStorage))
                return (T)(object)dataStorage;
            if (t == typeof(IInputControl))
                return (T)(object)inputControl;
            if (t == typeof(IOutputControl))
                return (T)(object)outputControl;
            if (t == typeof(IWaveFileControl))
                return (T)(object)waveFileControl;
            if (t == typeof(IRmsMeterControl))
                return (T)(object)rmsMeterControl;
            if (t == typeof(ITalkBackControl))
                return (T)(object)audiometerControl.TalkBack;
            if (t == typeof(IDacControl))
                return (T)(object)this;
            if (typeof(T) == typeof(ILoggerManager))
                return (T)(object)loggerManager;
            if (typeof(T) == typeof(ILicense))
                return (T)(object)license;
            if (typeof(T) == typeof(IAudiometerKeyboard))
                return (T)(object)audiometerKeyboard;
            if (typeof(T) == typeof(ILedControl))
                return (T)(object)ledControl;
            if (typeof(T) == typeof(IDockedControl))
                return (T)(object)dockedControl;
            if (t == typeof(ILicense))
                return (T)(object)license;
            // Null until the Connect override has run.
            if (t == typeof(IVersionInfo))
                return (T)(object)versionInfo;
            if (t == typeof(IHitRemMonitor))
                return (T)(object)hitRemMonitor;

            return default(T);
        }

        public object ActiveMeasurement { get { return activeMeasurement; } set { activeMeasurement = value; } }

        /// <summary>
        /// SortedList.Add throws ArgumentException when a FullName is already registered and
        /// ArgumentNullException when FullName is null, so each type can be added only once.
        /// </summary>
        public void AddCalibrationsTypes(IEnumerable<Type> types)
        {
            foreach (Type t in types)
                calibrationUseCounts.Add(t.FullName, 0);
        }

        event Action<IHardwareControl> IHardwareControl.ConnectionEstablished { add { hardwareConnectionEstablished += value; } remove { hardwareConnectionEstablished -= value; } }
        #endregion

        /// <summary>
        /// Write-only: each set sends the value at once with PostFilterScaling and stores nothing,
        /// so it cannot be read back.
        /// </summary>
        public short DacOffset { set { CommandBus.SendCommand(CommandCode.PostFilterScaling, value); } }

        #region INotifyCommunicationChanged
        /// <summary>
        /// Unlike SetCommunication, setting through this interface also raises
        /// CommunicationChangedDelegate with the new communication.
        /// </summary>
        ZenveNo.StandardCommunication.IStandardCommunication ZenveNo.StandardCommunication.ICommunicationControl.Communication { get { return CommandBus.GetCommunication(); } set { CommandBus.SetCommunication(value); if (CommunicationChangedDelegate != null) CommunicationChangedDelegate(value); } }
        public event ZenveNo.StandardCommunication.CommunicationChangedDelegate CommunicationChangedDelegate;
        #endregion

        /// <summary>
        /// Runs as the last bus control during connect: it builds versionInfo from the bus and
        /// keyboard, clears the output mask on the device, then raises the connection event.
        /// </summary>
        public override void Connect()
        {
            versionInfo = new VersionInfo(CommandBus, audiometerKeyboard);
            outputFlags = 0;
            CommandBus.SendCommand(CommandCode.MeasureMode, 0);

            hardwareConnectionEstablished(this); // raise the connection established event to notify the audiometer SW that this device is ready
        }

        /// <summary>
        /// Disconnect from the hardware
        /// </summary>
        /// <param name="visibleDisconnect">indicates if the thor should be notified about the disconnect</param>
        public override void Disconnect(bool visibleDisconnect)
        {
            if (visibleDisconnect)
            {
                // disable tx
                outputFlags = 0;
                CommandBus.SendCommand(CommandCode.MeasureMode, 0);
            }
        }

        /// <summary>
        /// Sends MeasureMode on every call, connected or not; for example with outputFlags equal to
        /// Sounder, SetOutputFlag(Sounder, false) leaves 0 and sends 0.
        /// </summary>
        internal void SetOutputFlag(ChannelFlags flag, bool enable)
        {
            if (enable)
                outputFlags |= flag;
            else
                outputFlags &= ~flag;
            CommandBus.SendCommand(CommandCode.MeasureMode, outputFlags);
        }

        /// <summary>
        /// Clears oldFlags before setting newFlags, so bits present in both stay set; for example
        /// flags 0b011 with old 0b010 and new 0b100 become 0b101. When not connected only the field
        /// changes, and the next MeasureMode send carries it.
        /// </summary>
        internal void ReplaceOutputFlags(ChannelFlags oldFlags, ChannelFlags newFlags)
        {
            outputFlags &= ~oldFlags;		// clear the old measurements 
            outputFlags |= newFlags;	// enable the new measurement
            if (CommandBus.IsConnected())
                CommandBus.SendCommand(CommandCode.MeasureMode, outputFlags);
        }

        internal event SpectrumDataDelegate SpectrumDataReceived;

        /// <summary>
        /// Only updates and returns the stored mask; nothing is sent to the device here.
        /// </summary>
        internal int UpdateFeatureFlags(int mask, bool enable)
        {
            if (enable)
                featureFlags |= mask;
            else
                featureFlags &= ~mask;
            return featureFlags;
        }

        /// <summary>
        /// Sounder stays on while any channel bit remains: enabling 1 then 2 gives 3, disabling 1
        /// leaves 2 and keeps it on, and disabling 2 gives 0 and turns it off. MeasureMode is
        /// resent on each call even when the state does not change.
        /// </summary>
        internal void SetSoundChannelEnabled(int channelMask, bool enable)
        {
            if (enable)
                enabledChannels |= channelMask;
            else
                enabledChannels &= ~channelMask;

            if (enabledChannels == 0)
                // turn off the sounder on all cards
                SetOutputFlag(ChannelFlags.Sounder, false);
            else
                SetOutputFlag(ChannelFlags.Sounder, true);
        }

        /// <summary>
        /// Returns true when there is no active measurement, or when its type was registered, in
        /// which case that type's count rises by one; an unregistered type returns false. Any
        /// exception is caught and also gives false.
        /// </summary>
        internal bool RegisterCalibrationUse()
        {
            try
            {
                // if there is no active measurement, return true
                if (activeMeasurement == null)
                    return true;
                string typeName = activeMeasurement.GetType().FullName;

                if (typeName == null)
                    return false;

                if (!calibrationUseCounts.ContainsKey(typeName))
                    return false;
                calibrationUseCounts[typeName]++;
                return true;
            }
            catch (System.Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Skips a leading 16-bit value, then reads one float per spectrum slot and converts it to
        /// 20 times log10 of level divided by 0.22: a level of 0.22 gives 0 and 0.022 gives -20. A
        /// level of 0 gives negative infinity, which the floor turns into -150. Nothing is read
        /// when no handler is attached.
        /// </summary>
        private void OnRmsValuesReceived(ushort command, ZenveNo.StandardCommunication.Parameters parameters, System.IO.Stream stream, int length)
        {
            if (SpectrumDataReceived != null)
            {
                parameters.ReadInt16();
                for (int i = 0; i < spectrumValues.Length; i++)
                {
                    float level = parameters.ReadSingle();
                    spectrumValues[i] = 20d * Math.Log10(level / 0.22);
                    if (spectrumValues[i] < -150d)
                        spectrumValues[i] = -150d;
                }
                SpectrumDataReceived(spectrumValues);
            }
        }

        /// <summary>
        /// Reports support without checking when not connected. Otherwise it compares the firmware
        /// version with the minimum for the measuring type, and on failure sets error and returns
        /// false; on success error is left unchanged.
        /// </summary>
        internal bool CheckFirmwareSupport(MeasuringType measuringType, ref System.Exception error)
        {
            if (Connected == false)
                return true;

            string message;
            var requiredVersion = GetRequiredFirmwareVersion(measuringType, out message);
            if (versionInfo.FirmwareVersion < requiredVersion)
            {
                // For types other than RawSample the prefix is null, and the concatenation then
                // yields the fixed tail alone.
                message += string.Format("between Hardware control and HIT-3K FW (Required {0}.{1}.{2}.{3})", requiredVersion.Major, requiredVersion.Minor, requiredVersion.Build, requiredVersion.Revision);
                error = new ZenveNo.GeneralHardware.NotSupportedByFirmwareException(message, requiredVersion);
                return false;
            }
            return true;
        }

        private static Version GetRequiredFirmwareVersion(MeasuringType measuringType, out string message)
        {
            if (measuringType == MeasuringType.RawSample)
            {
                message = "ALL ECHO emission and Raw sample measurment according to";
                return new Version(1, 0, 5, 21);
            }
            else
            {
                message = null;
                return new Version(1, 0, 0, 0);
            }
        }

        /// <summary>
        /// Connect raises the IHardwareControl ConnectionEstablished event, not this one.
        /// </summary>
        public event ZenveNo.StandardCommunication.ConnectionEstablishedDelegate ConnectionEstablished;
    }
}
