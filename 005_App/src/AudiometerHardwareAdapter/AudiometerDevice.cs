/*
 * Adapts one audiometer-class device to the general hardware and measurement interfaces by
 * building a hardware control, either simulated or over USB, and wiring calibration, the
 * audiometer standard and the measurement factories around it. Requests for measurements and
 * interfaces are routed by the requested type's full name or exact type to the audiometric
 * factory, the HitRem logic, the measurement router, or objects held here. Connect and Disconnect
 * bring the communication, calibration, hardware control and HitRem logic up and down in a fixed
 * order. RequestStart checks licences by measurement family and allows one running measurement at
 * a time, held in mRunningMeasurement. The TRACE symbol keeps the Trace.WriteLine call in the
 * constructor compiled in.
 */
#define TRACE

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using ZenveNo.License;
using ZenveNo.License.Enumerators;
using ZenveNo;
using ZenveNo.Compress;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.HardwareControl;
using ZenveNo.HitRemCore;
using ZenveNo.StandardCommunication;
using ZALNERO.Thor.Common.HardwareControl;
using ZALNERO.Thor.Common.Hardware;
using ZenveNo.GeneralHardware.HitRem;
using System.Xml;
using ZenveNo.CommonTools.InterfaceTools;
using ZenveNo.AudiometerCore;
using ZenveNo.AudiometerCore.Calibration;
using App.Calibration.Attenuator;
using Audiometry.Calibration;
using Calibration;
using CalibrationStore;
using Communication.Usb;
using HitRemCalibration;
using LocalSettingsStore;


namespace AudiometerHardwareAdapter
{
//----------------------------------------------------------

    internal class AudiometerDevice : IGeneralHardware, IMeasurementLogic
        
    {
        #region Internal members

        /// <summary>
        /// Created once in the static constructor with LZMA and shared by every instance.
        /// </summary>
        internal static readonly ICompressor Compressor;                 // Data compression

        #endregion
        
        #region Private members

        /// <summary>
        /// The mask keeps bits 16 to 30 of a MeasurementId, and the masked value is compared with
        /// the family values; for example 0x00010005 &amp; 0x7FFF0000 gives 0x00010000, the
        /// audiometry family. ABR is tested differently, by whether its single bit is set.
        /// </summary>
        private const int   MeasurementFamilyMask       = 0x7FFF0000;
        private const int   FamilyAudiometry            = 0x00010000;
        private const int   FamilyOae                   = 0x00070000;
        private const int   FamilyAbr                   = 0x40000000;

        /// <summary>
        /// Licence type codes passed to ILicense.IsLicensed in RequestStart, always paired with
        /// LicenseNoModule as the second argument.
        /// </summary>
        private const Types LicenseNoModule             = (Types)0;
        private const Types LicenseOaeSplGram           = (Types)0x3100;
        private const Types LicenseAudiometryPureTone   = (Types)0x3101;
        private const Types LicenseOaeDpGram            = (Types)0x3102;
        private const Types LicenseAudiometryLoudness   = (Types)0x3103;
        private const Types LicenseAudiometryMcl        = (Types)0x3104;

        /// <summary>
        /// Static and loaded once, so all instances build their free-field correction and
        /// audiometer standard from the same document.
        /// </summary>
        private static readonly XmlDocument s_pureToneDoc;
        private static readonly LocalSettingsStore2 mLocalSettings;

