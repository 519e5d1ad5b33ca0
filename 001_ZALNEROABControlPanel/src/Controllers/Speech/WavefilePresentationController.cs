/*
 * Shows the wave-file presentation view only while the channel-1 input is a wave input, and hides
 * it otherwise. The view follows input changes through InputChannel1Changed while active, and
 * Deactivate hides it.
 */
using ZALNERO.ABControlPanel.Extensions;
using ZALNERO.ABControlPanel.Views;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic.TestLogic;

namespace ZALNERO.ABControlPanel.Controllers.Speech
{
	internal class WavefilePresentationController : IController
	{
		private readonly ZALNERO.AUD.AUDLogic.TestLogic.SpeechLogic speechLogic;
		private readonly ZALNERO.ABControlPanel.Views.IWavefilePresentationView wavefilePresentationView;
		private bool active;

		public WavefilePresentationController(ZALNERO.AUD.AUDLogic.TestLogic.SpeechLogic speechLogic, ZALNERO.ABControlPanel.Views.IWavefilePresentationView wavefilePresentationView)
		{
			this.speechLogic = speechLogic;
			this.wavefilePresentationView = wavefilePresentationView;
			wavefilePresentationView.Initialize(speechLogic);
			this.active = false;
		}

		public void Activate()
		{
			// SetUpView runs before the active check, so every Activate call re-syncs visibility
			// with the current input, even when already active.
			this.SetUpView();
			if (this.active)
				return;
			this.SubscribeToEvents();
			this.active = true;
		}

		public void Deactivate()
		{
			if (!this.active)
				return;
			this.UnsubscribeToEvents();
			// Hiding here keeps the view from staying visible once input changes are no longer
			// tracked.
			this.wavefilePresentationView.Hide();
			this.active = false;
		}

		private void SubscribeToEvents()
		{
			this.speechLogic.InputChannel1Changed += new InputChannelChangedDelegate(this.ShowHideView);
		}

		private void UnsubscribeToEvents()
		{
			this.speechLogic.InputChannel1Changed -= new InputChannelChangedDelegate(this.ShowHideView);
		}

		private void SetUpView()
		{
			this.ShowHideView(this.speechLogic.InputChannel1);
		}

		private void ShowHideView(ZALNERO.AUD.AUDCommon.Enums.InputChannel inputchannel)
		{
			if (inputchannel.IsWave())
				this.wavefilePresentationView.Show();
			else
				this.wavefilePresentationView.Hide();
		}
	}
}
