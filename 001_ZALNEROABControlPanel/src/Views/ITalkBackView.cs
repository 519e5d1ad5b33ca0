/*
 * Talkback control contract: integer level range and value, enabled and active flags, and events
 * for clicks and level changes.
 */
using System;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface ITalkBackView
    {
        int TalkbackMinLevel { set; }
        int TalkbackMaxLevel { set; }
        int TalkbackLevel { set; }

        bool TalkbackEnabled { set; }
        bool TalkbackActive { set; }

        event EventHandler TalkbackClicked;
        event EventHandler<TalkBackLevelChangedEventArgs> TalkbackLevelChanged;
    }
}
