/*
 * Extends IDataSet with events raised when speech data is added to or removed from the set.
 */
using ZALNERO.AUD.AUDData.DataSets;

namespace ZALNERO.AUD.AUDData.Interfaces
{
    public interface ISpeechDataSet : IDataSet
    {
        event SpeechDataAddedDelegate SpeechDataAdded;

        event SpeechDataRemovedDelegate SpeechDataRemoved;
    }
}
