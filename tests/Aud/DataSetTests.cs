/*
 * Checks that audiogram sessions survive a round trip through the database interface, and that
 * copies of a data set keep their results. The first two tests fill a Session with tone, speech,
 * Hoertech Oldenburger and tone-decay data, call SaveToISession into an in-memory DbSession, then
 * build a new Session from that DbSession and compare the values read back. DbSession records
 * every test object the save asks for, so a test can also inspect what was written. The last two
 * tests need no database: one checks the test type an automatic run reports, the other checks both
 * clone methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SELDAVEX.Common.DatabaseInterface;
using Xunit;
using ZALNERO.AUD.AUDData;
using ZALNERO.AUD.SettingsData;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;

namespace Tests.Aud
{
    public class DataSetTests
    {
        /// <summary>
        /// An in-memory ISession that is also its own IProtocol, so the save writes protocol and
        /// session data into one object. The name indexer always yields null and PropertyExists
        /// always returns false, so any lookup by property name finds nothing.
        /// </summary>
        private class DbSession : ISession, IProtocol
        {
            private readonly List<ITest> tests = new List<ITest>();

            private class DbTest : ITest
            {
                public string Name { get; set; }
                public int EarSideId { get; set; }
                public byte[] Data { get; set; }
            }

            /// <summary>
            /// Fixed, so the creation date the save and load see is the same on every run.
            /// </summary>
            public DateTime CreateDate { get { return new DateTime(2026, 1, 2); } }
            public string Report { get; set; }
            public IProtocol Protocol { get { return this; } }
            public byte[] Settings { get; set; }
            public IEnumerable<ITest> Tests { get { return tests; } }
            public object this[string propertyName] { get { return null; } }
            public bool PropertyExists(string propertyName) { return false; }
            /// <summary>
            /// Always creates a DbTest and casts it to T, whatever T asks for; a T that DbTest
            /// cannot be cast to throws InvalidCastException. Each call appends one entry, so Tests
            /// lists the saved tests in the order the save requested them.
            /// </summary>
            public T GetInstance<T>() { var test = new DbTest(); tests.Add(test); return (T)(object)test; }
        }

        [Fact]
        public void SessionSavedToTheDatabaseLoadsBackWithItsToneData()
        {
            var session = new Session("tester", false) { Protocol = new Protocol { ProtocolName = "AuditBase" } };
            var toneData = new ToneData(EarSide.Left, THCondidtion.Unaided, ConductionTypes.Air, SubMeasurementTypes.HL, false);
            // The first point has int.MinValue where the second has a masking level of 60; the
            // assertion below expects the first back as an unmasked threshold of 35 and the second
            // as a masked threshold of 50 with 60 as its masking intensity.
            toneData.AddThreshold(new TonePoint(1000, 35, int.MinValue, ThresholdStatus.Heard, "TDH39", ConductionTypes.None));
            toneData.AddThreshold(new TonePoint(4000, 50, 60, ThresholdStatus.NotHeard, "TDH39", ConductionTypes.Air));
            session.TestDataSet.ToneDataSet.Add(toneData);
            var db = new DbSession();
            session.SaveToISession(db, true, null);

            var loaded = new Session(db);
            ToneData loadedData = loaded.TestDataSet.ToneDataSet[0];
            // Both arrays are compared element by element with object equality, so each expected
            // value must have the same boxed type as the property read back: 35.0 is written as a
            // double because a boxed int 35 would not equal a boxed double 35.0.
            Assert.Equal(new object[] { "AuditBase", EarSide.Left, ConductionTypes.Air, 35.0, ThresholdStatus.Heard, 50.0, 60.0, ThresholdStatus.NotHeard },
                new object[] { loaded.Protocol.ProtocolName, loadedData.Earside, loadedData.Conduction, loadedData.FindThreshold(1000).UnmaskedIntensity, loadedData.FindThreshold(1000).UmaskedThresholdStatus,
                    loadedData.FindThreshold(4000).MaskedThersholdIntensity, loadedData.FindThreshold(4000).MaskedThresholdIntensityMasked, loadedData.FindThreshold(4000).MaskedThresholdStatus });
        }

        [Fact]
        public void SessionSavedToTheDatabaseLoadsBackItsSpeechAndHoertechData_AndNamesTheToneDecayEar()
        {
            var session = new Session("tester", false) { Protocol = new Protocol { ProtocolName = "AuditBase" } };
            var speechData = new SpeechData(EarSide.Right, EarSide.Right, EarSide.Left, Ch2EarSide.Left, THCondidtion.Unaided, ConductionTypes.Air, ConductionTypes.Air, SpeechMeasurementTypes.SRT, SubMeasurementTypes.HL, false)
                { LabelCoordinates = new XYPoint(12, 34) };
            // The assertion below reads 40 back as the point's intensity and 50 as its score; the
            // expected 50 is an int, so Score must come back as an int.
            speechData.AddThreshold(new SpeechPoint(40, int.MinValue, 50, 10, ThresholdStatus.Heard));
            session.TestDataSet.SpeechDataSet.Add(speechData);
            // The blob is compared by its snr attribute as the string "-4", so only that attribute
            // has to survive the save.
            session.TestDataSet.HoertechOldenburgerDataSet.DataSet.Add(new HoertechOldenburgerData(false) { Blob = XElement.Parse("<result snr=\"-4\"/>") });
            session.TestDataSet.ToneDecayData.AddValueType(1000, EarSide.Left, 20);
            var db = new DbSession();
            session.SaveToISession(db, true, null);

            var loaded = new Session(db);
            SpeechData loadedSpeech = loaded.TestDataSet.SpeechDataSet[0];
            Assert.Equal(new object[] { 12.0, 34.0, 40.0, 50 },
                new object[] { loadedSpeech.LabelCoordinates.X, loadedSpeech.LabelCoordinates.Y, loadedSpeech.Curve.Single().Intensity, loadedSpeech.Curve.Single().Score });
            Assert.Equal("-4", loaded.TestDataSet.HoertechOldenburgerDataSet.DataSet.Single().Blob.Attribute("snr").Value);
            // Ear side code 3: the left ear only.
            Assert.Equal(3, db.Tests.Single(test => test.Name == "ToneDecay").EarSideId);
        }

        [Fact]
        public void AutomaticToneRunIsReportedAsHughsonWestlake()
        {
            var autoData = new AutoData(EarSide.Left, THCondidtion.Unaided, ConductionTypes.Air, SubMeasurementTypes.HL, false);
            Assert.Equal(TestType.HughsonWestlake, autoData.TestType);
        }

        [Fact]
        public void CopiesOfADataSetKeepItsAutomaticAndHoertechResults()
        {
            var set = new TestDataSet();
            set.HughsonWestlakeDataSet.Add(new AutoData(EarSide.Left, THCondidtion.Unaided, ConductionTypes.Air, SubMeasurementTypes.HL, false));
            set.BekesyDataSet.Add(new AutoData(EarSide.Right, THCondidtion.Unaided, ConductionTypes.Air, SubMeasurementTypes.HL, false) { IsBekesy = true });
            set.HoertechOldenburgerDataSet.DataSet.Add(new HoertechOldenburgerData(false) { Blob = XElement.Parse("<result snr=\"-4\"/>") });

            // Clone returns object and needs the cast; both copies must pass the same checks, and
            // each copy's lists must hold exactly one entry for Single not to throw.
            foreach (TestDataSet copy in new[] { (TestDataSet)set.Clone(), set.CloneAsWritable() })
            {
                Assert.Equal(new object[] { EarSide.Left, EarSide.Right, "-4" },
                    new object[] { copy.HughsonWestlakeDataSet.Single().Earside, copy.BekesyDataSet.Single().Earside, copy.HoertechOldenburgerDataSet.DataSet.Single().Blob.Attribute("snr").Value });
            }
        }
    }
}
