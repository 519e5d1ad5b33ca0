namespace ZALNERO.AUD.AUDData.DataSets
{
    /// <summary>
    /// Base of the data sets that keep their results in a list of their own.
    /// </summary>
    public abstract class DataSet
    {
        protected DataSet()
        {
        }
    }
}
