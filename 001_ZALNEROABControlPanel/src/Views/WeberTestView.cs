/*
 * A user control for a test screen that wraps a head-up display plus toggle buttons and monitor
 * and talkback level controls, exposed to callers through several view interfaces. Click events of
 * those interfaces are wired straight onto the underlying controls, while state is pushed in
 * through write-only properties that marshal each control update with BeginInvokeIfRequired. The
 * two numeric up-downs raise level-changed events when their value changes, and the level setters
 * detach those handlers while writing, so only changes not made through the setters are reported.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZenveNo.UI;
using ZALNERO.AUD.AUDHUD;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZALNERO.AUD.AUDCommon;
using ZALNERO.AUD.AUDCommon.Enums;
using CheckBox = ZenveNo.UI.CheckBox;
using Label = ZenveNo.UI.Label;
using Panel = ZenveNo.UI.Panel;
using NumericUpDown = ZenveNo.UI.NumericUpDown;

namespace ZALNERO.ABControlPanel.Views
{
    internal class WeberTestView : GradientUserControl, IBasicTestView, IToneHudView, IMonitorView, ITalkBackView, ITalkForwardView
    {
        #region Attributes
        private IContainer components;
        private HeadUpDisplay headUpDisplay;
        private Panel panel1;
        private CheckBox buttonSynchronize;
        private RoundButton buttonTalkForward;
        private RoundButton buttonExtendedRange;
        private Panel panel3;
        private CheckBox buttonStepSize;
        private Label label2;
        private NumericUpDown numericUpDownMonitor;
        private CheckBox checkBoxMonitorCh2;
        private CheckBox checkBoxMonitorCh1;
        private Panel panel2;
        private Panel panel4;
        private CheckBox checkBoxTalkBack;
        private NumericUpDown numericUpDownTalkBack;
        #endregion
        #region Initialization
        public WeberTestView()
        {
            InitializeComponent();
            // Handlers are attached only after InitializeComponent, so the designer's initial
            // talkback Value of 50 raises no TalkbackLevelChanged.
            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            numericUpDownMonitor.ValueChanged += NumericUpDownMonitorOnValueChanged;
            numericUpDownTalkBack.ValueChanged += NumericUpDownTalkBackOnValueChanged;
        }

        /// <summary>
        /// Reports the talkback up-down's value converted to int; with no subscribers nothing is
        /// raised.
        /// </summary>
        private void NumericUpDownTalkBackOnValueChanged(object sender, EventArgs eventArgs)
        {
            if(TalkbackLevelChanged != null)
            {
                var talkbackLevelChangedEventArgs = new TalkBackLevelChangedEventArgs {Level = (int)numericUpDownTalkBack.Value};
                TalkbackLevelChanged(this, talkbackLevelChangedEventArgs );
            }
        }
        /// <summary>
        /// The monitor level is reported with the same TalkBackLevelChangedEventArgs type that
        /// talkback uses.
        /// </summary>
        private void NumericUpDownMonitorOnValueChanged(object sender, EventArgs eventArgs)
        {
            if (MonitorLevelChanged != null)
            {
                var talkbackLevelChangedEventArgs = new TalkBackLevelChangedEventArgs { Level = (int)numericUpDownMonitor.Value };
                MonitorLevelChanged(this, talkbackLevelChangedEventArgs);
            }
        }
        /// <summary>
        /// Passes the test logic straight to the head-up display; the view keeps no reference to
        /// it.
        /// </summary>
        public void Initialize(TestLogicBase testLogicBase)
        {
            headUpDisplay.Initialize(testLogicBase);
        }
        #endregion
        #region IToneHudView
        /// <summary>
        /// The display's own button objects are returned, so callers work with them directly rather
        /// than through this view.
        /// </summary>
        public CenterButton CenterButton
        {
            get { return headUpDisplay.CenterButton; }
        }
        public StoreButton StoreButton
        {
            get { return headUpDisplay.StoreButton; }
        }
        /// <summary>
        /// Unlike the properties below, these pass-throughs write to the display on the calling
        /// thread, without BeginInvokeIfRequired.
        /// </summary>
        public int Frequency { set { headUpDisplay.Frequency = value; } }
        public bool ReverseArrows { set { headUpDisplay.ReverseArrows = value; } }
        public bool IgnoreMouseOverToneSwitch { set { headUpDisplay.IgnoreMouseOverToneSwitch = value; } }
        #endregion
        #region IBasicTestView
        /// <summary>
        /// The handler is added to the button's own Click event, so the sender it receives is the
        /// button, not this view.
        /// </summary>
        event EventHandler IBasicTestView.ExtendedRangeClicked
        {
            add { buttonExtendedRange.Click+= value; }
            remove { buttonExtendedRange.Click-=value; }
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
        /// The checked state and the matching image are queued as two separate updates, both chosen
        /// from the same value.
        /// </summary>
        public bool ExtendedRangeActive
        {
            set
            {
                this.BeginInvokeIfRequired(() => { buttonExtendedRange.Checked = value; });
                this.BeginInvokeIfRequired(() => { buttonExtendedRange.Image = value ? Resources.Images._20db_chk_33x33 : Resources.Images._20db_33x33; });
            }
        }
        public bool ExtendedRangeEnabled
        {
            set { this.BeginInvokeIfRequired(() => { buttonExtendedRange.Enabled = value; }); }
        }
        /// <summary>
        /// The designer sets AutoCheck to false on the check boxes, so a click does not toggle
        /// them; their checked state changes only through setters such as ChannelsSynchronized.
        /// </summary>
        public bool ChannelsSynchronizable
        {
            set { this.BeginInvokeIfRequired(() => { buttonSynchronize.Enabled = value; }); }
        }
        public bool ChannelsSynchronized
        {
            set
            {
                this.BeginInvokeIfRequired(() => { buttonSynchronize.Checked = value; });
                this.BeginInvokeIfRequired(() => { buttonSynchronize.Image = value ? Resources.Images.Lock_white_24x24 : Resources.Images.Unlock_24x24; });
            }
        }
        /// <summary>
        /// Only One_dB, Two_dB and Five_dB swap the button image; any other value leaves the
        /// current image in place.
        /// </summary>
        public IntensitySteps IntensityStepSize
        {
            set
            {
                switch (value)
                {
                    case IntensitySteps.One_dB:
                        this.BeginInvokeIfRequired(() => { buttonStepSize.Image = Resources.Images.toggle_1_24x24; });
                        break;
                    case IntensitySteps.Two_dB:
                        this.BeginInvokeIfRequired(() => { buttonStepSize.Image = Resources.Images.toggle_2_24x24; });
                        break;
                    case IntensitySteps.Five_dB:
                        this.BeginInvokeIfRequired(() => { buttonStepSize.Image = Resources.Images.toggle_5_24x24;});
                        break;
                }
            }
        }
        #endregion
        #region IMonitorView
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
        public event EventHandler<TalkBackLevelChangedEventArgs> MonitorLevelChanged;
        public int MonitorLevel
        {
            set {
                this.BeginInvokeIfRequired(() =>
                {
                    // Detaching the handler keeps this write from raising MonitorLevelChanged back
                    // to whoever set the level.
                    numericUpDownMonitor.ValueChanged -= NumericUpDownMonitorOnValueChanged;
                    // The finally block re-attaches the handler even if the assignment throws, so
                    // later user changes are still reported.
                    try { numericUpDownMonitor.Value = value; }
                    finally { numericUpDownMonitor.ValueChanged += NumericUpDownMonitorOnValueChanged; }
                });
            }
        }
        /// <summary>
        /// The limits are set through separate queued updates, independent of the value written by
        /// MonitorLevel.
        /// </summary>
        public int MonitorMinLevel { set { this.BeginInvokeIfRequired(() => { numericUpDownMonitor.Minimum = value; }); } }
        public int MonitorMaxLevel { set { this.BeginInvokeIfRequired(() => { numericUpDownMonitor.Maximum = value; }); } }
        public bool MonitorChannel1Enabled { set { this.BeginInvokeIfRequired(() => { checkBoxMonitorCh1.Enabled = value; }); } }
        public bool MonitorChannel1Active { set { this.BeginInvokeIfRequired(() => { checkBoxMonitorCh1.Checked = value; }); } }
        public bool MonitorChannel2Enabled { set { this.BeginInvokeIfRequired(() => { checkBoxMonitorCh2.Enabled = value; }); } }
        public bool MonitorChannel2Active { set { this.BeginInvokeIfRequired(() => { checkBoxMonitorCh2.Checked = value; }); } }
        #endregion
        #region ITalkbackView
        event EventHandler ITalkBackView.TalkbackClicked
        {
            add { checkBoxTalkBack.Click += value; }
            remove { checkBoxTalkBack.Click -= value; }
        }
        public event EventHandler<TalkBackLevelChangedEventArgs> TalkbackLevelChanged;
        public int TalkbackLevel
        {
            set
            {
                this.BeginInvokeIfRequired(() =>
                {
                    // Same detach-and-restore pattern as MonitorLevel, so a programmatic write
                    // raises no TalkbackLevelChanged.
                    numericUpDownTalkBack.ValueChanged -= NumericUpDownTalkBackOnValueChanged;
                    try { numericUpDownTalkBack.Value = value; }
                    finally { numericUpDownTalkBack.ValueChanged += NumericUpDownTalkBackOnValueChanged; }
                });
            }
        }
        public int TalkbackMinLevel { set { this.BeginInvokeIfRequired(() => { numericUpDownTalkBack.Minimum = value; }); } }
        public int TalkbackMaxLevel { set { this.BeginInvokeIfRequired(() => { numericUpDownTalkBack.Maximum = value; }); } }
        public bool TalkbackEnabled { set { this.BeginInvokeIfRequired(() => { checkBoxTalkBack.Enabled = value; }); } }
        public bool TalkbackActive { set { this.BeginInvokeIfRequired(() => { checkBoxTalkBack.Checked = value; }); } }
        #endregion
        #region ITalkforwardView
        /// <summary>
        /// As with the other click events, the handler receives the round button as sender.
        /// </summary>
        event EventHandler ITalkForwardView.TalkForwardClicked
        {
            add { buttonTalkForward.Click += value; }
            remove { buttonTalkForward.Click -= value; }
        }
        public bool TalkForwardActive
        {
            set
            {
                // The microphone image marked as checked is shown while talk forward is active,
                // the plain one otherwise.
                this.BeginInvokeIfRequired(() => { buttonTalkForward.Checked = value; });
                this.BeginInvokeIfRequired(() => { buttonTalkForward.Image = value ? Resources.Images.mic_chk_33x33 : Resources.Images.mic_33x33; });
            }
        }
        public bool TalkForwardEnabled
        {
            set { this.BeginInvokeIfRequired(() => { buttonTalkForward.Enabled = value; }); }
        }
        #endregion
        #region IDisposable
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the component container; the child controls are
            // disposed by the base class.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion
        #region Component Designer generated code
        /// <summary>
        ///   Required method for Designer support - do not modify
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof (WeberTestView));
            this.headUpDisplay = new ZALNERO.AUD.AUDHUD.HeadUpDisplay();
            this.panel1 = new ZenveNo.UI.Panel();
            this.buttonStepSize = new ZenveNo.UI.CheckBox();
            this.buttonSynchronize = new ZenveNo.UI.CheckBox();
            this.buttonTalkForward = new ZenveNo.UI.RoundButton();
            this.buttonExtendedRange = new ZenveNo.UI.RoundButton();
            this.panel3 = new ZenveNo.UI.Panel();
            this.label2 = new ZenveNo.UI.Label();
            this.numericUpDownMonitor = new ZenveNo.UI.NumericUpDown();
            this.checkBoxMonitorCh2 = new ZenveNo.UI.CheckBox();
            this.checkBoxMonitorCh1 = new ZenveNo.UI.CheckBox();
            this.panel2 = new ZenveNo.UI.Panel();
            this.panel4 = new ZenveNo.UI.Panel();
            this.checkBoxTalkBack = new ZenveNo.UI.CheckBox();
            this.numericUpDownTalkBack = new ZenveNo.UI.NumericUpDown();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // headUpDisplay
            // 
            this.headUpDisplay.BackColor = System.Drawing.Color.Transparent;
            this.headUpDisplay.DescriptionCenter = "Frequency";
            this.headUpDisplay.DisableIncorrectButton = false;
            this.headUpDisplay.Frequency = 1000;
            this.headUpDisplay.IgnoreMouseOverToneSwitch = true;
            this.headUpDisplay.InputOutputChannel1Enabled = true;
            this.headUpDisplay.InputOutputChannel2Enabled = true;
            this.headUpDisplay.LevelLeft = 30;
            this.headUpDisplay.LevelRight = 0;
            resources.ApplyResources(this.headUpDisplay, "headUpDisplay");
            this.headUpDisplay.Name = "headUpDisplay";
            this.headUpDisplay.QuickSinAided = false;
            this.headUpDisplay.ReverseArrows = false;
            this.headUpDisplay.Score = 0;
            this.headUpDisplay.ScorringEnabled = false;
            this.headUpDisplay.Style = ZALNERO.AUD.AUDHUD.DisplayStyle.Relative;
            this.headUpDisplay.WordCount = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel1.Controls.Add(this.buttonStepSize);
            this.panel1.Controls.Add(this.buttonSynchronize);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.RoundCorners = ZenveNo.UI.Corners.Right;
            // 
            // buttonStepSize
            // 
            resources.ApplyResources(this.buttonStepSize, "buttonStepSize");
            this.buttonStepSize.AutoCheck = false;
            this.buttonStepSize.ForeColor = System.Drawing.Color.White;
            this.buttonStepSize.Image = ZALNERO.ABControlPanel.Views.Resources.Images.toggle_1_24x24;
            this.buttonStepSize.Name = "buttonStepSize";
            this.buttonStepSize.UseVisualStyleBackColor = false;
            // 
            // buttonSynchronize
            // 
            resources.ApplyResources(this.buttonSynchronize, "buttonSynchronize");
            this.buttonSynchronize.AutoCheck = false;
            this.buttonSynchronize.ForeColor = System.Drawing.Color.White;
            this.buttonSynchronize.Image = ZALNERO.ABControlPanel.Views.Resources.Images.Lock_white_24x24;
            this.buttonSynchronize.Name = "buttonSynchronize";
            this.buttonSynchronize.UseVisualStyleBackColor = false;
            // 
            // buttonTalkForward
            // 
            this.buttonTalkForward.Checked = false;
            this.buttonTalkForward.Image = ZALNERO.ABControlPanel.Views.Resources.Images.mic_33x33;
            this.buttonTalkForward.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.buttonTalkForward, "buttonTalkForward");
            this.buttonTalkForward.Name = "buttonTalkForward";
            this.buttonTalkForward.UseVisualStyleBackColor = false;
            // 
            // buttonExtendedRange
            // 
            this.buttonExtendedRange.Checked = false;
            this.buttonExtendedRange.Image = ZALNERO.ABControlPanel.Views.Resources.Images._20db_33x33;
            this.buttonExtendedRange.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.buttonExtendedRange, "buttonExtendedRange");
            this.buttonExtendedRange.Name = "buttonExtendedRange";
            this.buttonExtendedRange.UseVisualStyleBackColor = false;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.headUpDisplay);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.label2.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // numericUpDownMonitor
            // 
            this.numericUpDownMonitor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numericUpDownMonitor, "numericUpDownMonitor");
            this.numericUpDownMonitor.ForeColor = System.Drawing.Color.White;
            this.numericUpDownMonitor.IsOff = false;
            this.numericUpDownMonitor.Name = "numericUpDownMonitor";
            // 
            // checkBoxMonitorCh2
            // 
            resources.ApplyResources(this.checkBoxMonitorCh2, "checkBoxMonitorCh2");
            this.checkBoxMonitorCh2.AutoCheck = false;
            this.checkBoxMonitorCh2.ForeColor = System.Drawing.Color.White;
            this.checkBoxMonitorCh2.Name = "checkBoxMonitorCh2";
            this.checkBoxMonitorCh2.UseVisualStyleBackColor = true;
            // 
            // checkBoxMonitorCh1
            // 
            resources.ApplyResources(this.checkBoxMonitorCh1, "checkBoxMonitorCh1");
            this.checkBoxMonitorCh1.AutoCheck = false;
            this.checkBoxMonitorCh1.ForeColor = System.Drawing.Color.White;
            this.checkBoxMonitorCh1.Name = "checkBoxMonitorCh1";
            this.checkBoxMonitorCh1.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.checkBoxMonitorCh1);
            this.panel2.Controls.Add(this.checkBoxMonitorCh2);
            this.panel2.Controls.Add(this.numericUpDownMonitor);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            this.panel2.RoundCorners = ZenveNo.UI.Corners.Right;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel4.Controls.Add(this.checkBoxTalkBack);
            this.panel4.Controls.Add(this.numericUpDownTalkBack);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            this.panel4.RoundCorners = ZenveNo.UI.Corners.Right;
            // 
            // checkBoxTalkBack
            // 
            resources.ApplyResources(this.checkBoxTalkBack, "checkBoxTalkBack");
            this.checkBoxTalkBack.AutoCheck = false;
            this.checkBoxTalkBack.ForeColor = System.Drawing.Color.White;
            this.checkBoxTalkBack.Name = "checkBoxTalkBack";
            this.checkBoxTalkBack.UseVisualStyleBackColor = true;
            // 
            // numericUpDownTalkBack
            // 
            this.numericUpDownTalkBack.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numericUpDownTalkBack, "numericUpDownTalkBack");
            this.numericUpDownTalkBack.ForeColor = System.Drawing.Color.White;
            this.numericUpDownTalkBack.IsOff = false;
            this.numericUpDownTalkBack.Maximum = ((long)(120));
            this.numericUpDownTalkBack.Name = "numericUpDownTalkBack";
            this.numericUpDownTalkBack.Value = ((long)(50));
            // 
            // WeberTestView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.buttonTalkForward);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonExtendedRange);
            this.MaximumSize = new System.Drawing.Size(957, 240);
            this.MinimumSize = new System.Drawing.Size(957, 240);
            this.Name = "WeberTestView";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