        private readonly IHardwareControl           mHardwareControl;           // The hardware control
        private readonly ICommunicationControl      mCommunicationControl;      // The communication control
        private readonly CalibrationManager         mCalibrationManager;        // Calibration Manager
        private readonly XmlCalibrationStore        mCalibrationStore;          // Calibration store
        /// <summary>
        /// Set by RequestStart and cleared by StopMeasurement, Disconnect and onSurpriseRemoved;
        /// only RequestStart and RunningMeasurement read it under the lock.
        /// </summary>
        private IMeasurement                        mRunningMeasurement;        // Holds the current running measurement
        private readonly IMainHitRemLogic           mMainHitRemLogic;           // The main hitrem logic
        private readonly AudMeasurementFactory      mAudMeasurementFactory;     // The measurement factory that is used to create all the audiometric measurements
        /// <summary>
        /// One instance is shared by the audiometer standard's correction list, the calibration
        /// manager and the measurement factory.
        /// </summary>
        private readonly CalibrationCorrection      m_einsteinStandard;
        private readonly IAudiometerStandard        aud_standard;               // The audiometer standard with its corrections
        private readonly ILicense                   _mLicense;
        private readonly MeasurementRouter          mThorHardware;
        private readonly int                        m_productId;
        private readonly IFileHandler               mFileHandler;
        private readonly InterfaceProvider          mInterfaceProvider;

        #endregion

        #region Constructor

//----------------------------------------------------------

        static AudiometerDevice()
        {
            // The static constructor runs before the first instance is built, so s_pureToneDoc and
            // mLocalSettings are ready for the instance constructor.
            Compressor = CompressorFactory.GetCompressor( CompressionMethod.Lzma );
            mLocalSettings = LocalSettingsStore2.Instance;
            s_pureToneDoc = AudiometerStandard.LoadAudiometerStandard();
            TenNoiseFiles.LoadTenNoise();
        }

        /// <summary>
        /// Product id 0 selects the simulated control and simulated HitRem logic; any other id
        /// builds a USB communication for that id.
        /// </summary>
        internal AudiometerDevice(int productId)
        {
            mFileHandler = new FileHandler();
            mInterfaceProvider = new InterfaceProvider();
            m_productId = productId;
            CalibrationConditions conditions = new CalibrationConditions(mLocalSettings);

            // False only for product id 0xA001; the flag goes both to the HitRem logic, as
            // UseHardwareTubeCalibration, and to the calibration manager.
            bool solarTubeAvailable = (m_productId != 0xA001);

            if (productId == 0x0000)
            {
                mHardwareControl = ThorControlCreator.CreateSimulatedControl();
                mMainHitRemLogic = new ZenveNo.HitRemCore.Simulation.MainHitRemLogic(this);
            }
            else
            {
                IStandardCommunication communication;
                // If the USB communication cannot be created, the exception is traced and a
                // VoidCommunication is used, so the constructor still finishes and the adapter
                // exists without a working link.
                try
                {
                    communication = UsbCommunicationFactory.CreateUsbCommunication(productId);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Exception creating ThorCommunication; falling back to VoidCommunication: " + e.GetType().Name + ": " + e.Message);
                    communication = new VoidCommunication();
                }

                mHardwareControl = ThorControlCreator.CreateThorControl(communication, productId);
                mMainHitRemLogic = new MainHitRemLogic(mHardwareControl, this, mLocalSettings)
                                       {
                                           UseHardwareTubeCalibration = solarTubeAvailable,
                                           HardwareSettings = new HitRemSettings()
                                       };
                // Unknown events are hooked only on the non-simulated path.
                communication.UnknownEvent = UnknownEvent;
            }

            // Both branches rely on the hardware control also implementing ICommunicationControl;
            // if it does not, the cast throws InvalidCastException here.
            mCommunicationControl = (ICommunicationControl)mHardwareControl;
            _mLicense = mHardwareControl.GetControlInterface<ILicense>();

            // The corrections are applied in the list order, free-field first and then the shared
            // calibration correction.
            ZenveNo.AudiometerCore.Calibration.IStandardCorrection freefield = new ZenveNo.AudiometerCore.Calibration.FreeFieldConfigurationStandard(s_pureToneDoc);
            m_einsteinStandard = new CalibrationCorrection();
            aud_standard = new ZenveNo.AudiometerCore.Calibration.AudiometerStandard(s_pureToneDoc, conditions)
            {
                StandardCorrections = new ZenveNo.AudiometerCore.Calibration.IStandardCorrection[] {
                    freefield, m_einsteinStandard}
            };

            CalibrationFeatures features = new CalibrationFeatures(mHardwareControl);
            mCalibrationStore = new XmlCalibrationStore(mHardwareControl, features);
            // The calibration manager gets the same store and correction object as the factory
            // below, so calibration changes made through it are seen by the measurements.
            mCalibrationManager = new CalibrationManager(mHardwareControl, mMainHitRemLogic, mCalibrationStore, m_einsteinStandard, conditions, solarTubeAvailable);

            // The calibration store is passed twice, and the hardware calibration node comes from
            // the calibration manager.
            mAudMeasurementFactory = new AudMeasurementFactory(
                this, mHardwareControl, mInterfaceProvider,
                mCalibrationStore, mCalibrationStore,
                aud_standard, m_einsteinStandard,
                (IHardwareCalibration)mCalibrationManager.HardwareNode(),
                features, new ZenveNo.CommonTools.FeatureTable());
            mThorHardware = new MeasurementRouter(this, mHardwareControl, mCalibrationManager.HardwareNode());



            // Calibration types are registered from three sources: the types listed in this class,
            // the factory's calibration measurements and the HitRem logic's.
            mHardwareControl.AddCalibrationsTypes(calibrationsTypes());
            
            mHardwareControl.AddCalibrationsTypes(mAudMeasurementFactory.CalibrationMeasurements());
            mHardwareControl.AddCalibrationsTypes( mMainHitRemLogic.CalibrationMeasurements() );
        }

//----------------------------------------------------------
        // Returns calibration types which are specific to this hardware
        private static IEnumerable<Type> calibrationsTypes()
        {
            // An iterator, so the five types are produced lazily when AddCalibrationsTypes
            // enumerates them.
            yield return typeof(XmlCalibrationNode);
            yield return typeof(SpeechMeasurementType);
            yield return typeof(TympanometryMeasurementType);
            yield return typeof(AttenuatorCalibrationTest);
            yield return typeof(OutputAttenuator);
         }

