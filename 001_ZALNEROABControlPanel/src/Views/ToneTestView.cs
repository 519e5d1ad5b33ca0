/*
 * Exposes a set of custom controls around a head-up display through the view interfaces used by
 * test logic, so the logic can drive the tone test screen and listen to it. Going out, control
 * clicks are forwarded as interface events, and level or store type changes are raised again as
 * typed events. Coming in, the logic's setters update controls through
 * ViewTools.BeginInvokeIfRequired, which runs the update at once on the UI thread or posts it
 * there from any other thread. The level setters detach their own change handler while they write,
 * so values pushed in by the logic are not reported back as user edits.
 */
using System;
using System.Windows.Forms;
using ZALNERO.ABControlPanel.Views.Resources;
using ZALNERO.AUD.AUDCommon;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZenveNo.UI;

namespace ZALNERO.ABControlPanel.Views
{
	using Images = Resources.Images;

	partial class ToneTestView : GradientUserControl, IBasicTestView, IToneHudView, IToneStoreTypeView, IMonitorView, ITalkBackView, ITalkForwardView
	{
		public ToneTestView()
		{
			// InitializeComponent must run first, because SubscribeToEvents attaches handlers to
			// controls that it creates.
			InitializeComponent();
			SubscribeToEvents();
		}

		/// <summary>
		/// These handlers are the same delegates that the MonitorLevel, TalkbackLevel and StoreType
		/// setters detach and reattach, so the method names here and there must stay in step.
		/// </summary>
		private void SubscribeToEvents()
		{
			this.numericUpDownMonitor.ValueChanged += this.NumericUpDownMonitorOnValueChanged;
			this.numericUpDownTalkBack.ValueChanged += this.NumericUpDownTalkBackOnValueChanged;
			this.radioButtonAIR.CheckedChanged += this.RadioButtonHlOnCheckedChanged;
			this.radioButtonMCL.CheckedChanged += this.RadioButtonMclOnCheckedChanged;
			this.radioButtonUCL.CheckedChanged += this.RadioButtonUclOnCheckedChanged;
		}

		/// <summary>
		/// Each store type is raised only when its button becomes checked, not when a sibling's
		/// choice unchecks it.
		/// </summary>
		private void RadioButtonUclOnCheckedChanged(object sender, EventArgs eventArgs)
		{
			if (StoreTypeChanged != null && radioButtonUCL.Checked)
			{
				StoreTypeChanged(this, new ToneStoreTypeChangedEventArgs {StoreType = ToneStoreType.UserControlledLevel});
			}
		}

		/// <summary>
		/// Radio buttons that share a container uncheck each other, so one user choice fires
		/// CheckedChanged on two buttons. The Checked guard lets only the newly selected button
		/// raise StoreTypeChanged.
		/// </summary>
		private void RadioButtonMclOnCheckedChanged(object sender, EventArgs eventArgs)
		{
			if (StoreTypeChanged != null && radioButtonMCL.Checked)
			{
				StoreTypeChanged(this, new ToneStoreTypeChangedEventArgs {StoreType = ToneStoreType.MostComfortableLevel});
			}
		}

		/// <summary>
		/// The AIR button maps to AudibleIntensityReference.
		/// </summary>
		private void RadioButtonHlOnCheckedChanged(object sender, EventArgs eventArgs)
		{
			if (StoreTypeChanged != null && radioButtonAIR.Checked)
			{
				StoreTypeChanged(this, new ToneStoreTypeChangedEventArgs { StoreType = ToneStoreType.AudibleIntensityReference});
			}
		}

		private void NumericUpDownTalkBackOnValueChanged(object sender, EventArgs eventArgs)
		{
			if (TalkbackLevelChanged != null)
			{
				// The control value is cast to int. Nothing is raised when there are no
				// subscribers.
				TalkbackLevelChanged(this, new TalkBackLevelChangedEventArgs { Level = (int)this.numericUpDownTalkBack.Value });
			}
		}

