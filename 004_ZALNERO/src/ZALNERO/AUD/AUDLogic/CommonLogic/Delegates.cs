/*
 * Delegate types for the events of the common logic classes. Each one passes only the new value
 * with no sender. MonitorLogic raises the monitor events, InputLevelLogic raises
 * InputLevelChangedDelegate, and SpeechWaveLogic raises the playback, CD, track and fragment
 * events.
 */
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDCommon.SpeechWaveData;
using ZenveNo.GeneralHardware.Audiometer;

namespace ZALNERO.AUD.AUDLogic.CommonLogic
{
    public delegate void TalkBackLevelChangedDelegate(double level);
    public delegate void TalkBackEnabledChangedDelgate(bool enabled);
    public delegate void TalkForwardLevelChangedDelegate(double level);
    public delegate void TalkForwardVumeterDataDelegate(double value);
    public delegate void MonitorAvailebelChangedDelegate(bool availebel);
    public delegate void MonitorEnabledChangedDelegate(bool enabled);
    public delegate void MonitorLevelChangedDelegate(int level);
    /// <summary>
    /// InputLevelLogic passes the speech-signal name of the input and the level after it has been
    /// clamped to its range.
    /// </summary>
    public delegate void InputLevelChangedDelegate(SignalType signalType, double level);
    public delegate void SpeechFragmentChangedDelegate(SpeechFragment speechFragment);
    public delegate void PlayBackStateChangedDelegate(PlayBackState playBackState);
    public delegate void IsPlayingChangedDelegate(bool isPlaying);
    public delegate void SpeechCDChangedDelegate(SpeechCD speechCD);
    public delegate void SpeechTrackChangedDelegate(SpeechTrack speechTrack);
    public delegate void WaveSpeechTypeChangedDelegate(WaveSpeechType waveSpeechType);
    public delegate void WaveSpeechSyllabicTypeChangedDelegate(WaveSpeechSyllabicTypes waveSpeechSyllabicTypes);
}
