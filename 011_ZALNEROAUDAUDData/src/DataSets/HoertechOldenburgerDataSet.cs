using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData.DataSets
{
    /// <summary>
    /// Class holds the data set of oldenburger measurement performed with Hoertech setup
    /// </summary>
    public class HoertechOldenburgerDataSet : DataSet
    {
        /// <summary>
        /// Collection of Hoertech Oldenburger data
        /// </summary>
        public IList<HoertechOldenburgerData> DataSet
        {
            // The setter is private so outside code cannot swap out the observable list the
            // constructor subscribes to.
            get;
            private set;
        }

        /// <summary>
        /// Event fired when the Oldenburger data change
        /// </summary>
        public event DataSetChangedDelegate DataSetChanged;

        /// <summary>
        /// Constructor
        /// </summary>
        public HoertechOldenburgerDataSet()
            : base()
        {
            // Any add, remove, replace, move or clear on the list raises DataSetChanged, which
            // carries no details of the change.
            DataSet = new ObservableCollection<HoertechOldenburgerData>();
            (DataSet as ObservableCollection<HoertechOldenburgerData>).CollectionChanged += new NotifyCollectionChangedEventHandler(HoertechOldenburgerDataSet_CollectionChanged);
        }

        void HoertechOldenburgerDataSet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // With no subscribers a change is ignored.
            if (DataSetChanged != null)
                DataSetChanged();
        }
        /// <summary>
        /// Leaves the event subscriptions in place
        /// </summary>
        public void ResetEvents()
        {
        }
    }
}