		private void NumericUpDownMonitorOnValueChanged(object sender, EventArgs eventArgs)
		{
			if (MonitorLevelChanged != null)
			{
				// The monitor level travels in TalkBackLevelChangedEventArgs, the same type as
				// talkback, so subscribers can only tell the two apart by which event fired.
				MonitorLevelChanged(this, new TalkBackLevelChangedEventArgs { Level = (int)this.numericUpDownMonitor.Value });
			}
		}

		public void Initialize(TestLogicBase testLogicBase)
		{
			// The view keeps no reference to the test logic; only the head-up display receives it.
			this.headUpDisplay.Initialize(testLogicBase);
		}

		/// <summary>
		/// Returns the display's own button objects, so callers subscribe to them directly.
		/// </summary>
		public ZALNERO.AUD.AUDHUD.CenterButton CenterButton { get { return this.headUpDisplay.CenterButton; } }
		public ZALNERO.AUD.AUDHUD.StoreButton StoreButton { get { return this.headUpDisplay.StoreButton; } }
		/// <summary>
		/// Unlike the setters further down, these write to the display on the calling thread,
		/// without BeginInvokeIfRequired.
		/// </summary>
		public int Frequency { set { this.headUpDisplay.Frequency = value; } }
		public bool ReverseArrows
		{
			set
			{
				this.headUpDisplay.ReverseArrows = value;
			}
		}
		public bool IgnoreMouseOverToneSwitch
		{
			set { this.headUpDisplay.IgnoreMouseOverToneSwitch = value; }
		}

		/// <summary>
		/// The add and remove accessors pass subscriptions straight to the button's Click event.
		/// The view stores no delegate, and handlers receive the button, not the view, as sender.
		/// </summary>
		event EventHandler IBasicTestView.ExtendedRangeClicked
		{
			add { this.buttonExtendedRange.Click += value; }
			remove { this.buttonExtendedRange.Click -= value; }
		}
		event EventHandler IBasicTestView.SynchronizeChannelsClicked
		{
			add { this.buttonSynchronize.Click += value; }
			remove { this.buttonSynchronize.Click -= value; }
		}
		event EventHandler IBasicTestView.IntensityStepSizeClicked
		{
			add { this.buttonStepSize.Click += value; }
			remove { this.buttonStepSize.Click -= value; }
		}

		public bool ExtendedRangeActive
		{
			set
			{
                // Off the UI thread, the two updates are posted separately and run in the order
                // they were queued, so the checked state and the checked image change together.
                ViewTools.BeginInvokeIfRequired(this, () => this.buttonExtendedRange.Checked = value );
                ViewTools.BeginInvokeIfRequired(this, () => this.buttonExtendedRange.Image = (value? Images._20db_chk_33x33 : Images._20db_33x33 ));
			}
		}
		public bool ExtendedRangeEnabled
		{
			set 
			{
                ViewTools.BeginInvokeIfRequired(this, () => this.buttonExtendedRange.Enabled = value );
			}
		}
		public bool ChannelsSynchronizable { set { ViewTools.BeginInvokeIfRequired(this, () => this.buttonSynchronize.Enabled = value ); } }
		public bool ChannelsSynchronized
		{
			set
			{
                ViewTools.BeginInvokeIfRequired(this, () => this.buttonSynchronize.Checked = value );
                // Checked shows the lock image and unchecked shows the unlock image.
                ViewTools.BeginInvokeIfRequired(this, () => this.buttonSynchronize.Image = (value ? Images.Lock_white_24x24 : Images.Unlock_24x24 ));
			}
		}

