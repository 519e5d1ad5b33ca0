/*
 * Drives an audiometer, real over USB or simulated, as one hardware object that hands out
 * measurements, calibrations and service interfaces. The static constructor loads data shared by
 * all instances, and the instance constructor builds the communication link, the hardware control
 * and the calibration and measurement objects around it. Connect brings up the link, the optional
 * audio capture buffer, the hardware control and the HitRem logic in that order, and Disconnect or
 * a surprise removal takes them down. Only one measurement is registered as running at a time;
 * RequestStart, StopMeasurement and Connect serialise on one lock and mirror the running
 * measurement into the hardware control.
 */
using App.Auxiliary;
using App.Calibration.Output;
using App.Calibration.Talkback;
using App.Calibration2;
using App.HitRem;
using App.HitRemCalibration;
using Calibration.AttenuatorTests;
using CalibrationManagement;
using CalibrationProviders;
using HardwareTypes;
using LocalSettingsStore;
using Microsoft.DirectX.DirectSound;
using ResourceStrings;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Xml;
using ZenveNo.AudiometerCore;
using ZenveNo.AudiometerCore.Calibration;
using ZenveNo.CommonTools;
using ZenveNo.Compress;
using ZenveNo.CommonTools.InterfaceTools;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl;
using ZenveNo.HitRemCore;
using ZenveNo.License;
using ZenveNo.License.Enumerators;
using ZenveNo.StandardCommunication;
using ZenveNo.StandardCommunication.Tools;
using ZenveNo.UsbCommunication;
using UsbDevices;
using ZALNERO.Magnum.Hardware.MagnumHardware.Auxilary;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.Auxiliary;

namespace HardwareDriver
{
    internal class AudiometerDevice : IGeneralHardware, IMeasurementLogic
    {
        /// <summary>
        /// Built once in the constructor over the custom free-field standard, the free-field setup
        /// and the calibration features, and handed to both the calibration manager and the
        /// measurement factory, so both read the same values.
        /// </summary>
        private readonly CalibrationValues calibrationValues;
        /// <summary>
        /// Stays null unless Connect found no file at the checked path and a capture device of the
        /// matching hardware type exists.
        /// </summary>
        private CaptureBuffer captureBuffer;
        private readonly CalibrationManager calibrationManager;
        /// <summary>
        /// Static, so every instance reads the same conditions taken from the local settings file.
        /// </summary>
        private static readonly CalibrationConditions calibrationConditions;
        private readonly ConnectionInformer connectionInformer;
        private readonly AudMeasurementFactory measurementFactory;
        private readonly IHardwareControl hardwareControl;
        private readonly IFirmware firmware;
        private readonly IBatteryIndicator batteryIndicator;
        /// <summary>
        /// Replaced by OnCommunicationChanged when the hardware control switches links, so it is
        /// not readonly.
        /// </summary>
        private IStandardCommunication communication;
        /// <summary>
        /// The one measurement this device considers running; set by RequestStart and cleared by
        /// StopMeasurement or Disconnect.
        /// </summary>
        private IMeasurement runningMeasurement;
        private readonly bool simulated;
        /// <summary>
        /// Loaded once by the static constructor and shared by the audiometer standard and the
        /// free-field configuration correction of every instance.
        /// </summary>
        private static readonly XmlDocument standardDocument;
        private readonly IAudiometerStandard standard;
        private readonly CalibrationProvider calibrationProvider;
        private readonly IMainHitRemLogic hitRemLogic;
        private readonly ICodecSetup codecSetup;
        private readonly ILicense license;
        /// <summary>
        /// Lock taken by Connect, RequestStart and StopMeasurement so that connecting and changes
        /// to the running measurement do not interleave; Disconnect does not take it.
        /// </summary>
        private readonly object syncRoot;
        private readonly InterfaceProvider interfaceProvider;
        [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "Need to be accessible from the middleware")]
        internal static readonly ICompressor Compressor;

