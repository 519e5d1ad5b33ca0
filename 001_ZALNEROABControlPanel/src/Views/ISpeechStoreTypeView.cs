/*
 * View contract that shows a speech store type and raises StoreTypeChanged for changes.
 */
using System;
using ZALNERO.ABControlPanel.Extensions;
using ProtocolExtensions = ZALNERO.ABControlPanel.Extensions.ProtocolExtensions;

namespace ZALNERO.ABControlPanel.Views
{
    internal interface ISpeechStoreTypeView
    {
        ProtocolExtensions.SpeechStoreType StoreType { set; }

        event EventHandler<SpeechStoreTypeChangedEventArgs> StoreTypeChanged;
    }
}
