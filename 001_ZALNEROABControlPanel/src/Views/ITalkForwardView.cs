/*
 * Talk-forward button contract with active and enabled flags and a click event.
 */
using System;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface ITalkForwardView
    {
        bool TalkForwardActive { set; }
        bool TalkForwardEnabled { set; }

        event EventHandler TalkForwardClicked;
    }
}