        /// <summary>
        /// Raised by the communication link when the device goes away. The hardware control is
        /// disconnected first, then Disconnect stops the running measurement and the rest, and only
        /// after that are listeners of ConnectionLost told and the connection informer reset.
        /// </summary>
        private void OnSurpriseRemoved()
        {
            hardwareControl.Disconnect();
            Disconnect();
            if (ConnectionLost != null)
                ConnectionLost();
            connectionInformer.Disconnect();
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Only for the desirable functionality")]
        static AudiometerDevice()
        {
            // Runs once per process before any instance exists, so the compressor, settings-based
            // conditions, standard document and noise files are ready for every constructor.
            Compressor = CompressorFactory.GetCompressor(CompressionMethod.Zip);
            calibrationConditions = new CalibrationConditions((ILocalSettings)LocalSettingsFile.Instance);
            standardDocument = AudiometerStandard.LoadAudiometerStandard();
            TenNoiseFiles.LoadTenNoise();
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Only objects under TRACE are not disposed")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Only for the desirable functionality")]
        public AudiometerDevice(MagnumType type)
        {
            syncRoot = new object();
            interfaceProvider = new InterfaceProvider();
            // A simulated device gets a simulated link and a simulated HitRem logic; any other
            // type uses USB.
            simulated = type == MagnumType.Simulated;
            if (simulated)
                communication = new SimulatedCommunication(StringTable.PxcAvKTKGm(736));
            else
                try
                {
                    // If creating the USB link throws, the failure is traced and a void link is
                    // used instead, so construction still succeeds and later Connect calls can
                    // only fail through that link.
                    communication = UsbCommunicationFactory.CreateCommunication();
                    ((UsbCommunication)(object)communication).SendBulkWithDelay = true;
                }
                catch (Exception)
                {
                    Trace.WriteLine(StringTable.PxcAvKTKGm(760));
                    communication = new VoidCommunication();
                }
            // Subscribed here and moved by OnCommunicationChanged whenever the hardware control
            // replaces the link.
            communication.SurpriseRemoved += OnSurpriseRemoved;
            connectionInformer = new ConnectionInformer();
            HardwareControl s = new HardwareControl(communication, simulated);
            hardwareControl = (IHardwareControl)s;
            // Lets the hardware control report a new link so the surprise-removal subscription and
            // the communication field follow it.
            s.CommunicationChangedDelegate += OnCommunicationChanged;
            firmware = new Firmware(s);
            batteryIndicator = (IBatteryIndicator)new BatteryIndicator((ICommunicationControl)s);
            if (simulated)
                hitRemLogic = (IMainHitRemLogic)new ZenveNo.HitRemCore.Simulation.MainHitRemLogic((IMeasurementLogic)this);
            else
                hitRemLogic = (IMainHitRemLogic)new MainHitRemLogic((IHardwareControl)hardwareControl, (IMeasurementLogic)this, (ILocalSettings)LocalSettingsFile.Instance)
                {
                    HardwareSettings = (IHardwareSettings)new App.HitRem.HitRemSettings()
                };
            // The five corrections are applied by the audiometer standard in the array order
            // below, with the custom free-field standard fourth; the same ffStandard instance is
            // also passed as the calibration standard and custom standard further down.
            IStandardCorrection ISC1 = (IStandardCorrection)new ReducedMaxStandard(ReducedMaxStandard.ReducedMaxStandard3VNoBone);
            IStandardCorrection ISC2 = (IStandardCorrection)new ReducedMaxStandard(ReducedMaxStandard.ReducedMaxStandard3VBoneStrongAmp);
            IStandardCorrection ISC3 = (IStandardCorrection)new FreeFieldConfigurationStandard(standardDocument);
            IStandardCorrection ISC4 = (IStandardCorrection)new NoHighestHighFrequencies();
            CustomFreeFieldStandard ffStandard = new CustomFreeFieldStandard();
            FreeFieldSetup freeFieldSetup;
            CalibrationFeatures cf;
            AudiometerStandard audStandard = new AudiometerStandard(standardDocument, calibrationConditions);
            // Only the custom free-field transducer is given extended range mode 0.
            audStandard.CustomExtRangeModes = (IEnumerable<KeyValuePair<TransducerType, ExtendedRangeMode>>)new KeyValuePair<TransducerType, ExtendedRangeMode>[1]
            {
                new KeyValuePair<TransducerType, ExtendedRangeMode>(TransducerType.CustomFreeField, ExtendedRangeMode.Mode0)
            };
            IEnumerable<IStandardCorrection> standardCorrections = (IEnumerable<IStandardCorrection>)new IStandardCorrection[5]
            {
                ISC1,
                ISC2,
                ISC3,
                ffStandard,
                ISC4
            };
            audStandard.StandardCorrections = standardCorrections;
            standard = (IAudiometerStandard)audStandard;
            freeFieldSetup = new FreeFieldSetup();
            cf = new CalibrationFeatures(hardwareControl);
            calibrationValues = new CalibrationValues(hardwareControl, (ICalibrationStandard)ffStandard, (ICalibrationSetup)freeFieldSetup, cf);
            calibrationManager = new CalibrationManager(hardwareControl, hitRemLogic, calibrationValues, ffStandard, calibrationConditions);
            measurementFactory = new AudMeasurementFactory((IMeasurementLogic)this, hardwareControl, interfaceProvider, (ICalibrationReader)calibrationValues, (ICalibrationValues)calibrationValues, standard, (ICustomStandard)ffStandard, (IHardwareCalibration)calibrationManager.GetHardwareNode(), cf, new FeatureTable());
            calibrationProvider = new CalibrationProvider(this, hardwareControl, calibrationManager.GetHardwareNode());
            // Taken from the hardware control once; RequestStart uses it for every licence check.
            license = hardwareControl.GetControlInterface<ILicense>();
            codecSetup = (ICodecSetup)new CodecSetup(communication);
            // Registers calibration types from three sources with the hardware control: the five
            // fixed types from GetCalibrationTypes, then the measurement factory's and the HitRem
            // logic's calibration measurements.
            s.AddCalibrationsTypes(GetCalibrationTypes());
            s.AddCalibrationsTypes(measurementFactory.CalibrationMeasurements());
            s.AddCalibrationsTypes(hitRemLogic.CalibrationMeasurements());
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", Justification = "Only objects under TRACE are not disposed")]
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Necessary code")]
        public bool Connect(long serial)
        {
            lock (syncRoot)
            {
                // When already connected, the call succeeds only if serial is 0, meaning any
                // device, or equals the connected serial; nothing is reconnected.
                Trace.WriteLine(StringTable.PxcAvKTKGm(898) + (object)serial);
                if (Connected)
                    return serial == 0L || communication.Serial == serial;
                if (!communication.Connect(serial))
                    return false;
                Trace.WriteLine(StringTable.PxcAvKTKGm(944));
                // The capture buffer is set up only when no file exists at this path under the
                // common application data folder.
                if (!File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + StringTable.PxcAvKTKGm(976)))
                {
                    WaveFormat wave = new WaveFormat()
                    {
                        BitsPerSample = (short)16,
                        Channels = (short)2,
                        BlockAlign = (short)4,
                        FormatTag = WaveFormatTag.Pcm,
                        SamplesPerSecond = 44100
                    };
                    // 4 bytes per frame (2 channels of 16 bits) times 44100 frames gives 176400
                    // bytes per second; the 2000-byte buffer holds 500 frames.
                    wave.AverageBytesPerSecond = wave.BlockAlign * wave.SamplesPerSecond;
                    CaptureBufferDescription captureBufferDescription = new CaptureBufferDescription()
                    {
                        Format = wave,
                        BufferBytes = 2000
                    };
                    // Takes the first capture device whose driver GUID matches hardware type 6;
                    // when none matches, capture is null and no buffer is created.
                    Capture capture = new CaptureDevicesCollection().Cast<DeviceInformation>().Where<DeviceInformation>((Func<DeviceInformation, bool>)(device => InteropTools.IsHardwareType(device.DriverGuid, 6))).Select<DeviceInformation, Capture>((Func<DeviceInformation, Capture>)(device => new Capture(device.DriverGuid))).FirstOrDefault<Capture>();
                    if (capture != null)
                        captureBuffer = new CaptureBuffer(captureBufferDescription, capture);
                }
                hardwareControl.Connect();
                // If the hardware control did not come up, the link opened above is closed again
                // so a later Connect starts from scratch.
                if (!hardwareControl.Connected)
                {
                    communication.Disconnect();
                    return false;
                }
                Trace.WriteLine(StringTable.PxcAvKTKGm(1060));
                connectionInformer.Connect(communication);
                // Calibration nodes are registered only after the hardware control is connected.
                calibrationManager.RegisterNodes();
                // A measurement left over from an earlier session is released before the HitRem
                // logic connects; StopMeasurement takes the same lock, which the current thread
                // already holds.
                if (runningMeasurement != null)
                    StopMeasurement(runningMeasurement);
                hitRemLogic.Connect();
                try
                {
                    ((HardwareControl)hardwareControl).Start();
                }
                catch (Exception)
                {
                    // A failing Start tears down everything connected so far through Disconnect
                    // and reports failure instead of throwing.
                    Disconnect();
                    return false;
                }
                // Sends command 1280 with one byte of value 8 written at parameter position 3
                // after a successful start, then marks the battery indicator connected.
                Parameters parameters = new Parameters()
                {
                    Position = 3
                };
                parameters.Write<byte>((byte)8);
                communication.SendCommand((ushort)1280, ref parameters);
                ((BatteryIndicator)batteryIndicator).Connected = true;
                return true;
            }
        }

