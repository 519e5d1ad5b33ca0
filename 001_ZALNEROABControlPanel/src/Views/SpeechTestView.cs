/*
 * Acts as a passive speech-test panel: a presenter pushes state in through write-only properties
 * and listens to events that report what the user did. Setters route their control updates through
 * ViewTools.BeginInvokeIfRequired with this control, and the HUD members forward to the embedded
 * head-up display. User actions reach listeners in two ways. Click events pass straight through to
 * the underlying buttons and check boxes. Value and selection changes become typed event arguments
 * in private handlers that SubscribeToEvents attaches once. The monitor and talkback level setters
 * detach those handlers around their own writes, so pushed values are not echoed back as user
 * input.
 */
using System;
using System.Collections.Generic;
using ZALNERO.ABControlPanel.Extensions;
using ZenveNo.UI.Extensions;

namespace ZALNERO.ABControlPanel.Views
{
    internal partial class SpeechTestView : global::ZenveNo.UI.GradientUserControl
        , IBasicTestView, ISpeechHudView, ISpeechStoreTypeView, IMonitorView
        , ITalkBackView, ITalkForwardView
        , IInputCalibrationLevelView
    {
        #region --> ISpeechHudView
        /// <summary>
        /// InitializeComponent must run first because SubscribeToEvents attaches handlers to the
        /// controls it creates. Designer defaults, such as the talkback value of 50, are therefore
        /// applied before any handler exists and raise no events.
        /// </summary>
        public SpeechTestView()
        {
            InitializeComponent();
            SubscribeToEvents();
        }

        #region MonitorView Implementation
        /// <summary>
        /// The handler is removed and re-added inside the same queued action as the write, so the
        /// new value does not raise MonitorLevelChanged. The int converts implicitly to the
        /// control's decimal Value.
        /// </summary>
        public int MonitorLevel
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () =>
                    {
                        numericUpDownMonitor.ValueChanged -= NumericUpDownMonitorOnValueChanged;
                        numericUpDownMonitor.Value = value;
                        numericUpDownMonitor.ValueChanged += NumericUpDownMonitorOnValueChanged;
                    });
            }
        }

        public int MonitorMinLevel
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => numericUpDownMonitor.Minimum = value);
            }
        }

        public int MonitorMaxLevel
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => numericUpDownMonitor.Maximum = value);
            }
        }

        public bool MonitorChannel1Enabled
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => checkBoxMonitorCh1.Enabled = value);
            }
        }

        /// <summary>
        /// The designer sets AutoCheck to false on both monitor check boxes, so a click does not
        /// toggle them; within this class their checked state changes only through these Active
        /// setters.
        /// </summary>
        public bool MonitorChannel1Active
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => checkBoxMonitorCh1.Checked = value);
            }
        }

        public bool MonitorChannel2Enabled
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => checkBoxMonitorCh2.Enabled = value);
            }
        }

        public bool MonitorChannel2Active
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => checkBoxMonitorCh2.Checked = value);
            }
        }

        /// <summary>
        /// This explicit interface event forwards subscriptions to the check box's Click. Listeners
        /// therefore receive the check box rather than this view as sender, with plain EventArgs.
        /// </summary>
        event EventHandler IMonitorView.MonitorChannel1Clicked
        {
            add { checkBoxMonitorCh1.Click += value; }
            remove { checkBoxMonitorCh1.Click -= value; }
        }

        event EventHandler IMonitorView.MonitorChannel2Clicked
        {
            add { checkBoxMonitorCh2.Click += value; }
            remove { checkBoxMonitorCh2.Click -= value; }
        }

        /// <summary>
        /// Raised by NumericUpDownMonitorOnValueChanged, and it reuses the talkback event-argument
        /// type to carry the level.
        /// </summary>
        public event EventHandler<TalkBackLevelChangedEventArgs> MonitorLevelChanged;
        #endregion

        #region ITalkBackView Implementation
        /// <summary>
        /// Uses the same detach-write-reattach pattern as MonitorLevel, so the pushed value does
        /// not raise TalkbackLevelChanged.
        /// </summary>
        public int TalkbackLevel
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () =>
                    {
                        numericUpDownTalkBack.ValueChanged -= NumericUpDownTalkBackOnValueChanged;
                        numericUpDownTalkBack.Value = value;
                        numericUpDownTalkBack.ValueChanged += NumericUpDownTalkBackOnValueChanged;
                    });
            }
        }

        public int TalkbackMinLevel
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => numericUpDownTalkBack.Minimum = value);
            }
        }

        public int TalkbackMaxLevel
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => numericUpDownTalkBack.Maximum = value);
            }
        }

        public bool TalkbackEnabled
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => checkBoxTalkBack.Enabled = value);
            }
        }

        /// <summary>
        /// AutoCheck is false on the talkback check box in the designer, so this setter is what
        /// changes its checked state.
        /// </summary>
        public bool TalkbackActive
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => checkBoxTalkBack.Checked = value);

            }
        }

        event EventHandler ITalkBackView.TalkbackClicked
        {
            add { checkBoxTalkBack.Click += value; }
            remove { checkBoxTalkBack.Click -= value; }
        }

        public event EventHandler<TalkBackLevelChangedEventArgs> TalkbackLevelChanged;
        #endregion

        #region ITalkForwardView Implementation
        /// <summary>
        /// Two queued updates keep the round button's checked state and its icon in step: true
        /// shows mic_chk_33x33 and false shows mic_33x33.
        /// </summary>
        public bool TalkForwardActive
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => buttonTalkForward.Checked = value);
                ViewTools.BeginInvokeIfRequired(this, () => buttonTalkForward.Image = value ? Views.Resources.Images.mic_chk_33x33 : Views.Resources.Images.mic_33x33);
            }
        }

        public bool TalkForwardEnabled
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => buttonTalkForward.Enabled = value);
            }
        }

        event EventHandler ITalkForwardView.TalkForwardClicked
        {
            add { buttonTalkForward.Click += value; }
            remove { buttonTalkForward.Click -= value; }
        }
        #endregion

        #region ISpeechStoreTypeView Implementation
        /// <summary>
        /// The handlers are detached and reattached on the calling thread, while the Checked write
        /// is queued through ViewTools.BeginInvokeIfRequired. A value outside the four listed cases
        /// queues nothing and leaves the current selection as it is. radioButtonMD1 maps to WR1 and
        /// radioButtonMD2 to WR2.
        /// </summary>
        public ProtocolExtensions.SpeechStoreType StoreType
        {            
            set
            {

                radioButtonSRT.CheckedChanged -= RadioButtonSrtOnCheckedChanged;
                radioButtonUCL.CheckedChanged -= RadioButtonUclOnCheckedChanged;
                radioButtonMD1.CheckedChanged -= RadioButtonWr1OnCheckedChanged;
                radioButtonMD2.CheckedChanged -= RadioButtonWr2OnCheckedChanged;

                switch (value)
                {
                    case ProtocolExtensions.SpeechStoreType.SRT:
                        ViewTools.BeginInvokeIfRequired(this, () => radioButtonSRT.Checked = true);
                        break;
                    case ProtocolExtensions.SpeechStoreType.UCL:
                        ViewTools.BeginInvokeIfRequired(this, () => radioButtonUCL.Checked = true);
                        break;
                    case ProtocolExtensions.SpeechStoreType.WR1:
                        ViewTools.BeginInvokeIfRequired(this, () => radioButtonMD1.Checked = true);
                        break;
                    case ProtocolExtensions.SpeechStoreType.WR2:
                        ViewTools.BeginInvokeIfRequired(this, () => radioButtonMD2.Checked = true);
                        break;
                }

                radioButtonSRT.CheckedChanged += RadioButtonSrtOnCheckedChanged;
                radioButtonUCL.CheckedChanged += RadioButtonUclOnCheckedChanged;
                radioButtonMD1.CheckedChanged += RadioButtonWr1OnCheckedChanged;
                radioButtonMD2.CheckedChanged += RadioButtonWr2OnCheckedChanged;
            }
        }

        public event EventHandler<SpeechStoreTypeChangedEventArgs> StoreTypeChanged;

        #endregion

        #region IInputCalibrationLevelView Implementation

        /// <summary>
        /// Assigning the list as DataSource replaces the combo box items.
        /// </summary>
        public IList<string> AvailableInputCalibrationControls
        {
            set { ViewTools.BeginInvokeIfRequired(this, () => comboBoxSelectedInputCalibrationControl.DataSource = value); }
        }

        public string SelectedInputCalibrationControl
        {
            // SelectedItem is matched against the items supplied through
            // AvailableInputCalibrationControls, so that list needs to be in place before this
            // value is set.
            set { ViewTools.BeginInvokeIfRequired(this, () => comboBoxSelectedInputCalibrationControl.SelectedItem = value); }
        }

        /// <summary>
        /// The double is truncated to an int before it reaches the control; for example, 12.7
        /// becomes 12 and -3.9 becomes -3.
        /// </summary>
        public double SelectedInputCalibrationMinLevel
        {
            set { ViewTools.BeginInvokeIfRequired(this, () => numericUpDownSelectedInputCalibrationLevel.Minimum = (int)value); }
        }

        public double SelectedInputCalibrationMaxLevel
        {
            set { ViewTools.BeginInvokeIfRequired(this, () => numericUpDownSelectedInputCalibrationLevel.Maximum = (int)value); }
        }

        /// <summary>
        /// Unlike the monitor and talkback setters, this one leaves
        /// NumericUpDownSelectedInputLevelOnValueChanged attached, so a pushed level can be
        /// reported back through SelectedInputCalibrationLevelChanged. It also truncates to int, so
        /// 40.9 is shown as 40.
        /// </summary>
        public double SelectedInputCalibrationLevel
        {
            set { ViewTools.BeginInvokeIfRequired(this, () => numericUpDownSelectedInputCalibrationLevel.Value = (int)value); }
        }

        public event EventHandler<SelectedInputCalibrationControlChangedEventArgs> SelectedInputCalibrationControlChanged;

        public event EventHandler<SelectedInputCalibrationLevelChanged> SelectedInputCalibrationLevelChanged;

        #endregion

        /// <summary>
        /// Called once from the constructor. The StoreType setter relies on these same four radio
        /// handlers being attached, so it can remove and restore them.
        /// </summary>
        private void SubscribeToEvents()
        {
            numericUpDownMonitor.ValueChanged += NumericUpDownMonitorOnValueChanged;
            numericUpDownTalkBack.ValueChanged += NumericUpDownTalkBackOnValueChanged;
            numericUpDownSelectedInputCalibrationLevel.ValueChanged += NumericUpDownSelectedInputLevelOnValueChanged;
            comboBoxSelectedInputCalibrationControl.SelectionChangeCommitted += ComboBoxSelectedInputOnSelectionChangeCommitted;
            radioButtonSRT.CheckedChanged += RadioButtonSrtOnCheckedChanged;
            radioButtonUCL.CheckedChanged += RadioButtonUclOnCheckedChanged;
            radioButtonMD1.CheckedChanged += RadioButtonWr1OnCheckedChanged;
            radioButtonMD2.CheckedChanged += RadioButtonWr2OnCheckedChanged;
        }

        /// <summary>
        /// Fires only while someone is subscribed. The selected item is cast to string: null passes
        /// through as null, and a non-string item would throw InvalidCastException.
        /// </summary>
        private void ComboBoxSelectedInputOnSelectionChangeCommitted(object sender, EventArgs eventArgs)
        {
            if (SelectedInputCalibrationControlChanged != null)
            {
                SelectedInputCalibrationControlChanged(this, new SelectedInputCalibrationControlChangedEventArgs { InputCalibrationControl = (string)comboBoxSelectedInputCalibrationControl.SelectedItem });
            }
        }

        /// <summary>
        /// Converts the control's decimal Value to double, so listeners get a double even though
        /// the setters write whole numbers.
        /// </summary>
        private void NumericUpDownSelectedInputLevelOnValueChanged(object sender, EventArgs eventArgs)
        {
            if (SelectedInputCalibrationLevelChanged != null)
            {
                SelectedInputCalibrationLevelChanged(this, new SelectedInputCalibrationLevelChanged { Level = (double)numericUpDownSelectedInputCalibrationLevel.Value });
            }
        }

        /// <summary>
        /// Each store type is raised only when its button becomes checked, not when a sibling's
        /// choice unchecks it.
        /// </summary>
        private void RadioButtonWr2OnCheckedChanged(object sender, EventArgs eventArgs)
        {
            if (StoreTypeChanged != null && radioButtonMD2.Checked)
            {
                StoreTypeChanged(
                    this,
                    new SpeechStoreTypeChangedEventArgs
                    {
                        StoreType = ProtocolExtensions.SpeechStoreType.WR2
                    });
            }
        }

        /// <summary>
        /// Reports WR1 for radioButtonMD1 under the same checked-only rule as the WR2 handler.
        /// </summary>
        private void RadioButtonWr1OnCheckedChanged(object sender, EventArgs eventArgs)
        {
            if (StoreTypeChanged != null && radioButtonMD1.Checked)
            {
                StoreTypeChanged(
                    this,
                    new SpeechStoreTypeChangedEventArgs
                    {
                        StoreType = ProtocolExtensions.SpeechStoreType.WR1
                    });
            }
        }

        private void RadioButtonUclOnCheckedChanged(object sender, EventArgs eventArgs)
        {
            if (StoreTypeChanged != null && radioButtonUCL.Checked)
            {
                StoreTypeChanged(
                    this,
                    new SpeechStoreTypeChangedEventArgs
                    {
                        StoreType = ProtocolExtensions.SpeechStoreType.UCL
                    });
            }
        }

        private void RadioButtonSrtOnCheckedChanged(object sender, EventArgs eventArgs)
        {
            if (StoreTypeChanged != null && radioButtonSRT.Checked)
            {
                StoreTypeChanged(
                    this,
                    new SpeechStoreTypeChangedEventArgs
                    {
                        StoreType = ProtocolExtensions.SpeechStoreType.SRT
                    });
            }
        }

        /// <summary>
        /// The decimal Value is cast to int, dropping any fraction; the designer's starting value
        /// of 50 would be reported as Level 50.
        /// </summary>
        private void NumericUpDownTalkBackOnValueChanged(object sender, EventArgs eventArgs)
        {
            if (TalkbackLevelChanged != null)
            {
                TalkbackLevelChanged(
                    this,
                    new TalkBackLevelChangedEventArgs
                    {
                        Level = (int)numericUpDownTalkBack.Value
                    });
            }
        }

        /// <summary>
        /// Applies the same int cast as the talkback handler, but raises MonitorLevelChanged
        /// instead.
        /// </summary>
        private void NumericUpDownMonitorOnValueChanged(object sender, EventArgs eventArgs)
        {
            if (MonitorLevelChanged != null)
            {
                MonitorLevelChanged(
                    this,
                    new TalkBackLevelChangedEventArgs
                    {
                        Level = (int)numericUpDownMonitor.Value
                    });
            }
        }

        /// <summary>
        /// Hands the test logic to the head-up display; this view keeps no reference of its own.
        /// </summary>
        public void Initialize(AUD.AUDLogic.TestLogic.TestLogicBase testLogicBase)
        {
            headUpDisplay.Initialize(testLogicBase);
        }

        /// <summary>
        /// Exposes the HUD's own center button so callers can wire it directly. Each read goes
        /// through to headUpDisplay.
        /// </summary>
        public global::ZALNERO.AUD.AUDHUD.CenterButton CenterButton
        {
            get { return headUpDisplay.CenterButton; }
        }

        public global::ZALNERO.AUD.AUDHUD.StoreButton StoreButton
        {
            get { return headUpDisplay.StoreButton; }
        }

        public bool InputOutputChannel1Enabled
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => headUpDisplay.InputOutputChannel1Enabled = value);
            }
        }

        public bool InputOutputChannel2Enabled
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => headUpDisplay.InputOutputChannel2Enabled = value);
            }
        }

        public double VuMeterLeftLevel
        {
            set
            {
                // Writes straight into the HUD's left VU meter value; the right meter setter below
                // mirrors it.
                ViewTools.BeginInvokeIfRequired(this, () => headUpDisplay.VUmeterLeft.Value = value);
            }
        }

        public double VuMeterRightLevel
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => headUpDisplay.VUmeterRight.Value = value);
            }
        }

        public bool ScoringEnabled
        {
            set
            {
                // Forwards to the HUD property under the name it has there, ScorringEnabled.
                ViewTools.BeginInvokeIfRequired(this, () => headUpDisplay.ScorringEnabled = value);
            }
        }

        public int WordCount
        { 
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => headUpDisplay.WordCount = value);
            }
        }

        public int Score
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => headUpDisplay.Score = value);
            }
        }
        #endregion

        #region IBasicTestView Implementation
        /// <summary>
        /// Forwarded to the round button's Click. The button's checked look is driven separately by
        /// ExtendedRangeActive.
        /// </summary>
        event EventHandler IBasicTestView.ExtendedRangeClicked
        {
            add { buttonExtendedRange.Click += value; }
            remove { buttonExtendedRange.Click -= value; }
        }

        event EventHandler IBasicTestView.SynchronizeChannelsClicked
        {
            add { buttonSynchronize.Click += value; }
            remove { buttonSynchronize.Click -= value; }
        }

        event EventHandler IBasicTestView.IntensityStepSizeClicked
        {
            add { buttonStepSize.Click += value; }
            remove { buttonStepSize.Click -= value; }
        }

        /// <summary>
        /// As with talk-forward, the checked state and its icon are queued as two updates: true
        /// shows _20db_chk_33x33 and false shows _20db_33x33.
        /// </summary>
        public bool ExtendedRangeActive
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => buttonExtendedRange.Checked = value);
                ViewTools.BeginInvokeIfRequired(this, () => buttonExtendedRange.Image = value ? Views.Resources.Images._20db_chk_33x33 : Views.Resources.Images._20db_33x33);
            }
        }

        public bool ExtendedRangeEnabled
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => buttonExtendedRange.Enabled = value);
            }
        }

        public bool ChannelsSynchronizable
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => buttonSynchronize.Enabled = value);
            }
        }

        /// <summary>
        /// True shows Lock_white_24x24 and false shows Unlock_24x24. The designer starts the button
        /// with the lock image, and AutoCheck is off, so this setter alone changes its checked
        /// state.
        /// </summary>
        public bool ChannelsSynchronized
        {
            set
            {
                ViewTools.BeginInvokeIfRequired(this, () => buttonSynchronize.Checked = value);
                ViewTools.BeginInvokeIfRequired(this, () => buttonSynchronize.Image = value ? Views.Resources.Images.Lock_white_24x24 : Views.Resources.Images.Unlock_24x24);
            }
        }

        /// <summary>
        /// Only the button image changes here; the step-size check box's checked state is
        /// untouched. An enum value other than the three listed leaves the current image in place,
        /// and the designer starts with toggle_1_24x24.
        /// </summary>
        public AUD.AUDCommon.Enums.IntensitySteps IntensityStepSize
        {
            set
            {
                switch (value)
                {
                    case AUD.AUDCommon.Enums.IntensitySteps.One_dB:
                        ViewTools.BeginInvokeIfRequired(this, () => buttonStepSize.Image = Views.Resources.Images.toggle_1_24x24);
                        break;
                    case AUD.AUDCommon.Enums.IntensitySteps.Two_dB:
                        ViewTools.BeginInvokeIfRequired(this, () => buttonStepSize.Image = Views.Resources.Images.toggle_2_24x24);
                        break;
                    case AUD.AUDCommon.Enums.IntensitySteps.Five_dB:
                        ViewTools.BeginInvokeIfRequired(this, () => buttonStepSize.Image = Views.Resources.Images.toggle_5_24x24);
                        break;
                }
            }
        }
        #endregion
    }
}