		public IntensitySteps IntensityStepSize
        {
            set
            {
                // The step size itself is not stored; only the button image shows it. Values
                // outside the three listed cases leave the image unchanged.
                switch (value)
                {
                    case IntensitySteps.One_dB:
                        ViewTools.BeginInvokeIfRequired(this, () => this.buttonStepSize.Image = (Images.toggle_1_24x24));
                        break;
                    case IntensitySteps.Two_dB:
                        ViewTools.BeginInvokeIfRequired(this, () => this.buttonStepSize.Image = (Images.toggle_2_24x24));
                        break;
                    case IntensitySteps.Five_dB:
                        ViewTools.BeginInvokeIfRequired(this, () => this.buttonStepSize.Image = (Images.toggle_5_24x24));
                        break;
                    default:
                        break;
                }
            }
        }

		/// <summary>
		/// The designer sets AutoCheck to false on these check boxes, so a click does not toggle
		/// them. Their checked state changes only through MonitorChannel1Active and
		/// MonitorChannel2Active.
		/// </summary>
		event EventHandler IMonitorView.MonitorChannel1Clicked
		{
			add { this.checkBoxMonitorCh1.Click += value; }
			remove { this.checkBoxMonitorCh1.Click -= value; }
		}

		event EventHandler IMonitorView.MonitorChannel2Clicked
		{
			add { this.checkBoxMonitorCh2.Click += value; }
			remove { this.checkBoxMonitorCh2.Click -= value; }
		}

		/// <summary>
		/// This event is raised only from the control's own ValueChanged handler, because the
		/// MonitorLevel setter suppresses it.
		/// </summary>
		public event EventHandler<TalkBackLevelChangedEventArgs> MonitorLevelChanged;
		public int MonitorLevel
		{
			set
			{
				// The handler is detached around the set, on the UI thread where the set runs, so
				// that a level pushed in by the logic is not raised back as MonitorLevelChanged.
                ViewTools.BeginInvokeIfRequired(this, () =>
                    {
                        this.numericUpDownMonitor.ValueChanged -= this.NumericUpDownMonitorOnValueChanged;
                        this.numericUpDownMonitor.Value = value;
                        this.numericUpDownMonitor.ValueChanged += this.NumericUpDownMonitorOnValueChanged;
                    });
			}
		}
		public int MonitorMinLevel
		{
			set { ViewTools.BeginInvokeIfRequired(this, () => this.numericUpDownMonitor.Minimum = value); }
		}
		public int MonitorMaxLevel
		{
			set { ViewTools.BeginInvokeIfRequired(this, () => this.numericUpDownMonitor.Maximum = value); }
		}
		public bool MonitorChannel1Enabled
		{
			set { ViewTools.BeginInvokeIfRequired(this, () => this.checkBoxMonitorCh1.Enabled = value); }
		}
		public bool MonitorChannel1Active
		{
			set { ViewTools.BeginInvokeIfRequired(this, () => this.checkBoxMonitorCh1.Checked = value); }
		}
		public bool MonitorChannel2Enabled
		{
			set { ViewTools.BeginInvokeIfRequired(this, () => this.checkBoxMonitorCh2.Enabled = value); }
		}
		public bool MonitorChannel2Active
		{
			set { ViewTools.BeginInvokeIfRequired(this, () => this.checkBoxMonitorCh2.Checked = value); }
		}

		/// <summary>
		/// The talkback check box also has AutoCheck set to false, so TalkbackActive alone sets its
		/// checked state.
		/// </summary>
		event EventHandler ITalkBackView.TalkbackClicked
		{
			add { this.checkBoxTalkBack.Click += value; }
			remove { this.checkBoxTalkBack.Click -= value; }
		}

