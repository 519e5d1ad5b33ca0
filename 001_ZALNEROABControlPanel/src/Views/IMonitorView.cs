/*
 * Monitor control contract: level range and value, enabled and active flags per channel, and
 * events for channel clicks and level changes.
 */
using System;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface IMonitorView
    {
        int MonitorMinLevel { set; }
        int MonitorMaxLevel { set; }
        int MonitorLevel { set; }

        bool MonitorChannel1Enabled { set; }
        bool MonitorChannel1Active { set; }
        bool MonitorChannel2Enabled { set; }
        bool MonitorChannel2Active { set; }

        event EventHandler MonitorChannel1Clicked;
        event EventHandler MonitorChannel2Clicked;
        /// <summary>
        /// Uses TalkBackLevelChangedEventArgs, the same argument type as ITalkBackView.
        /// </summary>
        event EventHandler<TalkBackLevelChangedEventArgs> MonitorLevelChanged;
    }
}
