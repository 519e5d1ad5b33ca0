/*
 * A list of WeberData that raises its own events when items are added through its Add, removed by
 * RemoveCurve, or changed. Add subscribes the set to each item's WeberDataChanged, so any change
 * to an item is passed on as DataSetChanged. RemoveCurve and RemoveThreshold raise DataSetChanged
 * whether or not they found anything. Because Add hides List.Add rather than overriding it, only
 * calls made through a WeberDataSet-typed reference raise these events. Inherited methods such as
 * Insert, Remove or AddRange change the list silently.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALNERO.AUD.AUDData.DataSets
{
    public class WeberDataSet : List<WeberData>, IDataSet
    {
        /// <summary>
        /// Backing fields for the three events. Each is null while it has no subscribers.
        /// </summary>
        private WeberDataRemovedDelegate weberDataRemoved;
        private WeberDataAddedDelegate weberDataAdded;
        private DataSetChangedDelegate dataSetChanged;
        /// <summary>
        /// The item is in the list before WeberDataAdded handlers run. The set then subscribes to
        /// the item's changes, and DataSetChanged fires last. Adding the same object twice puts it
        /// in the list twice.
        /// </summary>
        public new void Add(WeberData weberData)
        {
            base.Add(weberData);
            if (weberDataAdded != null)
            {
                weberDataAdded(this, weberData);
            }
            weberData.WeberDataChanged += OnWeberDataChanged;
            if (dataSetChanged != null)
            {
                dataSetChanged();
            }
        }
        /// <summary>
        /// Ignores the change details and passes on only a general DataSetChanged.
        /// </summary>
        private void OnWeberDataChanged(object data, WeberDataChangeType changeType, WeberPoint point)
        {
            if (dataSetChanged != null)
            {
                dataSetChanged();
            }
        }
        /// <summary>
        /// Removes the first item that has a threshold at the given frequency; if several items
        /// match, only that first one goes. Returns true when something was removed. DataSetChanged
        /// fires in both outcomes, but WeberDataRemoved fires only on removal.
        /// </summary>
        public bool RemoveCurve(int frequency)
        {
            WeberData weberData = Enumerable.Where(this, (WeberData n) => n.FindThreshold(frequency) != null).FirstOrDefault();
            if (weberData != null)
            {
                // This is the inherited List.Remove, which removes the first entry equal to
                // weberData and raises none of this set's events by itself.
                Remove(weberData);
                if (weberDataRemoved != null)
                {
                    weberDataRemoved(this, weberData);
                }
                if (dataSetChanged != null)
                {
                    dataSetChanged();
                }
                return true;
            }
            if (dataSetChanged != null)
            {
                dataSetChanged();
            }
            return false;
        }
        public event WeberDataRemovedDelegate WeberDataRemoved
        {
            // The compare-and-swap loop retries until the field still holds the delegate read at
            // the start, so concurrent subscriptions are not lost. The other accessors below work
            // the same way.
            add
            {
                WeberDataRemovedDelegate weberDataRemovedDelegate = weberDataRemoved;
                WeberDataRemovedDelegate weberDataRemovedDelegate2;
                do
                {
                    weberDataRemovedDelegate2 = weberDataRemovedDelegate;
                    WeberDataRemovedDelegate value2 = (WeberDataRemovedDelegate)Delegate.Combine(weberDataRemovedDelegate2, value);
                    weberDataRemovedDelegate = System.Threading.Interlocked.CompareExchange(ref weberDataRemoved, value2, weberDataRemovedDelegate2);
                } while ((object)weberDataRemovedDelegate != weberDataRemovedDelegate2);
            }
            remove
            {
                WeberDataRemovedDelegate weberDataRemovedDelegate = weberDataRemoved;
                WeberDataRemovedDelegate weberDataRemovedDelegate2;
                do
                {
                    weberDataRemovedDelegate2 = weberDataRemovedDelegate;
                    WeberDataRemovedDelegate value2 = (WeberDataRemovedDelegate)Delegate.Remove(weberDataRemovedDelegate2, value);
                    weberDataRemovedDelegate = System.Threading.Interlocked.CompareExchange(ref weberDataRemoved, value2, weberDataRemovedDelegate2);
                } while ((object)weberDataRemovedDelegate != weberDataRemovedDelegate2);
            }
        }
        public event WeberDataAddedDelegate WeberDataAdded
        {
            add
            {
                WeberDataAddedDelegate weberDataAddedDelegate = weberDataAdded;
                WeberDataAddedDelegate weberDataAddedDelegate2;
                do
                {
                    weberDataAddedDelegate2 = weberDataAddedDelegate;
                    WeberDataAddedDelegate value2 = (WeberDataAddedDelegate)Delegate.Combine(weberDataAddedDelegate2, value);
                    weberDataAddedDelegate = System.Threading.Interlocked.CompareExchange(ref weberDataAdded, value2, weberDataAddedDelegate2);
                } while ((object)weberDataAddedDelegate != weberDataAddedDelegate2);
            }
            remove
            {
                WeberDataAddedDelegate weberDataAddedDelegate = weberDataAdded;
                WeberDataAddedDelegate weberDataAddedDelegate2;
                do
                {
                    weberDataAddedDelegate2 = weberDataAddedDelegate;
                    WeberDataAddedDelegate value2 = (WeberDataAddedDelegate)Delegate.Remove(weberDataAddedDelegate2, value);
                    weberDataAddedDelegate = System.Threading.Interlocked.CompareExchange(ref weberDataAdded, value2, weberDataAddedDelegate2);
                } while ((object)weberDataAddedDelegate != weberDataAddedDelegate2);
            }
        }
        public event DataSetChangedDelegate DataSetChanged
        {
            add
            {
                DataSetChangedDelegate dataSetChangedDelegate = dataSetChanged;
                DataSetChangedDelegate dataSetChangedDelegate2;
                do
                {
                    dataSetChangedDelegate2 = dataSetChangedDelegate;
                    DataSetChangedDelegate value2 = (DataSetChangedDelegate)Delegate.Combine(dataSetChangedDelegate2, value);
                    dataSetChangedDelegate = System.Threading.Interlocked.CompareExchange(ref dataSetChanged, value2, dataSetChangedDelegate2);
                } while ((object)dataSetChangedDelegate != dataSetChangedDelegate2);
            }
            remove
            {
                DataSetChangedDelegate dataSetChangedDelegate = dataSetChanged;
                DataSetChangedDelegate dataSetChangedDelegate2;
                do
                {
                    dataSetChangedDelegate2 = dataSetChangedDelegate;
                    DataSetChangedDelegate value2 = (DataSetChangedDelegate)Delegate.Remove(dataSetChangedDelegate2, value);
                    dataSetChangedDelegate = System.Threading.Interlocked.CompareExchange(ref dataSetChanged, value2, dataSetChangedDelegate2);
                } while ((object)dataSetChangedDelegate != dataSetChangedDelegate2);
            }
        }
        /// <summary>
        /// Acts on the first item only. An empty list short-circuits to false without calling into
        /// any item. DataSetChanged is raised in every case, including when nothing was removed.
        /// </summary>
        public bool RemoveThreshold(int frequency)
        {
            bool result = base.Count > 0 && base[0].RemoveThreshold(frequency);
            if (dataSetChanged != null)
            {
                dataSetChanged();
            }
            return result;
        }
        /// <summary>
        /// Appends the items of data through Add and keeps the items already present. Each appended
        /// item raises WeberDataAdded and DataSetChanged. For example, restoring 3 items into a set
        /// of 2 gives 5 items and 3 of each event.
        /// </summary>
        public void RestoreData(WeberDataSet data)
        {
            for (int i = 0; i < data.Count; i++)
            {
                // Clearing runs before Add, so whatever ClearEventHandlers removes is gone first,
                // and the subscription that Add then makes for this set is kept.
                data[i].ClearEventHandlers();
                Add(data[i]);
            }
        }
        /// <summary>
        /// Clears handlers on each item and drops the WeberDataAdded and WeberDataRemoved
        /// subscribers. DataSetChanged subscribers stay in place, unlike in
        /// TinnitusDataSet.ResetEvents.
        /// </summary>
        public void ResetEvents()
        {
            foreach (WeberData item in this)
            {
                item.ClearEventHandlers();
            }
            weberDataAdded = null;
            weberDataRemoved = null;
        }
    }
}
