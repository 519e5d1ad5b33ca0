/*
 * View contract for shared test controls: set-only properties for extended range, channel
 * synchronization and intensity step size, plus a click event for each.
 */
using System;
using ZALNERO.AUD.AUDCommon.Enums;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface IBasicTestView
    {
        bool ExtendedRangeActive { set; }
        bool ExtendedRangeEnabled { set; }
        bool ChannelsSynchronizable { set; }
        bool ChannelsSynchronized { set; }
        IntensitySteps IntensityStepSize { set; }

        event EventHandler ExtendedRangeClicked;
        event EventHandler SynchronizeChannelsClicked;
        event EventHandler IntensityStepSizeClicked;
    }
}
