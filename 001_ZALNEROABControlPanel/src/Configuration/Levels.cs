/*
 * Keeps one double per signal in a dictionary and exposes it through four level interfaces, one
 * property per signal. The values are persisted as XML: each child of the root is named after a
 * signal and holds its value as text. The constructor seeds every signal with 0. Load overwrites
 * only the entries it finds in the file, and Save writes all of them. Nothing here calls Load or
 * Save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ZALNERO.ABControlPanel.Utilities;

namespace ZALNERO.ABControlPanel.Configuration
{
    internal class Levels : IMonitorLevels, ITalkForwardLevels, ITalkBackLevels, ISpeechInputLevels
    {
        private readonly IXDocumentFileAccess fileAccess;

        /// <summary>
        /// Its key set is fixed at construction to every Signal value, so the indexer reads in the
        /// getters always find a key.
        /// </summary>
        private readonly Dictionary<Signal, double> levels = new Dictionary<Signal, double>();

        private enum Signal
        {
            MonitorOutput,
            TalkForwardOutput,
            TalkForwardInput,
            TalkBackOutput,
            CD1Input,
            CD2Input,
            Mic1Input,
            Mic2Input,
            Mic3Input
        }

        public Levels(IXDocumentFileAccess fileAccess)
        {
            this.fileAccess = fileAccess;

            foreach (var signal in Enum.GetValues(typeof(Signal)).Cast<Signal>())
            {
                levels.Add(signal, 0);
            }
        }

        public void Load()
        {
            var document = fileAccess.Load();
            
            // A document without a root element leaves all values as they were, zeros on a fresh
            // instance.
            if (document.Root != null)
            {
                foreach (var element in document.Root.Elements())
                {
                    try
                    {
                        var signalName = Enum.Parse(typeof(Signal), element.Name.LocalName) as Signal?;
                        // The invariant culture makes a value such as "0.5" read the same whatever
                        // the machine's regional settings.
                        var signalValue = double.Parse(element.Value, CultureInfo.InvariantCulture);
                        levels[signalName.Value] = signalValue;
                    }
                    catch (NullReferenceException)
                    {
                    }
                }
            }
        }

        public void Save()
        {
            var root = new XElement("Levels");
            foreach (var level in levels)
            {
                // An XElement built from a double writes it in the invariant XML number format,
                // which the invariant-culture parse in Load reads back unchanged.
                root.Add(new XElement(level.Key.ToString(), level.Value));
            }

            var document = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                root);

            fileAccess.Save(document);
        }

        public int MonitorLevel
        {
            get
            {
                // The cast truncates toward zero, so a stored 7.9 reads back as 7. The setter
                // stores a whole number.
                return (int)levels[Signal.MonitorOutput];
            }
            set
            {
                levels[Signal.MonitorOutput] = value;
            }
        }

        public double TalkForwardLevel
        {
            get { return levels[Signal.TalkForwardOutput]; }
            set
            {
                levels[Signal.TalkForwardOutput] = value;
            }
        }

        public double TalkForwardInputCalibration
        {
            get { return levels[Signal.TalkForwardInput]; }
            set { levels[Signal.TalkForwardInput] = value; }
        }

        public double TalkBackLevel
        {
            get { return levels[Signal.TalkBackOutput]; }
            set {levels[Signal.TalkBackOutput] = value; }
        }


        public double CD1Level { get { return levels[Signal.CD1Input]; } set { levels[Signal.CD1Input] = value; } }
        public double CD2Level { get { return levels[Signal.CD2Input]; } set { levels[Signal.CD2Input] = value; } }
        public double Mic1Level { get { return levels[Signal.Mic1Input]; } set { levels[Signal.Mic1Input] = value; } }
        public double Mic2Level { get { return levels[Signal.Mic2Input]; } set { levels[Signal.Mic2Input] = value; } }
        public double Mic3Level { get { return levels[Signal.Mic3Input]; } set { levels[Signal.Mic3Input] = value; } }
    }
}
