/*
 * Checks two ways settings are saved. A Protocol written into an XmlDocument element with
 * GetSettingsAsXml, then read by LoadSettings on a fresh Protocol, keeps a changed value from each
 * settings group it holds. GeneralSettings saved to a directory raises SettingsSaved with the
 * saving instance, and a new instance loaded from that directory gets its FilterMode back.
 */
using System.IO;
using System.Xml;
using Xunit;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.SettingsData;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace Tests.Aud
{
    public class SettingsTests
    {
        [Fact]
        public void ProtocolSavedAsXmlLoadsBack()
        {
            // At least one value is changed in each group (common, tone, speech and wave speech),
            // so a group left out of the XML would fail the comparison.
            var protocol = new Protocol { ProtocolName = "AuditBase", Market = RegionCode.China };
            protocol.ToneSettings.JumpStrategy = JumpStrategy.Directional;
            protocol.ToneSettings.IntensityDecreseFrequencySteps = IntensityDecreseFrequencySteps.Ten_dB;
            // The assertion reads index 1, so the list must come back with its second entry still
            // 4000.
            protocol.ToneSettings.FletcherFrequencies_AC = new System.Collections.Generic.List<int> { 1000, 4000 };
            protocol.CommonSettings.DefaultIntensityWhenChangingOutput = IntensityLevels.Fifty;
            protocol.SpeechSettings.SelectedSpeechStimulusSDS2.Add(WaveSpeechStimulusType.Sentence);
            protocol.SpeechSettings.SpeechSubMeasurementTypes = SubMeasurementTypes.UCL;
            protocol.WaveSpeechSettings.SecondsWaitForAnswar = 9;

            var document = new XmlDocument();
            // GetSettingsAsXml writes under an element it is given, so a root element is added to
            // the empty document first.
            document.AppendChild(document.CreateElement("Protocol"));
            protocol.GetSettingsAsXml(document.DocumentElement, false, null);
            // The assertions read the Protocol that LoadSettings returns.
            var loaded = new Protocol().LoadSettings(document.DocumentElement);

            // The expected and actual values are compared position by position as two object
            // arrays.
            Assert.Equal(new object[] { "AuditBase", RegionCode.China, JumpStrategy.Directional, IntensityDecreseFrequencySteps.Ten_dB, 4000, IntensityLevels.Fifty, WaveSpeechStimulusType.Sentence, SubMeasurementTypes.UCL, 9 },
                new object[] { loaded.ProtocolName, loaded.Market, loaded.ToneSettings.JumpStrategy, loaded.ToneSettings.IntensityDecreseFrequencySteps, loaded.ToneSettings.FletcherFrequencies_AC[1], loaded.CommonSettings.DefaultIntensityWhenChangingOutput, loaded.SpeechSettings.SelectedSpeechStimulusSDS2[0], loaded.SpeechSettings.SpeechSubMeasurementTypes, loaded.WaveSpeechSettings.SecondsWaitForAnswar });
        }

        [Fact]
        public void GeneralSettingsSaveRaisesSavedAndLoadsBack()
        {
            // A random folder name under the temp path keeps this save apart from other files.
            string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            var settings = new GeneralSettings { FilterMode = FilterMode.Non_Linear };
            GeneralSettings saved = null;
            // The handler stores the argument so the test can check it is the same object that was
            // saved.
            settings.SettingsSaved += s => saved = s;
            settings.SaveSettings(directory);

            var loaded = new GeneralSettings();
            loaded.LoadSettings(directory);
            Assert.Same(settings, saved);
            Assert.Equal(FilterMode.Non_Linear, loaded.FilterMode);
            Directory.Delete(directory, true);
        }
    }
}