        public void Disconnect()
        {
            // Stops and forgets the running measurement before the HitRem logic, the hardware
            // control and finally the link are disconnected.
            if (runningMeasurement != null)
            {
                runningMeasurement.Stop();
                runningMeasurement = (IMeasurement)null;
            }
            hitRemLogic.Disconnect();
            hardwareControl.Disconnect();
            // Without a link there is nothing more to close, and the battery indicator keeps its
            // connected flag.
            if (communication == null)
                return;
            communication.Disconnect();
            ((BatteryIndicator)batteryIndicator).Connected = false;
        }

        public IList<long> DetectedHardware
        {
            get
            {
                return communication.FindDevices();
            }
        }

        public bool Connected
        {
            get
            {
                // A missing link counts as not connected rather than throwing.
                if (communication == null)
                    return false;
                return communication.Connected;
            }
        }

        public long Serial
        {
            get
            {
                // Unlike Connected, reading the serial without a link throws.
                if (communication == null)
                    throw new Exception(StringTable.PxcAvKTKGm(840));
                return communication.Serial;
            }
        }

        public IMeasurement RunningMeasurement
        {
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Used by the middleware")]
            get
            {
                return runningMeasurement;
            }
        }

        public string ProductName
        {
            get
            {
                return StringTable.PxcAvKTKGm(1122);
            }
        }

