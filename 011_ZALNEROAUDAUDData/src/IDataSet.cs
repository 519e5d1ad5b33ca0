namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// A data set of one test that reports its changes.
    /// </summary>
    public interface IDataSet
    {
        event DataSetChangedDelegate DataSetChanged;

        void ResetEvents();
    }
}
