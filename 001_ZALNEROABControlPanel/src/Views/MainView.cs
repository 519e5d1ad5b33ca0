/*
 * Control panel that shows one of three test views in a shared panel and exposes its toolbar
 * buttons through IMainView. The three views are given to the constructor and kept in fields, and
 * none of them is shown until TestView is set. Callers can only write the button state properties,
 * and each setter passes its change to BeginInvokeIfRequired instead of setting the control
 * directly. The click events connect subscribers straight to the matching button's Click event.
 */
using System;
using System.Windows.Forms;
using Common = ZenveNo;

namespace ZALNERO.ABControlPanel.Views
{
	/// <summary> 
	/// Main View Control panel that will hold the tone test, speech test and will
	/// handle the toolbar
	/// </summary>
	internal partial class MainView : Common.UI.GradientUserControl, IMainView
	{
		/// <summary>
		/// The test views are only stored here; a view is placed in panelTestView only when the
		/// TestView property selects it.
		/// </summary>
		public MainView(Control toneTestView, Control speechTestView, Control weberTestView)
		{
			this.toneTestView = toneTestView;
			this.speechTestView = speechTestView;
			this.weberTestView = weberTestView;
			
			InitializeComponent();
		}

		private readonly Control speechTestView;
		private readonly Control toneTestView;
        private readonly Control weberTestView;

		#region IMainView implementation

		public bool ToneTestButtonEnabled
		{
			set
			{
				this.BeginInvokeIfRequired(() => buttonTone.Enabled = value);
			}
		}

		/// <summary>
		/// An active test is shown by switching to the checked image; the button's Checked flag is
		/// not changed.
		/// </summary>
		public bool ToneTestButtonActive
		{
			set
			{
				this.BeginInvokeIfRequired(() => 
					buttonTone.Image = value ?
						Resources.Images.note_chk_32x32 :
						Resources.Images.note_32x32);
			}
		}

		public bool SpeechTestButtonEnabled
		{
			set
			{
				this.BeginInvokeIfRequired(() => buttonSpeech.Enabled = value);
			}
		}

		public bool SpeechTestButtonActive
		{
			set
			{
				this.BeginInvokeIfRequired(() => 
					buttonSpeech.Image = value ?
						Resources.Images.speech_chk_33x33 :
						Resources.Images.speech_33x33);
			}
		}

		public bool WeberTestButtonEnabled
		{
			set
			{
				this.BeginInvokeIfRequired(() => buttonWeber.Enabled = value);
			}
		}

		public bool WeberTestButtonActive
		{
			set
			{
				this.BeginInvokeIfRequired(() =>
					buttonWeber.Image = value ?
						Resources.Images.Weber_chk_33x33 :
						Resources.Images.Weber_green_33x33);
			}
		}

		/// <summary>
		/// Settings and Exit have an enabled state but no active image.
		/// </summary>
		public bool SettingsButtonEnabled
		{
			set { this.BeginInvokeIfRequired(() => buttonSettings.Enabled = value); }
		}

		public bool ExitButtonEnabled
		{
			set { this.BeginInvokeIfRequired(() => buttonExit.Enabled = value); }
		}

		/// <summary>
		/// Adding or removing a handler here changes buttonTone.Click directly, so the view keeps
		/// no handler list of its own.
		/// </summary>
		event EventHandler IMainView.ToneTestButtonClicked
		{
			add { buttonTone.Click += value; }
			remove { buttonTone.Click -= value; }
		}

		event EventHandler IMainView.SpeechTestButtonClicked
		{
			add { buttonSpeech.Click += value; }
			remove { buttonSpeech.Click -= value; }
		}

		event EventHandler IMainView.WeberTestButtonClicked
		{
			add { buttonWeber.Click += value; }
			remove { buttonWeber.Click -= value; }
		}

		event EventHandler IMainView.SettingsButtonClicked
		{
			add { buttonSettings.Click += value; }
			remove { buttonSettings.Click -= value; }
		}

		event EventHandler IMainView.ExitButtonClicked
		{
			add { buttonExit.Click += value; }
			remove { buttonExit.Click -= value; }
		}

		public TestView TestView
		{
			set
			{
				// The panel is cleared first, so it holds at most one test view after each set.
				this.BeginInvokeIfRequired(() => panelTestView.Controls.Clear());
				Control requestedView = null;
				// A value other than Tone, Speech or Weber leaves requestedView null, so the panel
				// just stays empty.
				switch (value)
				{
					case TestView.Tone:
						requestedView = toneTestView;
						break;

					case TestView.Speech:
						requestedView = speechTestView;
						break;

                    case TestView.Weber:
                        requestedView = weberTestView;
				break;
				}

				// The add is requested after the clear, and the chosen view is captured by the
				// lambda.
				if(requestedView != null)
					this.BeginInvokeIfRequired(() => panelTestView.Controls.Add(requestedView));
			}
		}

		#endregion
	}
}
