using System;
using ZALNERO.AUD.AUDCommon.Enums;

namespace ZALNERO.ABControlPanel.Views
{
    class ButterflyReturnToValueEventArgs : EventArgs
    {
        /// <summary>
        /// The return value the view selected, passed to subscribers.
        /// </summary>
        public ButterflyReturnToValue Value { get; set; }
    }
}
