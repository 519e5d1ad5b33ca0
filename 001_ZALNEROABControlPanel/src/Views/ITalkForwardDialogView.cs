/*
 * Talk-forward dialog contract with set-only intensity, VU level, maximum and gain, events for
 * intensity, gain and close, and show and hide calls.
 */
using System;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface ITalkForwardDialogView
    {
        double TalkForwardIntensity { set; }
        double VuMeterLevel { set; }
        double TalkForwardMaxIntensity { set; }
        double TalkForwardGain { set; }

        event EventHandler<TalkForwardIntensityChangedEventArgs> TalkForwardIntensityChanged;
        /// <summary>
        /// Gain changes reuse TalkForwardIntensityChangedEventArgs.
        /// </summary>
        event EventHandler<TalkForwardIntensityChangedEventArgs> TalkForwardGainChanged;
        event EventHandler CloseClicked;

        void ShowDialog();
        void HideDialog();
    }
}