        public ConnectionType ConnectionType
        {
            get
            {
                // Matches the link chosen in the constructor: simulated for the simulated type,
                // USB otherwise, including when USB creation failed and a void link is used.
                return simulated ? ConnectionType.Simulated : ConnectionType.Usb;
            }
        }

        /// <summary>
        /// Routes by the full name of T: names starting with the first prefix go to the measurement
        /// factory, the second to the HitRem logic, the third to the calibration provider; any
        /// other type yields default(T), which is null for reference types.
        /// </summary>
        public T CreateMeasurement<T>()
        {
            string fullName = typeof(T).FullName;
            if (fullName.StartsWith(StringTable.PxcAvKTKGm(1138)))
                return measurementFactory.CreateMeasurement<T>();
            if (fullName.StartsWith(StringTable.PxcAvKTKGm(1214)))
                return hitRemLogic.CreateMeasurement<T>();
            if (fullName.StartsWith(StringTable.PxcAvKTKGm(1282)))
                return calibrationProvider.CreateCalibration<T>();
            return default (T);
        }

        public T GetInterface<T>()
        {
            Type type = typeof(T);
            string fullName = type.FullName;
            // The first two prefixes are the same ones CreateMeasurement uses, sending those types
            // to the interface provider and the HitRem logic; after that, exact type matches
            // return objects owned here, and anything else falls through to the hardware control.
            if (fullName.StartsWith(StringTable.PxcAvKTKGm(1138)))
                return interfaceProvider.GetInterface<T>();
            if (fullName.StartsWith(StringTable.PxcAvKTKGm(1214)))
                return hitRemLogic.GetInterface<T>();
            if (type == typeof(ILicense))
                return (T)(object)hardwareControl.GetControlInterface<ILicense>();
            if (type == typeof(IVersionInfo))
                return (T)(object)hardwareControl.GetControlInterface<IVersionInfo>();
            if (type == typeof(ILocalSettings))
                return (T)(object)LocalSettingsFile.Instance;
            if (type == typeof(ILoggerManager))
                return (T)(object)hardwareControl.GetControlInterface<ILoggerManager>();
            if (type == typeof(ICalibrationManager))
                return (T)(object)calibrationManager;
            // Returns the calibration manager's output node rather than the manager itself.
            if (type == typeof(ICalibrationInformation))
                return (T)(object)calibrationManager.outputNode;
            if (type == typeof(ICalibrationValues))
                return (T)(object)calibrationValues;
            if (type == typeof(IAudiometerStandard))
                return (T)(object)standard;
            if (type == typeof(IFirmware))
                return (T)(object)firmware;
            if (type == typeof(IBatteryIndicator))
                return (T)(object)batteryIndicator;
            if (type == typeof(IConnectionInformer))
                return (T)(object)connectionInformer;
            if (type == typeof(ICodecSetup))
                return (T)(object)codecSetup;
            if (type == typeof(HardwareId))
                return (T)(object)HardwareId.Magnum;
            return hardwareControl.GetControlInterface<T>();
        }

