/*
 * Event data holding the filter mode chosen in a view.
 */
using System;
using ZALNERO.AUD.AUDCommon.Enums;

namespace ZALNERO.ABControlPanel.Views
{
    class FilterModeChangedEventArgs : EventArgs
    {
        public FilterMode FilterMode { get; set; }
    }
}