        #endregion

        #region IGeneralHardware methods
        
//----------------------------------------------------------  
        /// <summary>
        /// The serial numbers of the detected devices
        /// </summary>
        public IList<long> DetectedHardware
        {
            // Every read calls FindDevices again, so the list reflects the devices present at that
            // moment.
            get { return mCommunicationControl.Communication.FindDevices(); }
        }

//----------------------------------------------------------        

        /// <summary>
        /// The serial number of the device currently connected
        /// </summary>
        public long Serial
        {
            get { return mCommunicationControl.Communication.Serial; }
        }

//----------------------------------------------------------        

        /// <summary>
        /// Whether or not the device is connected
        /// </summary>
        public bool Connected
        {
            get { return mCommunicationControl.Communication.Connected; }
        }

//----------------------------------------------------------        

        /// <summary>
        /// Connect to the hardware
        /// </summary>
        /// <param name="serial">The serial number to connect to; 0 accepts any device</param>
        /// <returns>A bool to indicate if the connection was successful</returns>
        public bool Connect(long serial)
        {
            // When already connected, nothing is reconnected: the result is true for serial 0 or a
            // matching serial and false for any other serial.
            bool result;
            if (Connected)
            {
                if((serial == 0) || (mCommunicationControl.Communication.Serial == serial))
                    result = true;
                else
                    result = false;
            }
            else
            {
                // If the communication link fails, false is returned before calibration or the
                // hardware control is touched.
                if (!mCommunicationControl.Communication.Connect(serial))
                    return false;
                // Calibration is initialised before the hardware control and the HitRem logic
                // connect.
                mCalibrationManager.Initialize();
                mHardwareControl.Connect();
                // Disconnect removes this handler again, so a Connect/Disconnect pair leaves no
                // subscription behind.
                mCommunicationControl.Communication.SurpriseRemoved += onSurpriseRemoved;

                // StopMeasurement only drops the reference; the old measurement's Stop is not
                // called on this path.
                if(mRunningMeasurement != null)
                    StopMeasurement(mRunningMeasurement);
                mMainHitRemLogic.Connect();
                result = true;
            }
            return result;
        }

//----------------------------------------------------------        

