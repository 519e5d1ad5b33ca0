/*
 * Event data holding the text selected when a standard selection changes.
 */
using System;

namespace ZALNERO.ABControlPanel.Views
{
    class StandardChangedEventArgs : EventArgs
    {
        public string SelectedString { get; set; }
    }
}
