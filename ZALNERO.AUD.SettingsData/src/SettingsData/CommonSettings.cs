/*
 * Holds protocol-wide audiometer defaults as a SettingsGroup, which stores each public property as
 * a child element with the property's exact name. Renaming a property changes that element name,
 * so files saved earlier keep their value under the old name and this class gets its default on
 * load.
 */
using ZALNERO.AUD.AUDCommon.Enums;

namespace ZALNERO.AUD.SettingsData
{
    public class CommonSettings : SettingsGroup
    {
        public bool ActivteExtendedRangeAutomatic { get; set; }

        public bool AllowTalkFwdInFF { get; set; }

        public bool BoneMaskingInsertMasking { get; set; }

        public BoneMasking BoneMaskingOutput { get; set; } = BoneMasking.Contralateral;

        public bool Ch2OppositeCh1Output { get; set; } = true;

        public IntensityLevels Ch2StartIntensity { get; set; } = IntensityLevels.Thirty;

        /// <summary>
        /// Int32.MinValue keeps channel 2's intensity when the frequency changes.
        /// </summary>
        public int DefaultIntensityWhenChangingFrequencyCh2 { get; set; } = int.MinValue;

        public IntensityLevels DefaultIntensityWhenChangingOutput { get; set; } = IntensityLevels.Thirty;

        public IntensitySteps IntensitySteps { get; set; } = IntensitySteps.Five_dB;

        /// <summary>
        /// This is a plain int with no unit in the code; it is written and parsed as
        /// invariant-culture text.
        /// </summary>
        public int MultiPulseLength { get; set; } = 200;

        public bool OnlyShowInputOutputOnMouseOver { get; set; }

        public int SinglePulseLength { get; set; } = 200;
    }
}
