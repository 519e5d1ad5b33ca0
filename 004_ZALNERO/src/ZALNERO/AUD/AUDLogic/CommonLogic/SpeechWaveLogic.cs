using System;
using System.Linq;
using System.Threading;
using ZALNERO.AUD.AUDCommon;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDCommon.FileSystem;
using ZALNERO.AUD.AUDCommon.SpeechWaveData;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware.Audiometer;

namespace ZALNERO.AUD.AUDLogic.CommonLogic
{
    /// <summary>
    /// Presents the speech material of a CD through the audiometer: plays the fragments of the
    /// selected track one after another, waiting after each for the tester's score, and plays a
    /// single fragment on request.
    /// </summary>
    public class SpeechWaveLogic : IDisposable
    {
        private readonly object sync = new object();
        private readonly SpeechLogic speechLogic;
        private readonly IFileSystem fileSystem;
        private readonly IAudiometer audiometer;
        private readonly SpeechDataManager speechDataManager;
        private readonly AutoResetEvent scoreReceived = new AutoResetEvent(false);
        private SpeechCD speechCD;
        private SpeechTrack speechTrack;
        private SpeechFragment currentSpeechFragment;
        private PlayBackState playBackState = PlayBackState.Stopped;
        private Thread player;
        private int fragmentIndex;
        private bool isPlaying;
        private bool trackCompleted;

        public SpeechWaveLogic(SpeechLogic speechLogic, IFileSystem fileSystem, IAudiometer audiometer)
        {
            this.speechLogic = speechLogic;
            this.fileSystem = fileSystem;
            this.audiometer = audiometer;
            speechDataManager = new SpeechDataManager(fileSystem);
            speechLogic.ScoreValueAdded += SpeechLogicScoreValueAdded;
            SpeechCD = speechDataManager.AvailebelCDs.FirstOrDefault();
        }

        #region Properties

        public SpeechDataManager SpeechDataManager
        {
            get { return speechDataManager; }
        }

        public SpeechCD SpeechCD
        {
            get { return speechCD; }
            set
            {
                if (speechCD == value) return;
                Stop();
                speechCD = value;
                if (SpeechCDChanged != null) SpeechCDChanged(value);
                SpeechTrack = value == null ? null : value.Tracks.FirstOrDefault();
            }
        }

        public SpeechTrack SpeechTrack
        {
            get { return speechTrack; }
            set
            {
                // The same track set again is announced again: 001's view selects the track it
                // lists and builds the word tiles when it is announced.
                Stop();
                speechTrack = value;
                trackCompleted = false;
                IsRetesting = false;
                CurrentSpeechFragment = null;
                if (SelectedSpechTrackChanged != null) SelectedSpechTrackChanged(value);
                if (value == null) return;
                if (WaveSpeechTypeChanged != null) WaveSpeechTypeChanged(value.WaveSpeechType);
                if (WaveSpeechSyllibacTypeChanged != null) WaveSpeechSyllibacTypeChanged(value.WaveSpeechSyllabicTypes);
            }
        }

        public SpeechFragment CurrentSpeechFragment
        {
            get { return currentSpeechFragment; }
            private set
            {
                if (currentSpeechFragment == value) return;
                currentSpeechFragment = value;
                if (value != null && CurrentSpeechFragmentChanged != null) CurrentSpeechFragmentChanged(value);
            }
        }

        public PlayBackState PlayBackState
        {
            get { return playBackState; }
        }

        /// <summary>
        /// True while a fragment sounds.
        /// </summary>
        public bool IsPlaying
        {
            get { return isPlaying; }
            private set
            {
                if (isPlaying == value) return;
                isPlaying = value;
                if (IsPlayingChanged != null) IsPlayingChanged(value);
            }
        }

        /// <summary>
        /// True after a fragment of a running track has sounded, until the tester scores it.
        /// </summary>
        public bool WaitingForScore { get; private set; }

        /// <summary>
        /// True while a single fragment is presented outside a running track; its score is not
        /// counted.
        /// </summary>
        public bool IgnoreScoreing { get; private set; }

        /// <summary>
        /// True while a track that has already been played to its end is played again.
        /// </summary>
        public bool IsRetesting { get; private set; }

        #endregion

        #region Play control

        /// <summary>
        /// Starts the track from its first fragment, or goes on from the paused fragment.
        /// </summary>
        public void Play()
        {
            lock (sync)
            {
                if (speechTrack == null || playBackState == PlayBackState.Playing || isPlaying) return;
                if (playBackState == PlayBackState.Stopped)
                {
                    fragmentIndex = 0;
                    IsRetesting = trackCompleted;
                }
                SetPlayBackState(PlayBackState.Playing);
                player = new Thread(PlayTrack) { IsBackground = true, Name = "SpeechWave" };
                player.Start();
            }
        }

