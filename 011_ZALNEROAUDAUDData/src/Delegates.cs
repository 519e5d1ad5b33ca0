/*
 * Delegate signatures for the change events of the AUD data. Many pass the data set together with
 * the item added to or removed from it. Others pass an ear side with a new value, a changed item,
 * or no arguments at all.
 */
using ZALNERO.AUD.AUDData.DataSets;
using ZenveNo.GeneralSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData
{
    public delegate void DataChangedDelegate();

    public delegate void DataSetChangedDelegate();

    /// <summary>
    /// Uses the shared EarSide, which has Undefined and Both, not the data project's Ch2EarSide.
    /// </summary>
    public delegate void PTAChangedDelegate(EarSide earSide, double value);

    public delegate void CPTChangedDelegate(EarSide earSide, double value);

    /// <summary>
    /// One signature serves every ToneDataChangeType, including Earside, and it passes the affected
    /// tone point.
    /// </summary>
    public delegate void ToneDataChangedDelegate(ToneData toneData, ToneDataChangeType changeType, TonePoint tonePoint);

    public delegate void ToneDataAddedDelegate(ToneDataSet dataSet, ToneData toneData);

    public delegate void ToneDataRemovedDelegate(ToneDataSet dataSet, ToneData toneData);

    public delegate void ToneDecayDataChangedDelegate(ToneDecayData toneDecayData);

    public delegate void SpeechDataAddedDelegate(SpeechDataSet dataSet, SpeechData speechData);

    public delegate void SpeechDataRemovedDelegate(SpeechDataSet dataSet, SpeechData speechData);

    public delegate void SpeechWordAddedDelegate(SpeechPoint speechPoint, SpeechWord word);

    public delegate void SpeechWordScoreChangedDelegate(SpeechPoint speechPoint, SpeechWord word);

    public delegate void WeberDataAddedDelegate(WeberDataSet dataSet, WeberData weberData);

    public delegate void WeberDataRemovedDelegate(WeberDataSet dataSet, WeberData weberData);

    public delegate void SisiDataAddedDelegate(SisiDataSet dataSet, SisiData sisiData);

    public delegate void SisiDataRemovedDelegate(SisiDataSet dataSet, SisiData sisiData);

    public delegate void SisiResultChangedDelegate(SisiDataSet dataSet, SisiData sisiData);

    public delegate void MldDataAddedDelegate(MldDataSet dataSet, MLDData mldData);

    public delegate void MldDataRemovedDelegate(MldDataSet dataSet, MLDData mldData);

    public delegate void QuickSinDataAddedDelegate(QuickSinDataSet dataSet, QuickSinData quickSinData);

    public delegate void SentenceAddedDelegate(QuickSinSentence sentence);

    public delegate void SentenceUpdatedDelgate(QuickSinSentence sentence);

    /// <summary>
    /// Passes both totals together so a listener can update them in one call.
    /// </summary>
    public delegate void TotalChangedDelegate(int total, int totalAided);
}
