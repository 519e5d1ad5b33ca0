/*
 * Read-only description of one stored threshold: its test, ear, conduction, speech and
 * sub-measurement kinds, its aided condition, its heard status, and two separate masking flags.
 */
using ZenveNo.GeneralSuiteAndModuleInterface;

namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    /// <summary>
    /// What is known about one stored threshold.
    /// </summary>
    public interface IThresholdInfo
    {
        TestType TestType { get; }

        EarSide EarSide { get; }

        ConductionTypes Conduction { get; }

        SpeechMeasurementTypes SpeechMeasurementType { get; }

        SubMeasurementTypes SubMeasurementType { get; }

        THCondidtion IsAided { get; }

        ThresholdStatus HeardStatus { get; }

        bool IsMasked { get; }

        bool IsBSAMasked { get; }
    }
}
