using System.Collections.Generic;
using System.Linq;
using ZenveNo.GeneralHardware.Audiometer;

namespace ZALNERO.AUD.AUDLogic.CommonLogic
{
    /// <summary>
    /// Input calibration levels of the speech inputs (CD, microphone): each level is kept
    /// within its range and sent to the audiometer as the input calibration of that signal.
    /// </summary>
    public class InputLevelLogic
    {
        /// <summary>
        /// Range of an input calibration in dB; -30 dB is the calibration the intercom input gets.
        /// </summary>
        private const double MinLevel = -30;
        private const double MaxLevel = 30;

        /// <summary>
        /// The speech logic names the CD and microphone inputs by the signals the audiometer reports
        /// for them; the program keeps their levels under the speech-signal names.
        /// </summary>
        private static readonly Dictionary<SignalType, SignalType> LevelNames = new Dictionary<SignalType, SignalType>
        {
            { SignalType.ExternalPulseSwitch, SignalType.CD1SpeechSignal },
            { SignalType.InternalPulseSwitch, SignalType.Mic1SpeechSignal },
            { SignalType.ExternalSignalIpsilateral, SignalType.CD2SpeechSignal },
            { SignalType.ExternalSignalContralateral, SignalType.Mic2SpeechSignal }
        };

        private readonly IAudiometer audiometer;
        private readonly List<SignalType> signalTypes;
        private readonly Dictionary<SignalType, double> levels = new Dictionary<SignalType, double>();

        public InputLevelLogic(IAudiometer audiometer, IEnumerable<SignalType> signalTypes)
        {
            this.audiometer = audiometer;
            // The wave files have no level here: SpeechWaveLogic presents them at their CD's calibration.
            this.signalTypes = signalTypes.Where(LevelNames.ContainsKey).Select(s => LevelNames[s]).ToList();
            foreach (var signalType in this.signalTypes)
            {
                levels[signalType] = 0;
            }
        }

        public IEnumerable<SignalType> SignalTypes
        {
            get { return signalTypes; }
        }

        public double GetMinLevel(SignalType signalType)
        {
            return MinLevel;
        }

        public double GetMaxLevel(SignalType signalType)
        {
            return MaxLevel;
        }

        public double GetLevel(SignalType signalType)
        {
            return levels[signalType];
        }

        /// <summary>
        /// The level reaches the audiometer on every call, so a saved level is applied even when it
        /// equals the one kept here.
        /// </summary>
        public void SetLevel(SignalType signalType, double level)
        {
            if (level < MinLevel) level = MinLevel;
            if (level > MaxLevel) level = MaxLevel;

            levels[signalType] = level;
            audiometer.SetInputCalibration(LevelNames.Where(n => n.Value == signalType).Select(n => n.Key).DefaultIfEmpty(signalType).First(), level);

            if (LevelChanged != null) LevelChanged(signalType, level);
        }

        public event InputLevelChangedDelegate LevelChanged;
    }
}