		public event EventHandler<TalkBackLevelChangedEventArgs> TalkbackLevelChanged;
		public int TalkbackLevel
		{
			set
			{
				// The handler is detached around the set, on the UI thread where the set runs, so
				// that a level pushed in by the logic is not raised back as TalkbackLevelChanged.
                ViewTools.BeginInvokeIfRequired(this, () =>
                    {
                        this.numericUpDownTalkBack.ValueChanged -= this.NumericUpDownTalkBackOnValueChanged;
                        this.numericUpDownTalkBack.Value = value;
                        this.numericUpDownTalkBack.ValueChanged += this.NumericUpDownTalkBackOnValueChanged;
                    });
			}
		}
		/// <summary>
		/// Until the logic sets these, the designer's maximum of 120 and starting value of 50
		/// apply.
		/// </summary>
		public int TalkbackMinLevel
		{
			set { ViewTools.BeginInvokeIfRequired(this, () => this.numericUpDownTalkBack.Minimum = value); }
		}
		public int TalkbackMaxLevel
		{
			set { ViewTools.BeginInvokeIfRequired(this, () => this.numericUpDownTalkBack.Maximum = value); }
		}
		public bool TalkbackEnabled
		{
			set { ViewTools.BeginInvokeIfRequired(this, () => this.checkBoxTalkBack.Enabled = value); }
		}
		public bool TalkbackActive
		{
			set { ViewTools.BeginInvokeIfRequired(this, () => this.checkBoxTalkBack.Checked = value); }
		}

		event EventHandler ITalkForwardView.TalkForwardClicked
		{
			add { this.buttonTalkForward.Click += value; }
			remove { this.buttonTalkForward.Click -= value; }
		}
		public bool TalkForwardActive
		{
            set
            {
                // Checked shows the checked microphone image.
                ViewTools.BeginInvokeIfRequired(this, () => this.buttonTalkForward.Checked = value);
                ViewTools.BeginInvokeIfRequired(this, () => this.buttonTalkForward.Image = (value ? Images.mic_chk_33x33 : Images.mic_33x33));
            }
		}
		public bool TalkForwardEnabled
		{
			set { ViewTools.BeginInvokeIfRequired(this, () => this.buttonTalkForward.Enabled = value); }
		}

		public ToneStoreType StoreType
		{
			set
			{
				// When this is called on the UI thread, the radio button is checked while the
				// handlers are detached, so setting the store type does not raise
				// StoreTypeChanged.
				this.radioButtonAIR.CheckedChanged -= this.RadioButtonHlOnCheckedChanged;
				this.radioButtonMCL.CheckedChanged -= this.RadioButtonMclOnCheckedChanged;
				this.radioButtonUCL.CheckedChanged -= this.RadioButtonUclOnCheckedChanged;
				// Any value other than the three listed cases leaves the current selection
				// unchanged.
				switch (value)
				{
					case ToneStoreType.AudibleIntensityReference:
                        ViewTools.BeginInvokeIfRequired(this, () => this.radioButtonAIR.Checked = true );
						break;
					case ToneStoreType.MostComfortableLevel:
                        ViewTools.BeginInvokeIfRequired(this, () => this.radioButtonMCL.Checked = true );
						break;
					case ToneStoreType.UserControlledLevel:
                        ViewTools.BeginInvokeIfRequired(this, () => this.radioButtonUCL.Checked = true );
						break;
				}
				this.radioButtonAIR.CheckedChanged += this.RadioButtonHlOnCheckedChanged;
				this.radioButtonMCL.CheckedChanged += this.RadioButtonMclOnCheckedChanged;
				this.radioButtonUCL.CheckedChanged += this.RadioButtonUclOnCheckedChanged;
			}
		}
		/// <summary>
		/// Raised only by the three CheckedChanged handlers, and only for the button that became
		/// checked.
		/// </summary>
		public event EventHandler<ToneStoreTypeChangedEventArgs> StoreTypeChanged;
	}

    static class ViewTools
    {
        /// <summary>
        /// Off the UI thread, this returns before the action runs, so the action reads its captured
        /// values when the UI thread processes it. On the UI thread, the action runs synchronously.
        /// </summary>
        public static void BeginInvokeIfRequired(this Control control, Action action)
        {
            if (control.InvokeRequired)
            {
                control.BeginInvoke(action);
            }
            else
            {
                action();
            }
        }

        /// <summary>
        /// Unlike BeginInvokeIfRequired, this blocks the caller until the action has finished on
        /// the UI thread. It is declared as a plain static method, not an extension method.
        /// </summary>
        public static void InvokeIfRequired(Control control, Action action)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
