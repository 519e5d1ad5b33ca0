/*
 * Keeps a list of QuickSin results and raises QuickSinDataAdded when an item is added through Add.
 * It raises DataSetChanged when an added item's SNR changes. Add hooks each item's SnrChanged
 * before storing it, so later SNR edits reach this set.
 */
using System.Collections.Generic;

namespace ZALNERO.AUD.AUDData.DataSets
{
    public class QuickSinDataSet : List<QuickSinData>
    {
        public event QuickSinDataAddedDelegate QuickSinDataAdded;
        public event DataSetChangedDelegate DataSetChanged;

        public void Add(QuickSinData quickSinData)
        {
            quickSinData.SnrChanged += QuickSinDataChanged;
            base.Add(quickSinData);
            if (QuickSinDataAdded != null)
                QuickSinDataAdded(this, quickSinData);
        }

        private void QuickSinDataChanged(double oldSnr, double snr)
        {
            if (oldSnr == int.MinValue)
                return;

            if (DataSetChanged != null)
                DataSetChanged();
        }

        public void RestoreData(QuickSinDataSet data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                // The item's handlers are cleared before Add subscribes this set to it.
                data[i].ResetEvent();
                Add(data[i]);
            }
        }

        /// <summary>
        /// Reset QuickSinDataSet class events to default null
        /// </summary>
        public void ResetEvents()
        {
            foreach (var item in this)
                item.ResetEvent();
            // DataSetChanged subscribers are kept here; only the added-event and the items'
            // handlers are cleared.
            QuickSinDataAdded = null;
        }
    }
}
