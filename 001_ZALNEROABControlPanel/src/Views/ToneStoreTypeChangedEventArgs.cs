/*
 * Event data carrying the test logic's tone store type when the selected type changes.
 */
using System;

using ZALNERO.AUD.AUDLogic;
using TestLogic = ZALNERO.AUD.AUDLogic.TestLogic;

namespace ZALNERO.ABControlPanel.Views
{
	internal class ToneStoreTypeChangedEventArgs : EventArgs
	{
		public TestLogic.ToneStoreType StoreType { get; set; }
	}
}
