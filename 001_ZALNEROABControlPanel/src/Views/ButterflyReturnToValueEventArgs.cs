/*
 * Event data holding the butterfly return-to-value setting chosen in a view.
 */
using System;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.SettingsData;

namespace ZALNERO.ABControlPanel.Views
{
    class ButterflyReturnToValueEventArgs : EventArgs
    {
        public ButterflyReturnToValue Value { get; set; }
    }
}