        [SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes", Justification = "By design")]
        public event ConnectionLostDelegate ConnectionLost;

        /// <summary>
        /// Returns true only when className equals, case-sensitively, one of the 33 strings looked
        /// up by these string-table keys.
        /// </summary>
        public bool GetFeatureSupported(string className)
        {
            int[] featureKeys =
            {
                1376, 1484, 1618, 1748, 1888, 2030, 2166, 2304, 2430,
                2558, 2668, 2792, 2918, 3052,
                3186, 3284, 3392, 3504, 3626, 3738, 3852, 3968, 4086, 4196, 4298, 4432, 4558,
                4684,
                4770, 4870, 4986, 5110, 5214
            };
            foreach (int key in featureKeys)
            {
                if (className == StringTable.PxcAvKTKGm(key))
                    return true;
            }
            return false;
        }

        public bool RequestStart(IMeasurement measurement)
        {
            // Throws when not connected. Asking again for the measurement already registered
            // returns true; another still-running measurement blocks the request with false, while
            // one that has stopped running is simply replaced.
            lock (syncRoot)
            {
                if (!Connected)
                    throw new HardwareNotConnectedException();
                if (runningMeasurement == measurement)
                    return true;
                if (runningMeasurement != null && runningMeasurement.Running)
                    return false;
                bool flag = false;
                // The mask 2147418112 (0x7FFF0000) keeps bits 16 to 30 of the id; for example an
                // id of 0x00010005 gives 65536 and takes the first case.
                switch (measurement.MeasurementId & 2147418112)
                {
                    case 65536:
                        if (license.IsLicensed(Types.AudioLevelles, Types.AudioFirstMeasurement))
                        {
                            flag = true;
                            break;
                        }
                        break;
                    // Either of the two licences is enough for this group.
                    case 458752:
                        if (license.IsLicensed(Types.AudioThresholds, Types.AudioFirstMeasurement))
                            flag = true;
                        if (license.IsLicensed(Types.AudioComfortableLevel, Types.AudioFirstMeasurement))
                        {
                            flag = true;
                            break;
                        }
                        break;
                    default:
                        // Ids outside both groups pass only when bit 30 (1073741824) is set;
                        // otherwise the request throws NotLicensedException.
                        if ((measurement.MeasurementId & 1073741824) == 1073741824)
                        {
                            flag = true;
                            break;
                        }
                        break;
                }
                if (!flag)
                    throw new NotLicensedException();
                // The newly accepted measurement is stored here and in the hardware control
                // together.
                hardwareControl.ActiveMeasurement = (object)(runningMeasurement = measurement);
                return true;
            }
        }

        /// <summary>
        /// Monitor activities are always allowed and are not tracked as the running measurement.
        /// </summary>
        public bool RequestStart(IMonitorActivity activity)
        {
            return true;
        }

        /// <summary>
        /// Only the registered measurement is cleared; stopping any other one leaves the
        /// registration alone, but the hardware control is still set to the current running
        /// measurement either way.
        /// </summary>
        public void StopMeasurement(IMeasurement measurement)
        {
            lock (syncRoot)
            {
                if (runningMeasurement == measurement)
                    runningMeasurement = (IMeasurement)null;
                hardwareControl.ActiveMeasurement = (object)runningMeasurement;
            }
        }

        public IMeasurement ActiveMeasurement
        {
            get
            {
                return runningMeasurement;
            }
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Necessary for the functionality")]
        private static IEnumerable<Type> GetCalibrationTypes()
        {
            yield return typeof(HitRemCalibrationNode);
            yield return typeof(OutputCalibration);
            yield return typeof(TalkBackCalibration);
            yield return typeof(AttenuatorTestMeasurement);
            yield return typeof(AudiometerOutputAttenuator);
        }

        /// <summary>
        /// Moves the surprise-removal handler from the old link to the new one, so removal of a
        /// replaced link no longer disconnects this device; a null link is accepted and leaves
        /// Connected false.
        /// </summary>
        private void OnCommunicationChanged(IStandardCommunication newCommunication)
        {
            if (communication != null)
                communication.SurpriseRemoved -= OnSurpriseRemoved;
            communication = newCommunication;
            if (communication != null)
                communication.SurpriseRemoved += OnSurpriseRemoved;
        }
    }
}
