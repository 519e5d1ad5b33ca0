/*
 * Gathers the audiometry services handed in from outside and builds the feature availability and
 * the tone, speech and Weber test logic from them. The constructor assigns the injected services
 * before creating the test logic, because each test logic receives this instance and the hardware.
 * GetStandard reports the audiometer's current tone or speech standard as a string. It falls back
 * to the unknown-standard name when the hardware or its standard interface is absent.
 */
using AuditBaseCommunication;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware;
using ZALNERO.AUD.AUDData;
using ZALNERO.AUD.AUDLogic.FeatureStrategies;
using ZALNERO.AUD.SettingsData;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;


namespace ZALNERO.AUD.AUDLogic
{
    public class MainLogic : ILogicFacade
    {    
        #region Public Properties

        public SessionManager SessionManager { get; private set; }
        public GeneralSettings GeneralSettings { get; private set; }

        public IAvailability FeatureAvailability { get; private set; }
        public IProtocolManager ProtocolManager { get; private set; }

        public IGeneralHardware Hardware { get; private set; }
        public ToneLogic ToneTestLogic { get; private set; }
        public SpeechLogic SpeechTestLogic { get; private set; }
        public WeberLogic WeberTestLogic { get; private set; }


        #endregion



        #region Constructors

        public MainLogic(
            IMessageBoard messageBoard,
            IGeneralHardware generalHardware,
            IProtocolManager protocolManager,
            SessionManager sessionManager,
            GeneralSettings generalSettings
            )
        {            
            Hardware = generalHardware;
            ProtocolManager = protocolManager;
            GeneralSettings = generalSettings;
            SessionManager = sessionManager;

            // Availability is built from the hardware and from a fresh audiometer measurement
            // created by that same hardware object.
            FeatureAvailability = Availability.CreateInstance(Hardware, Hardware.CreateMeasurement<IAudiometer>());
            // Each logic gets this instance while it is still being built: the services are set,
            // but SpeechTestLogic and WeberTestLogic are still null when ToneLogic is created.
            ToneTestLogic = new ToneLogic(this, Hardware, messageBoard);
            SpeechTestLogic = new SpeechLogic(this, Hardware, messageBoard);
            WeberTestLogic = new WeberLogic(this, Hardware, messageBoard);            
        }

        #endregion



        #region ILogicFacade Implementation

        public string GetStandard(TestType testType)
        {
            // Reading the property once means the null check and the interface lookup use the same
            // reference.
            var hardware = Hardware;
            if (hardware == null) 
                return StandardType.UnknownStandard.ToString();

            var standard = hardware.GetInterface<IAudiometerStandard>();
            if (standard == null)
                return StandardType.UnknownStandard.ToString();

            // Tone and Weber report the tone standard; every other test type reports the speech standard.
            return testType == TestType.Tone || testType == TestType.Weber
                ? standard.CurrentToneStandard
                : standard.CurrentSpeechStandard;
        }

        #endregion

    }
}
