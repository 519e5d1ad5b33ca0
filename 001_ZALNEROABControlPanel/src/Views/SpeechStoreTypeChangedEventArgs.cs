/*
 * Event data carrying the chosen ProtocolExtensions.SpeechStoreType for a speech store change.
 */
using System;
using ZALNERO.ABControlPanel.Extensions;

namespace ZALNERO.ABControlPanel.Views
{
    internal class SpeechStoreTypeChangedEventArgs:EventArgs
    {
        public ProtocolExtensions.SpeechStoreType StoreType { get; set; }
    }
}
