/*
 * View contract that shows a ToneStoreType and raises StoreTypeChanged with its own arguments.
 */
using System;
using ZALNERO.AUD.AUDLogic.TestLogic;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface IToneStoreTypeView
    {
        ToneStoreType StoreType { set; }

        event EventHandler<ToneStoreTypeChangedEventArgs> StoreTypeChanged;
    }
}
