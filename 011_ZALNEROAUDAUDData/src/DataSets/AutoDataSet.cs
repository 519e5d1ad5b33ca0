using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData.DataSets
{
    /// <summary>
    /// Defines a class for tone data set.
    /// Separate class needed for future separate events
    /// </summary>
    public class AutoDataSet : ToneDataSet
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public AutoDataSet() : base()
        {
        }
    }
}