        /// <summary>
        /// Stops after the fragment that sounds; Play, or Pause again, goes on with the paused
        /// fragment if it has no score yet, else with the next one.
        /// </summary>
        public void Pause()
        {
            lock (sync)
            {
                if (playBackState == PlayBackState.Pausing)
                {
                    Play();
                    return;
                }
                if (playBackState != PlayBackState.Playing) return;
                SetPlayBackState(PlayBackState.Pausing);
            }
            scoreReceived.Set();
        }

        public void Stop()
        {
            lock (sync)
            {
                if (playBackState == PlayBackState.Stopped && !isPlaying) return;
                SetPlayBackState(PlayBackState.Stopped);
                WaitingForScore = false;
                fragmentIndex = 0;
            }
            audiometer.StopWave();
            scoreReceived.Set();
        }

        /// <summary>
        /// Presents the fragment with the given word once, outside a running track.
        /// </summary>
        public void PlayFragment(string word)
        {
            SpeechFragment fragment;
            lock (sync)
            {
                if (speechTrack == null || playBackState == PlayBackState.Playing || isPlaying) return;
                fragment = speechTrack.SpeechFragments.FirstOrDefault(n => n.Word == word);
                if (fragment == null) return;
                IgnoreScoreing = true;
            }
            new Thread(() =>
            {
                PlaySpeechFragment(fragment);
                IgnoreScoreing = false;
            }) { IsBackground = true, Name = "SpeechWaveFragment" }.Start();
        }

        #endregion

        private void PlayTrack()
        {
            while (true)
            {
                SpeechFragment fragment;
                lock (sync)
                {
                    if (playBackState != PlayBackState.Playing) return;
                    if (fragmentIndex >= speechTrack.SpeechFragments.Count)
                    {
                        trackCompleted = true;
                        break;
                    }
                    fragment = speechTrack.SpeechFragments[fragmentIndex];
                }

                PlaySpeechFragment(fragment);

                lock (sync)
                {
                    if (playBackState == PlayBackState.Stopped) return;
                    WaitingForScore = true;
                }
                scoreReceived.Reset();
                // The tester has SecondsWaitForAnswar seconds to score the word; a pause or a stop
                // ends the wait early. A word paused before its score is played again on Play.
                Wait(speechLogic.Protocol.WaveSpeechSettings.SecondsWaitForAnswar, true);
                lock (sync)
                {
                    if (playBackState == PlayBackState.Stopped) return;
                    if (playBackState == PlayBackState.Playing || !WaitingForScore) fragmentIndex++;
                    WaitingForScore = false;
                }
                Wait(speechLogic.Protocol.WaveSpeechSettings.SecondsBeforePlayingNextWord, false);
            }
            Stop();
        }

        /// <summary>
        /// Waits the given seconds while the track plays; with forScore a score also ends the wait.
        /// </summary>
        private void Wait(int seconds, bool forScore)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (playBackState == PlayBackState.Playing && DateTime.Now < end)
            {
                if (forScore)
                {
                    if (scoreReceived.WaitOne(100)) return;
                }
                else
                    Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Loads the fragment's wave file from the CD folder and plays it at the CD's calibration
        /// level on the signal of channel 1.
        /// </summary>
        private void PlaySpeechFragment(SpeechFragment fragment)
        {
            CurrentSpeechFragment = fragment;
            byte[] wave = fileSystem.GetFile(fileSystem.RootPath + speechCD.Name + @"\" + fragment.FileName);
            audiometer.SetInputCalibration(speechLogic.InputChannel1.GetAsSignalType(fragment.PrimaryChannel), speechCD.WaveFileCalibrationLevel);
            IsPlaying = true;
            audiometer.PlayWave(wave);
            IsPlaying = false;
        }

        private void SpeechLogicScoreValueAdded(ThresholdStatus thresholdStatus)
        {
            lock (sync)
            {
                if (!WaitingForScore) return;
                WaitingForScore = false;
            }
            scoreReceived.Set();
        }

        private void SetPlayBackState(PlayBackState state)
        {
            if (playBackState == state) return;
            playBackState = state;
            if (PlayStateChanged != null) PlayStateChanged(state);
        }

        public void Dispose()
        {
            Stop();
            speechLogic.ScoreValueAdded -= SpeechLogicScoreValueAdded;
        }

        #region Events

        public event SpeechFragmentChangedDelegate CurrentSpeechFragmentChanged;
        public event PlayBackStateChangedDelegate PlayStateChanged;
        public event IsPlayingChangedDelegate IsPlayingChanged;
        public event SpeechCDChangedDelegate SpeechCDChanged;
        public event SpeechTrackChangedDelegate SelectedSpechTrackChanged;
        public event WaveSpeechTypeChangedDelegate WaveSpeechTypeChanged;
        public event WaveSpeechSyllabicTypeChangedDelegate WaveSpeechSyllibacTypeChanged;

        #endregion
    }
}
