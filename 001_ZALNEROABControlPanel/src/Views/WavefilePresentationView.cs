/*
 * Shows the speech fragments of one track as a grid of clickable, color-coded labels in a
 * borderless, top-most window. Combo boxes choose the CD, speech type, syllabic type and track,
 * and buttons start, pause and stop playback through SpeechWaveLogic. Initialize must run first:
 * it stores the logic objects, fills the CD list, subscribes to logic events and replays their
 * current values. Logic events are moved onto the UI thread and written through private property
 * setters, which update a field, change a combo selection with its handler detached, and rebuild
 * the track list or the labels. User choices in the combo boxes flow the other way, into
 * waveLogic.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDCommon.SpeechWaveData;
using ZALNERO.AUD.AUDData;
using ZALNERO.AUD.AUDLogic.CommonLogic;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZenveNo.Logic.Tools;
using ZenveNo.UI;
using Label = ZenveNo.UI.Label;

namespace ZALNERO.ABControlPanel.Views
{
    internal partial class WavefilePresentationView : Form, IWavefilePresentationView
    {
        /// <summary>
        /// The speech point whose word events recolor labels; its handlers are moved whenever the
        /// field is replaced, so only one point is listened to at a time.
        /// </summary>
        private SpeechPoint activeSpeechPoint;

        /// <summary>
        /// Fragment last reported as current, kept so its label can be reset to white when the next
        /// one arrives and scrolled back into view after a resize.
        /// </summary>
        private SpeechFragment lastSpeechFragment;

        /// <summary>
        /// Drag state for moving the borderless window with the mouse.
        /// </summary>
        private bool mouseDown;
        private Point mouseDownLocation;

        /// <summary>
        /// When not null, labels are colored from this point instead of activeSpeechPoint, and the
        /// CD and track shown follow it.
        /// </summary>
        private SpeechPoint overlaySpeechPoint;

        /// <summary>
        /// True while the overlay is switching the CD, so that the automatic first-track selection
        /// neither pushes a track into waveLogic nor clears it.
        /// </summary>
        private bool applyingOverlay;

        private SpeechCD speechCD;

        private SpeechLogic speechLogic;

        private SpeechTrack speechTrack;

        private SpeechWaveLogic waveLogic;

        private WaveSpeechSyllabicTypes waveSpeechSyllabicType;

        private WaveSpeechType waveSpeechType;

        /// <summary>
        /// One label per fragment of the shown track, added in fragment order and only ever cleared
        /// as a whole; UpdateLabelBackground relies on that order to find a label by FragmentIndex.
        /// </summary>
        private readonly Dictionary<SpeechFragment, Label> labels =
            new Dictionary<SpeechFragment, Label>();

        public WavefilePresentationView()
        {
            InitializeComponent();
            // Reading Handle creates the window handle now, so InvokeRequired and BeginInvoke in
            // the event handlers work for logic events that arrive before the form is first shown.
            IntPtr h = Handle;
            foreach (WaveSpeechSyllabicTypes type in Enum.GetValues(typeof(WaveSpeechSyllabicTypes)))
            {
                comboBoxSyllabicType.Items.Add(type.GetEnumWrapper());
            }
            comboBoxSyllabicType.SelectedItem = waveSpeechSyllabicType;
            comboBoxSyllabicType.SelectedIndexChanged += ComboBoxSyllabicTypeSelectedIndexChanged;

            comboBoxTrack.HoverItemChanged += ComboBoxTrackHoverItemChanged;
            comboBoxTrack.SelectedIndexChanged += ComboBoxTrackSelectedIndexChanged;
            buttonPlay.Click += ButtonPlayClick;
            buttonPause.Click += ButtonPauseClick;
            buttonStop.Click += ButtonStopClick;

            foreach (WaveSpeechType type in Enum.GetValues(typeof (WaveSpeechType)))
            {
                comboBoxType.Items.Add(type.GetEnumWrapper());
            }
            comboBoxType.SelectedItem = waveSpeechType;
            comboBoxType.SelectedIndexChanged += ComboBoxTypeSelectedIndexChanged;
            FormClosing += OnFormClosing;
            // The form has no border, so pressing on its surface and dragging moves the window.
            MouseDown += delegate(object sender, MouseEventArgs args)
                              {
                                  mouseDown = true;
                                  mouseDownLocation = args.Location;
                              };
            MouseMove += delegate(object sender, MouseEventArgs args)
                             {
                                 if (mouseDown)
                                 {
                                     // Mouse coordinates are relative to the form, so the offset
                                     // from the press point is added to the location; pressed at
                                     // (10,5) and moved to (30,5), the form shifts 20 pixels
                                     // right, which puts the press point back under the cursor.
                                     Left = Location.X + (args.X - mouseDownLocation.X);
                                     Top = Location.Y + (args.Y - mouseDownLocation.Y);
                                 }
                             };
            MouseUp += delegate(object sender, MouseEventArgs args) { mouseDown = false; };
        }

        /// <summary>
        /// Write-only; an unchanged value is ignored, so the track list is rebuilt only on a real
        /// change.
        /// </summary>
        private WaveSpeechSyllabicTypes WaveSpeechSyllabicType
        {
            set
            {
                if (waveSpeechSyllabicType == value)
                {
                    return;
                }
                waveSpeechSyllabicType = value;
                // The handler is detached while the selection is set, so writing from code does
                // not come back into this setter through the combo event.
                comboBoxSyllabicType.SelectedIndexChanged -= ComboBoxSyllabicTypeSelectedIndexChanged;
                comboBoxSyllabicType.SelectedItem = value;
                comboBoxSyllabicType.SelectedIndexChanged += ComboBoxSyllabicTypeSelectedIndexChanged;
                UpdateComboBoxSpeechTrack();
            }
        }

        /// <summary>
        /// Same pattern as WaveSpeechSyllabicType: ignore an unchanged value, select without the
        /// handler, then rebuild the track list for the new type.
        /// </summary>
        private WaveSpeechType WaveSpeechType
        {
            set
            {
                if (waveSpeechType == value)
                {
                    return;
                }
                waveSpeechType = value;
                comboBoxType.SelectedIndexChanged -= ComboBoxTypeSelectedIndexChanged;
                comboBoxType.SelectedItem = value;
                comboBoxType.SelectedIndexChanged += ComboBoxTypeSelectedIndexChanged;
                UpdateComboBoxSpeechTrack();
            }
        }

        /// <summary>
        /// Lets another speech point be shown: the CD is matched by its name string and the track
        /// by the wordlist of the point's first word. Each lookup that fails stops the switch and
        /// leaves the rest of the display as it was.
        /// </summary>
        public SpeechPoint OverlaySpeechPoint
        {
            get { return overlaySpeechPoint; }
            set
            {
                if (overlaySpeechPoint == value)
                {
                    return;
                }
                overlaySpeechPoint = value;
                // Clearing the overlay goes back to the CD and track currently held by waveLogic.
                if (value == null)
                {
                    applyingOverlay = true;
                    SpeechCD = waveLogic == null ? null : waveLogic.SpeechCD;
                    applyingOverlay = false;
                    SpeechTrack = waveLogic == null ? null : waveLogic.SpeechTrack;
                    return;
                }

                if (waveLogic == null)
                {
                    return;
                }

                // Searches every available CD, not only those listed in comboBoxCds.
                SpeechCD cd = waveLogic.SpeechDataManager.AvailebelCDs.FirstOrDefault(n => n.ToString() == value.ISF440ListName);
                if (cd == null)
                {
                    return;
                }
                // The flag is set only around the CD change, whose automatic first-track selection
                // must not reach waveLogic; the track set afterwards is the overlay's own.
                applyingOverlay = true;
                SpeechCD = cd;
                applyingOverlay = false;

                // A point with no words keeps the new CD but gives no wordlist to pick a track
                // from.
                if (value.SpeechWords.Count == 0)
                {
                    return;
                }

                SpeechTrack track = speechCD.Tracks.FirstOrDefault(n => n.Name == value.SpeechWords[0].Wordlist);
                if (track == null)
                {
                    return;
                }
                SpeechTrack = track;
            }
        }

        /// <summary>
        /// Switching CD refills the track list, which in turn selects or clears a track.
        /// </summary>
        private SpeechCD SpeechCD
        {
            set
            {
                if (speechCD == value)
                {
                    return;
                }
                speechCD = value;
                comboBoxCds.SelectedIndexChanged -= ComboBoxCdsSelectedIndexChanged;
                comboBoxCds.SelectedItem = speechCD;
                comboBoxCds.SelectedIndexChanged += ComboBoxCdsSelectedIndexChanged;
                UpdateComboBoxSpeechTrack();
            }
        }

        /// <summary>
        /// Unlike the other setters this one has no equality check, so assigning the same track
        /// still rebuilds all labels with fresh colors.
        /// </summary>
        private SpeechTrack SpeechTrack
        {
            set
            {
                speechTrack = value;
                comboBoxTrack.SelectedIndexChanged -= ComboBoxTrackSelectedIndexChanged;
                comboBoxTrack.SelectedItem = speechTrack;
                comboBoxTrack.SelectedIndexChanged += ComboBoxTrackSelectedIndexChanged;
                UpdateLabels(speechTrack);
            }
        }

        /// <summary>
        /// A null argument throws; when the logic has no WaveLogic the view stays empty and
        /// unsubscribed.
        /// </summary>
        public void Initialize(SpeechLogic param)
        {
            if (param == null)
            {
                throw new ArgumentException("speechLogic should not be null");
            }
            speechLogic = param;
            waveLogic = speechLogic.WaveLogic;

            if (waveLogic != null)
            {
                activeSpeechPoint = speechLogic.CurrentSpeechPoint;
                activeSpeechPoint.SpeechWordAdded += UpdateLabelBackground;
                activeSpeechPoint.SpeechWordScoreChanged += UpdateLabelBackground;

                // The CD whose name is "QuickSin" is left out of the list.
                foreach (
                    SpeechCD cd in
                        waveLogic.SpeechDataManager.AvailebelCDs.Where(n => n.ToString() != "QuickSin"))
                {
                    comboBoxCds.Items.Add(cd);
                }

                // The selection is set before the handler is attached, so filling the list does
                // not write the CD back into waveLogic.
                comboBoxCds.SelectedItem = waveLogic.SpeechCD;
                comboBoxCds.SelectedIndexChanged += ComboBoxCdsSelectedIndexChanged;

                waveLogic.SpeechCDChanged += WaveLogicSpeechCDChanged;
                waveLogic.SelectedSpechTrackChanged += WaveLogicSelectedSpechTrackChanged;
                waveLogic.PlayStateChanged += WaveLogicPlayStateChanged;
                // Calling the handlers once with the current values brings the view in line with
                // state that existed before the subscription.
                WaveLogicSpeechCDChanged(waveLogic.SpeechCD);
                WaveLogicPlayStateChanged(waveLogic.PlayBackState);
                
                speechLogic.InputChannel1Changed += SpeechLogicInputChannel1Changed;
                SpeechLogicInputChannel1Changed(speechLogic.InputChannel1);
                
                waveLogic.CurrentSpeechFragmentChanged += WaveLogicCurrentSpeechFragmentChanged;
                waveLogic.IsPlayingChanged += WaveLogicIsPlayingChanged;
                speechLogic.WaveSpeechStimulusTypeChanged += SpeechLogicWaveSpeechStimulusTypeChanged;
                waveLogic.WaveSpeechTypeChanged += WaveLogicWaveSpeechTypeChanged;
                waveLogic.WaveSpeechSyllibacTypeChanged += WaveLogicWaveSpeechSyllibacTypeChanged;
                speechLogic.CurrentSpeechPointHasBeenReset += speechLogic_CurrentSpeechPointChanged;
            }
        }

        /// <summary>
        /// The point passed in is not used; the current point is read again from speechLogic, the
        /// word handlers are moved to it, and the labels are rebuilt so their colors match its
        /// scores.
        /// </summary>
        private void speechLogic_CurrentSpeechPointChanged(SpeechPoint speechPoint)
        {
            activeSpeechPoint.SpeechWordAdded -= UpdateLabelBackground;
            activeSpeechPoint.SpeechWordScoreChanged -= UpdateLabelBackground;
            activeSpeechPoint = speechLogic.CurrentSpeechPoint;
            activeSpeechPoint.SpeechWordAdded += UpdateLabelBackground;
            activeSpeechPoint.SpeechWordScoreChanged += UpdateLabelBackground;

            UpdateLabels(speechTrack);
        }

        /// <summary>
        /// Logic events may arrive on another thread, so the handler re-posts itself to the UI
        /// thread before touching controls.
        /// </summary>
        private void WaveLogicWaveSpeechSyllibacTypeChanged(WaveSpeechSyllabicTypes param)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => WaveLogicWaveSpeechSyllibacTypeChanged(param)));
                return;
            }
            WaveSpeechSyllabicType = param;
        }

        private void WaveLogicWaveSpeechTypeChanged(WaveSpeechType param)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => WaveLogicWaveSpeechTypeChanged(param)));
                return;
            }
            WaveSpeechType = param;
        }

        /// <summary>
        /// Colors only the current fragment's label. While playing it turns orange, or white if
        /// playback is stopped. When playing ends, a label already scored (green or pink) keeps its
        /// color; otherwise it becomes white if stopped, else light gray.
        /// </summary>
        private void WaveLogicIsPlayingChanged(bool isPlaying)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker) (() => WaveLogicIsPlayingChanged(isPlaying)));
                return;
            }

            if (waveLogic.CurrentSpeechFragment == null || !labels.ContainsKey(waveLogic.CurrentSpeechFragment))
            {
                return;
            }

            if (isPlaying)
            {
                labels[waveLogic.CurrentSpeechFragment].BackColor = waveLogic.PlayBackState ==
                                               PlayBackState.Stopped 
                                                   ? Color.White 
                                                   : Color.Orange;
            }
            else
            {
                bool isNone = labels[waveLogic.CurrentSpeechFragment].BackColor == Color.LightGreen
                              || labels[waveLogic.CurrentSpeechFragment].BackColor == Color.LightPink;
                if(!isNone)
                {
                     labels[waveLogic.CurrentSpeechFragment].BackColor = waveLogic.PlayBackState ==
                                                    PlayBackState.Stopped
                                                        ? Color.White
                                                        : Color.LightGray;
                }
            }
        }

        /// <summary>
        /// Resets the previous fragment's label to white unless it carries a score color, then
        /// scrolls the new fragment's label into view; the playing color itself is set by
        /// WaveLogicIsPlayingChanged.
        /// </summary>
        private void WaveLogicCurrentSpeechFragmentChanged(SpeechFragment speechFragment)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => WaveLogicCurrentSpeechFragmentChanged(speechFragment)));
                return;
            }

            if (lastSpeechFragment != null && labels.ContainsKey(lastSpeechFragment))
            {
                if (labels[lastSpeechFragment].BackColor != Color.LightGreen && labels[lastSpeechFragment].BackColor != Color.LightPink)
                {
                    labels[lastSpeechFragment].BackColor = Color.White;
                }
            }
            lastSpeechFragment = speechFragment;
            if (lastSpeechFragment != null && labels.ContainsKey(lastSpeechFragment))
            {
                panelFragments.ScrollControlIntoView(labels[lastSpeechFragment]);
            }
        }

        private void SpeechLogicWaveSpeechStimulusTypeChanged(WaveSpeechStimulusType wavespeechStimulusType)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => SpeechLogicWaveSpeechStimulusTypeChanged(wavespeechStimulusType)));
                return;
            }
            // The stimulus type is split into its speech type and syllabic type; each setter may
            // rebuild the track list, so one event can refill it twice.
            WaveSpeechType = wavespeechStimulusType.GetWaveSpeechType();
            WaveSpeechSyllabicType = wavespeechStimulusType.GetWaveSpeechSyllabicType();
        }

        private void SpeechLogicInputChannel1Changed(InputChannel inputChannel)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker) (() => SpeechLogicInputChannel1Changed(inputChannel)));
                return;
            }

            // Playback buttons are shown only for a wave input channel.
            buttonPlay.Visible = inputChannel.IsWave();
            buttonStop.Visible = inputChannel.IsWave();
            buttonPause.Visible = inputChannel.IsWave();
        }

        /// <summary>
        /// Sets label colors and which controls are enabled for each playback state; a value other
        /// than stopped, playing or pausing throws.
        /// </summary>
        private void WaveLogicPlayStateChanged(PlayBackState playBackState )
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker) (() => WaveLogicPlayStateChanged(playBackState)));
                return;
            }

            switch (playBackState)
            {
                case PlayBackState.Stopped:

                    if (waveLogic.CurrentSpeechFragment != null && labels.ContainsKey(waveLogic.CurrentSpeechFragment))
                    {
                        // Despite its name, this is true when the active point already holds a
                        // word for the current fragment; only a fragment without one is reset to
                        // white here.
                        bool none =
                            activeSpeechPoint.SpeechWords.Any(
                                n => n.Word == waveLogic.CurrentSpeechFragment.Word &&
                                     n.FragmentIndex == waveLogic.CurrentSpeechFragment.Index);
                        if (!none)
                        {
                            labels[waveLogic.CurrentSpeechFragment].BackColor = Color.White;
                        }
                    }
                    comboBoxSyllabicType.Enabled = true;
                    comboBoxTrack.Enabled = true;
                    comboBoxCds.Enabled = true;
                    comboBoxType.Enabled = true;
                    buttonPlay.Enabled = true;
                    buttonPause.Enabled = false;
                    buttonStop.Enabled = false;
                    buttonPause.Image = Resources.Images.pause_24x24;
                    // The loop works on a copied array and leaves green and pink scored labels
                    // untouched.
                    foreach (
                        KeyValuePair<SpeechFragment, Label> pair in
                            labels.Where(
                                n =>
                                n.Value.BackColor != Color.LightGreen && n.Value.BackColor != Color.LightPink)
                                  .ToArray())
                    {
                        pair.Value.BackColor = Color.White;
                    }

                    break;
                case PlayBackState.Playing:

                    // Playback start picks up the current speech point again, the same as a reset,
                    // then rebuilds the labels and applies the playing color to the current
                    // fragment.
                    activeSpeechPoint.SpeechWordAdded -= UpdateLabelBackground;
                    activeSpeechPoint.SpeechWordScoreChanged -= UpdateLabelBackground;
                    activeSpeechPoint = speechLogic.CurrentSpeechPoint;
                    activeSpeechPoint.SpeechWordAdded += UpdateLabelBackground;
                    activeSpeechPoint.SpeechWordScoreChanged += UpdateLabelBackground;
                    UpdateLabels(speechTrack);
                    WaveLogicIsPlayingChanged(waveLogic.IsPlaying);

                    // Selection controls stay locked while playing or paused, so the track cannot
                    // change under the running playback.
                    comboBoxSyllabicType.Enabled = false;
                    comboBoxTrack.Enabled = false;
                    comboBoxCds.Enabled = false;
                    comboBoxType.Enabled = false;
                    buttonPlay.Enabled = false;
                    buttonPause.Enabled = true;
                    buttonStop.Enabled = true;
                    buttonPause.Image = Resources.Images.pause_24x24;

                    break;
                case PlayBackState.Pausing:
                    comboBoxSyllabicType.Enabled = false;
                    comboBoxTrack.Enabled = false;
                    comboBoxCds.Enabled = false;
                    comboBoxType.Enabled = false;
                    buttonPlay.Enabled = false;
                    buttonPause.Enabled = true;
                    buttonStop.Enabled = true;
                    // Only pausing uses the pause2 image; both other states set the normal pause
                    // image back.
                    buttonPause.Image = Resources.Images.pause2_24x24;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("playBackState");
            }
        }

        /// <summary>
        /// Finds the label by position: FragmentIndex indexes the dictionary's entries, which were
        /// added in fragment order. The word must also match, so FragmentIndex 2 with five labels
        /// recolors the third label only if its fragment has that word.
        /// </summary>
        private void UpdateLabelBackground(SpeechPoint sender,SpeechWord speechWord)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => UpdateLabelBackground(sender, speechWord)));
                return;
            }

            // An index past the last label, such as one from a different track, is ignored.
            if (speechWord.FragmentIndex>=labels.Count)
            {
                return;
            }
            SpeechFragment speech = labels.Keys.ElementAt(speechWord.FragmentIndex);
            if (speech.Word != speechWord.Word)
            {
                return;
            }

            Label l = labels.Values.ElementAt(speechWord.FragmentIndex);
            // A score of 3 shows light green; any other score shows light pink.
            l.BackColor = speechWord.Score == 3 ? Color.LightGreen : Color.LightPink;
        }
 
        private void WaveLogicSelectedSpechTrackChanged(SpeechTrack param)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker) (() => WaveLogicSelectedSpechTrackChanged(param)));
                return;
            }
            SpeechTrack = param;
        }

        private void WaveLogicSpeechCDChanged(SpeechCD param)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker) (() => WaveLogicSpeechCDChanged(param)));
                return;
            }
            SpeechCD = param;
        }

        /// <summary>
        /// Selecting a CD only informs waveLogic; the view's own CD and track list change when
        /// waveLogic raises SpeechCDChanged.
        /// </summary>
        private void ComboBoxCdsSelectedIndexChanged(object sender, EventArgs e)
        {
            waveLogic.SpeechCD = (SpeechCD)comboBoxCds.SelectedItem;
            // Focus moves from the combo box to its parent panel once the choice is made; the same
            // step follows the other combo handlers.
            comboBoxCds.Parent.Focus();
            
        }

        private void ComboBoxTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            // Type changes stay local: the setter filters the track list, and selecting its first
            // item is what informs waveLogic.
            WaveSpeechType = (WaveSpeechType)(EnumWrapper<WaveSpeechType>)comboBoxType.SelectedItem; 
            comboBoxType.Parent.Focus();
        }

        private void ComboBoxSyllabicTypeSelectedIndexChanged(object sender, EventArgs e)
        {
            WaveSpeechSyllabicType = (WaveSpeechSyllabicTypes)(EnumWrapper<WaveSpeechSyllabicTypes>)comboBoxSyllabicType.SelectedItem;
            comboBoxSyllabicType.Parent.Focus();
        }

        /// <summary>
        /// Lays the labels out in equal columns of about 100 pixels across the form width, or one
        /// full-width column for Unsynch. It is called directly from UpdateLabels with null
        /// arguments.
        /// </summary>
        private void PanelFragmentsResize(object sender, EventArgs e)
        {
            SuspendLayout();
            panelFragments.SuspendLayout();

            panelFragments.Width = Width-10;

            // Narrow widths keep the old label sizes; the guard also keeps the Unsynch divisor
            // positive.
            if(panelFragments.Width > 100)
            {
                // Example: width 432 leaves 410 usable pixels, giving 4 columns of 102 each; a
                // label is 100 wide plus 1-pixel margins on each side, so four fit per row.
                // Unsynch divides by the usable width itself and gets 1.
                int all = (panelFragments.Width - 22) /
                          (waveSpeechType == WaveSpeechType.Unsynch
                               ? panelFragments.Width - 22
                               : 100);
                if (all < 1)
                {
                    all = 1;
                }
                var s = (panelFragments.Width-22) / all;

                var size = new Size(s - 2,20);
                foreach (Label l in panelFragments.Controls)
                {
                    l.Size = size;
                    l.Margin = new Padding(1,2,1,3);
                }

            }
            panelFragments.ResumeLayout();
            ResumeLayout();

            if (lastSpeechFragment != null && labels.ContainsKey(lastSpeechFragment))
            {
                panelFragments.ScrollControlIntoView(labels[lastSpeechFragment]);
            }
        }

        /// <summary>
        /// Returns when nothing is selected (index -1, as after the list is cleared) or while the
        /// overlay is switching CDs. Otherwise the track is handed to waveLogic, and the labels
        /// follow only when waveLogic raises SelectedSpechTrackChanged.
        /// </summary>
        private void ComboBoxTrackSelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxTrack.SelectedIndex == -1 || applyingOverlay)
            {
                return;
            }
            SpeechTrack track = (SpeechTrack)comboBoxTrack.SelectedItem;
            waveLogic.SpeechTrack = track;
            comboBoxTrack.Parent.Focus();
        }

        /// <summary>
        /// Hovering over an entry in the open list already sets that track in waveLogic; -1 means
        /// no entry is under the pointer.
        /// </summary>
        private void ComboBoxTrackHoverItemChanged(int index)
        {
            if (index == -1)
            {
                return;
            }

            SpeechTrack track = (SpeechTrack) comboBoxTrack.Items[index];
            waveLogic.SpeechTrack = track;
        }

        /// <summary>
        /// Plays the fragment whose word is the clicked label's text.
        /// </summary>
        private void LabelClick(object sender, EventArgs e)
        {
            waveLogic.PlayFragment(((Label)sender).Text);
        }

        private void ButtonPlayClick(object sender, EventArgs e)
        {
            waveLogic.Play();
        }

        private void ButtonPauseClick(object sender, EventArgs e)
        {
            waveLogic.Pause();
        }

        private void ButtonStopClick(object sender, EventArgs e)
        {
            waveLogic.Stop();
        }

        /// <summary>
        /// Refills the track list with the CD's tracks that match both the chosen speech type and
        /// syllabic type.
        /// </summary>
        private void UpdateComboBoxSpeechTrack()
        {
            comboBoxTrack.Items.Clear();
            if (speechCD != null)
            {
                comboBoxTrack.Items.AddRange(speechCD.Tracks.Where(n => n.WaveSpeechSyllabicTypes == waveSpeechSyllabicType && n.WaveSpeechType == waveSpeechType).ToArray());
            }

            if (comboBoxTrack.Items.Count > 0)
            {
                // Selecting the first track fires the track handler, which sets it in waveLogic
                // unless the overlay is being applied.
                comboBoxTrack.SelectedIndex = 0;
                return;
            }
            // With no matching track, waveLogic's track is cleared, except during an overlay
            // switch.
            if (!applyingOverlay)
            {
                waveLogic.SpeechTrack = null;
            }
        }

        /// <summary>
        /// Replaces all labels: old ones are removed and disposed, then one label per fragment is
        /// created in track order with its score color. The layout pass is skipped when the track
        /// is null.
        /// </summary>
        private void UpdateLabels(SpeechTrack track)
        {
            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => UpdateLabels(track)));
                return;
            }

            SuspendLayout();
            panelFragments.SuspendLayout();
            panelFragments.Controls.Clear();
            foreach (Label oldLabel in labels.Values)
            {
                oldLabel.Dispose();
            }
            labels.Clear();
            if (track != null)
            {
                foreach (SpeechFragment speechSyllable in track.SpeechFragments)
                {
                    var l = new Label
                                {
                                    AutoSize = false,
                                    TextAlign = ContentAlignment.MiddleCenter,
                                    PaintType = Label.PaintTypes.Radial,
                                    BackColor = GetColor(speechSyllable,overlaySpeechPoint??activeSpeechPoint),
                                    BorderStyle = BorderStyle.FixedSingle,
                                    RoundCorners = Corners.Left | Corners.Right,
                                    Text = speechSyllable.Word
                                };
                    l.Click += LabelClick;
                    panelFragments.Controls.Add(l);
                    labels.Add(speechSyllable, l);
                }
                PanelFragmentsResize(null, null);
            }
            panelFragments.ResumeLayout();
            ResumeLayout();
        }

        private Color GetColor(SpeechFragment speechFragment, SpeechPoint speechPoint)
        {
           // Matches by the shown track's name and the fragment's word, not by fragment index; no
           // word means white, score 3 light green, any other score light pink.
           SpeechWord word = speechPoint.SpeechWords.FirstOrDefault(n=>n.Wordlist==speechTrack.Name && n.Word==speechFragment.Word);
            if(word==null)
            {
                return Color.White;
            }

            if (word.Score != 3)
            {
                return Color.LightPink;
            }
            return Color.LightGreen;
        }

        private void OnFormClosing(object sender, FormClosingEventArgs formClosingEventArgs)
        {
            // A user close is cancelled, so this instance stays available to be shown again; an
            // application exit or shutdown is let through.
            formClosingEventArgs.Cancel = formClosingEventArgs.CloseReason == CloseReason.UserClosing;
        }

        #region Implementation of IView

        /// <summary>
        /// Show and Hide go through ViewTools, Show with the Invoke helper and Hide with the
        /// BeginInvoke helper, so callers on any thread can use them.
        /// </summary>
        void IWavefilePresentationView.Show()
        {
            ViewTools.InvokeIfRequired(this, Show);
        }

        void IWavefilePresentationView.Hide()
        {
            ViewTools.BeginInvokeIfRequired(this, Hide);
        }

        #endregion
    }
}