        /// <summary>
        /// Disconnect from the hardware
        /// </summary>
        public void Disconnect()
        {
            // The handler is removed first, and the running measurement is stopped before the
            // HitRem logic, hardware control and communication are shut down, roughly the reverse
            // of the Connect order.
            mCommunicationControl.Communication.SurpriseRemoved -= onSurpriseRemoved;
            if (mRunningMeasurement != null)
            {
                mRunningMeasurement.Stop();
                mRunningMeasurement = null;
            }
            mMainHitRemLogic.Disconnect();
            mHardwareControl.Disconnect();
            mCommunicationControl.Communication.Disconnect();
        }
        
//----------------------------------------------------------        

        /// <summary>
        /// The connection type
        /// </summary>
        public ConnectionType ConnectionType { get { return (m_productId != 0x0000 ? ConnectionType.Usb : ConnectionType.Simulated); } }

//----------------------------------------------------------        
        
        /// <summary>
        /// The name of the product or measurement module
        /// </summary>
        public string ProductName { get { return mCommunicationControl.Communication.ProductInformation.Product; } }
        

     //----------------------------------------------------------
        /// <summary>
        /// Responsible for creating all measurements
        /// </summary>
        /// <typeparam name="T">The measurement class to be created</typeparam>
        /// <returns></returns>
        public T CreateMeasurement<T>()
        {
            // Routing goes by namespace prefix of the requested type. For example, a type under
            // ZenveNo.GeneralHardware.HitRem goes to the HitRem logic, and a type matching no
            // prefix gets default(T), which is null for reference types.
            string name = typeof(T).FullName;
            if (name.StartsWith(@"ZenveNo.GeneralHardware.Audiometer"))
            {
                return mAudMeasurementFactory.CreateMeasurement<T>();
            }
            if (name.StartsWith(@"ZenveNo.GeneralHardware.HitRem"))
            {
                return mMainHitRemLogic.CreateMeasurement<T>();
            }
            if (name.StartsWith(@"ZenveNo.GeneralHardware.HardwareCalibration"))
            {
                return mThorHardware.CreateMeasurement<T>();
            }
            return default (T);
        }

//----------------------------------------------------------
        /// <summary>
        /// The current (iff IsMeasurementRunning.get == true) measurement. 
        /// </summary>
        public IMeasurement RunningMeasurement
        {
            get
            {
                // Uses the same lock as RequestStart and returns null when the stored measurement
                // exists but is no longer running, unlike ActiveMeasurement.
                lock (this)
                {
                    return (mRunningMeasurement != null && mRunningMeasurement.Running) ? mRunningMeasurement : null;
                }
            }
        }

//----------------------------------------------------------
        /// <summary>
        /// Provide interfaces depending of the released measurements
        /// </summary>
        /// <typeparam name="T">The interface class to be created</typeparam>
        /// <returns></returns>
        public T GetInterface<T>()
        {
            // The namespace prefix checks come first, so a type whose full name starts with one of
            // those prefixes never reaches the exact-type checks below.
            Type type = typeof(T);

            string name = type.FullName;
            if (name.StartsWith(@"ZenveNo.AudiometerCore"))
            {
                return mInterfaceProvider.GetInterface<T>();
            }
            if (name.StartsWith(@"ZenveNo.GeneralHardware.HitRem"))
            {
                return mMainHitRemLogic.GetInterface<T>();
            }
            // Calibration values, manager, settings, standard and file handler are objects held
            // here; logger, LED, keyboard, version and licence interfaces are forwarded from the
            // hardware control.
            if (type == typeof(ICalibrationValues))
                return (T)(Object)mCalibrationStore;
            if (type == typeof(ZenveNo.StandardCommunication.Tools.ILoggerManager))
                return (T)(Object)mHardwareControl.GetControlInterface<ZenveNo.StandardCommunication.Tools.ILoggerManager>();
            if (type == typeof(ILedControl))
                return mHardwareControl.GetControlInterface<T>();
            if (type == typeof(IAudiometerKeyboard))
                return mHardwareControl.GetControlInterface<T>();
            if (type == typeof(IVersionInfo))
                return (T)(Object)mHardwareControl.GetControlInterface<ZenveNo.GeneralHardware.Auxiliary.IVersionInfo>();
            if (type == typeof(ICalibrationInformation))
                return (T)(Object)mCalibrationManager.Information();
            if (type == typeof(ICalibrationManager))
                return (T)(Object)mCalibrationManager;
            if (type == typeof(ILocalSettings))
                return (T)(Object)mLocalSettings;
            if (type == typeof(IAudiometerStandard))
                return (T)(Object)aud_standard;
            if (type == typeof(ILicense))
                return (T)(Object)mHardwareControl.GetControlInterface<ILicense>();
            if (type == typeof(IFileHandler))
                return (T)(Object)mFileHandler;
            // Only an exact, case-sensitive product name of "Audiometer" selects 26, and any other
            // name gives 25; the name is read from the communication each time.
            if (type == typeof(HardwareId))
                return ProductName == "Audiometer" ? (T)(Object)(HardwareId)26 : (T)(Object)(HardwareId)25;
            return default(T);
        }

//----------------------------------------------------------
        /// <summary>
        /// Handle unknown event (called back from the Communication level)
        /// </summary>
        /// <param name="aEventId"></param>
        /// <param name="aParameters"></param>
        /// <param name="aStream"></param>
        /// <param name="aDataSize"></param>
        /// <returns></returns>
        private static bool UnknownEvent(ushort aEventId, ref Parameters aParameters, Stream aStream, int aDataSize)
        {
            // The parameters are always cleared, and the result depends only on bit 0x1000 of the
            // event id. For example, 0x1003 returns true and 0x0003 returns false; the stream and
            // size are not read.
            aParameters.Clear();

            return (aEventId & 0x1000) != 0;
        }

        

//----------------------------------------------------------
        /// <summary>
        /// Whether the given feature is supported by this hardware.
        /// </summary>
        public bool GetFeatureSupported(string aFeature)
        {
            // The match is exact and case-sensitive. A null string goes to the default branch and
            // returns false.
            switch (aFeature)
            {
                case "PTABLE":
                case "AUDIOMETRY":
                case "TONARC":

                case "AUDIOMETER":
                case "PURETONE":
                case "MCLMUCL":
                case "LOUDNESS":

                case "SPLSPONTANOUSOAE":
                case "SPLSPONTANOUSMEASAERR":
                case "EVOKEDOAE":
                case "ACTIVEOAE":
                case "DISTORTIONOAE":

                case "LITE":
                case "MAX":
                case "BLACK":
                case "AMP":
                case "MALE":
                case "FEMALE":
                case "CHILD":
                case "AUS":
                case "LBZL":
                case "TIN":
                case "METAL":

                case "AQS":
                case "OAEAMPQB":
                case "OAEEXTOTOSCOPE":

                case "ABR":
                case "ABR_NON_ABR":
                    return true;

                default:
                    return false;
            } // switch
        }

//-----------------------------------------------------------------
        /// <summary>
        /// Connection lost event.
        /// </summary>
        public event ConnectionLostDelegate ConnectionLost;

