/*
 * Event data for level changes: an integer talk-back level, plus double talk-forward intensity and
 * gain levels.
 */
using System;

namespace ZALNERO.ABControlPanel.Views
{
	internal class TalkBackLevelChangedEventArgs : EventArgs
	{
		public int Level { get; set; }
	}

	internal class TalkForwardIntensityChangedEventArgs : EventArgs
	{
		public double Level { get; set; }
	}

	internal class TalkForwardGainChangedEventArgs : EventArgs
	{
		public double Level { get; set; }
	}
}
