using System.Xml;
using Xunit;
using ZALNERO.AUD.AUDData;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.XmlTools;

namespace Tests.Aud
{
    public class DataSetTests
    {
        [Fact]
        public void ToneDataSavedLoadsBackWithItsPoints()
        {
            var toneData = new ToneData(EarSide.Left, THCondidtion.Unaided, ConductionTypes.Air, SubMeasurementTypes.HL, false);
            toneData.AddThreshold(new TonePoint(1000, 35, int.MinValue, ThresholdStatus.Heard, "TDH39", ConductionTypes.None));
            toneData.AddThreshold(new TonePoint(4000, 50, 60, ThresholdStatus.NotHeard, "TDH39", ConductionTypes.Air));
            var saved = new TestDataSet();
            saved.ToneDataSet.Add(toneData);
            XmlDocument document = XmlHelper.CreateDocument(typeof(TestDataSet).Name);
            saved.SaveToneData(document);

            var loaded = new TestDataSet();
            loaded.LoadToneData(XmlHelper.SelectSingleNode(document.DocumentElement, AudXml.TestResult + "/" + AudXml.TonePTA));

            ToneData loadedData = loaded.ToneDataSet[0];
            Assert.Equal(new object[] { EarSide.Left, ConductionTypes.Air, 35.0, ThresholdStatus.Heard, 50.0, 60.0, ThresholdStatus.NotHeard },
                new object[] { loadedData.Earside, loadedData.Conduction, loadedData.FindThreshold(1000).UnmaskedIntensity, loadedData.FindThreshold(1000).UmaskedThresholdStatus,
                    loadedData.FindThreshold(4000).MaskedThersholdIntensity, loadedData.FindThreshold(4000).MaskedThresholdIntensityMasked, loadedData.FindThreshold(4000).MaskedThresholdStatus });
        }
    }
}