        /// <summary>
        /// SurpriseRemoved event handler
        /// </summary>
        private void onSurpriseRemoved()
        {
            // The running measurement is stopped only if the link still reports connected, and a
            // DeviceNotFoundException raised on the way is swallowed.
            try
            {
                if (mCommunicationControl.Communication.Connected)
                {
                    if (mRunningMeasurement != null)
                        mRunningMeasurement.Stop();
                }
            }
            catch (DeviceNotFoundException)
            {
                //Just ignore it; the device is already removed
            }
            // The reference is cleared in every case that reaches here, before ConnectionLost
            // subscribers run; any exception other than DeviceNotFoundException skips both steps.
            mRunningMeasurement = null;

            if (ConnectionLost != null)
                ConnectionLost();
        }
//-----------------------------------------------------------------
        /// <summary>
        /// Ask for a measurement to be started
        /// </summary>
        /// <param name="aMeasurement">The measurement to start</param>
        /// <returns>A bool to indicate that the measurement is already running or just started</returns>
        public bool RequestStart(IMeasurement aMeasurement)
        {
            // The lock makes the licence check, the duplicate check and the assignment one step
            // with respect to RunningMeasurement. Not being connected throws instead of returning
            // false.
            lock (this)
            {
                if (!Connected)
                {
                    throw new HardwareNotConnectedException();
                }
                else
                {
                    bool license_ok = false;
                    // For example, MeasurementId 0x00070002 masks to 0x00070000, the OAE family,
                    // which needs either the SPL-gram or the DP-gram licence. An id with bit 30
                    // set that is in neither family needs no licence, and any other id throws
                    // NotLicensedException.
                    if ((aMeasurement.MeasurementId & MeasurementFamilyMask) == FamilyAudiometry)
                    {
                        if (_mLicense.IsLicensed(LicenseAudiometryPureTone, LicenseNoModule))
                            license_ok = true;

                        if (_mLicense.IsLicensed(LicenseAudiometryMcl, LicenseNoModule))
                            license_ok = true;

                        if (_mLicense.IsLicensed(LicenseAudiometryLoudness, LicenseNoModule))
                            license_ok = true;
                    }
                    else if ((aMeasurement.MeasurementId & MeasurementFamilyMask) ==
                             FamilyOae)
                    {
                        if (_mLicense.IsLicensed(LicenseOaeSplGram, LicenseNoModule))
                            license_ok = true;

                        if (_mLicense.IsLicensed(LicenseOaeDpGram, LicenseNoModule))
                            license_ok = true;
                    }
                    else if ((aMeasurement.MeasurementId & FamilyAbr) ==
                             FamilyAbr)
                    {
                        license_ok = true;
                    }

                    if (!license_ok)
                        throw new NotLicensedException();

                    // accept because it's not another test
                    if(aMeasurement == mRunningMeasurement)
                        return true;

                    // reject because another test is running
                    if(mRunningMeasurement != null && mRunningMeasurement.Running)
                        return false;

                    // The chained assignment hands the same measurement to the hardware control
                    // and to this adapter.
                    mHardwareControl.ActiveMeasurement = mRunningMeasurement = aMeasurement;
                    return true;
                }
            }
        }

//-----------------------------------------------------------------
        public bool RequestStart( IMonitorActivity aMonitor )
        {
            // all monitors can run simultaneously, as can monitors with tests
            return true;
        }

//-----------------------------------------------------------------
        /// <summary>
        /// Stop measurement
        /// </summary>
        /// <param name="aMeasurement">Measurement to be stopped</param>
        public void StopMeasurement(IMeasurement aMeasurement)
        {
            // Only the same instance clears the field, without a lock; the measurement is not
            // stopped and the hardware control's ActiveMeasurement is left as it was.
            if (aMeasurement == mRunningMeasurement)
                mRunningMeasurement = null;
        }

//-----------------------------------------------------------------
        /// <summary>
        /// Measurement currently running
        /// </summary>
        public IMeasurement ActiveMeasurement
        {
            // Returns the stored reference without a lock, even when that measurement is no longer
            // running.
            get { return mRunningMeasurement; }
        }
//-----------------------------------------------------------------
        #endregion
    }
}
