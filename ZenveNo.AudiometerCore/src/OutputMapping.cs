/*
 * Translates between three sets of output names. ToTestOutputs turns the sockets the hardware
 * reports into pairs of test outputs, and ToCalibrationOutput folds a set output into the output
 * whose stored calibration it reads, with None meaning "no transducer" to callers such as
 * TalkForward. ToHardwareOutputs lists the hardware names that can carry a set output, and Route
 * picks among them using what the output control supports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using HardwareOutputTransducer = ZenveNo.HardwareControl.Hardware.OutputTransducer;
using OutputTransducer = ZenveNo.GeneralHardware.Audiometer.OutputTransducer;

namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The three names an output has: the sockets the hardware control reports, the outputs the
    /// test logic offers for them, and the output the test logic sets (with its calibration and its
    /// hardware routing).
    /// </summary>
    internal static class OutputMapping
    {
        /// <summary>
        /// ToTestOutputs checks a socket against these groups in this order. A socket that is in
        /// none of them and is not None adds nothing.
        /// </summary>
        private static readonly OutputTransducer[] Headphones = { OutputTransducer.HdA200, OutputTransducer.HdA300, OutputTransducer.DD45, OutputTransducer.KeysonicHDA200, OutputTransducer.TDH39, OutputTransducer.HP_1, OutputTransducer.HP_2 };
        private static readonly OutputTransducer[] HighFrequencyHeadphones = { OutputTransducer.HPO_1, OutputTransducer.HPO_2, OutputTransducer.HPO_3 };
        private static readonly OutputTransducer[] Inserts = { OutputTransducer.Etymotic_ER3A, OutputTransducer.Etymotic_ER2, OutputTransducer.EtymoticER3C };
        private static readonly OutputTransducer[] BoneConductors = { OutputTransducer.BC, OutputTransducer.B71, OutputTransducer.CHA_1 };
        private static readonly OutputTransducer[] Speakers = { OutputTransducer.FF, OutputTransducer.AudiometerSpeakers, OutputTransducer.S_1, OutputTransducer.S_2 };

        /// <summary>
        /// The outputs the test logic offers for the hardware's sockets: each ear of the headphones
        /// and of the bone conductor, the high-frequency headphones, the inserts and both speakers.
        /// </summary>
        public static IEnumerable<OutputTransducer> ToTestOutputs(IEnumerable<OutputTransducer> sockets)
        {
            // Each matched socket adds a fixed pair, so different sockets in one group add the
            // same pair. For example, HdA200 and TDH39 both add SR50 and BC425_Left.
            List<OutputTransducer> outputs = new List<OutputTransducer>();
            foreach (OutputTransducer socket in sockets)
            {
                if (Headphones.Contains(socket))
                    outputs.AddRange(new[] { OutputTransducer.SR50, OutputTransducer.BC425_Left });
                else if (HighFrequencyHeadphones.Contains(socket))
                    outputs.AddRange(new[] { OutputTransducer.HDA280R, OutputTransducer.HDA280L });
                else if (Inserts.Contains(socket))
                    outputs.AddRange(new[] { OutputTransducer.InsertPhone_Right, OutputTransducer.InsertPhone_Left });
                else if (BoneConductors.Contains(socket))
                    outputs.AddRange(new[] { OutputTransducer.EarPhone_Right, OutputTransducer.EarPhone_Left });
                else if (Speakers.Contains(socket))
                    outputs.AddRange(new[] { OutputTransducer.FF_Right, OutputTransducer.FF_Left });
                else if (socket == OutputTransducer.None)
                    outputs.Add(OutputTransducer.NoSignal);
            }
            // Distinct removes the repeated pairs and keeps first-seen order. For example,
            // [HdA200, TDH39, None] gives [SR50, BC425_Left, NoSignal], and an empty input gives
            // an empty list.
            return outputs.Distinct().ToList();
        }

        /// <summary>
        /// The output whose calibration a set output uses: both ears of a transducer share it.
        /// </summary>
        public static OutputTransducer ToCalibrationOutput(OutputTransducer output)
        {
            // Both sides of one transducer fold into a single calibration output. HDA300 maps to
            // itself, so it shares that calibration with its left and high-frequency variants.
            switch (output)
            {
                case OutputTransducer.TDH39_Right:
                case OutputTransducer.TDH39_Left:
                case OutputTransducer.Right:
                case OutputTransducer.Left:
                    return OutputTransducer.Earphone;
                case OutputTransducer.HDA300:
                case OutputTransducer.HDA300Left:
                case OutputTransducer.KeeleHfRight:
                case OutputTransducer.KeeleHfLeft:
                case OutputTransducer.HighFrequencyRight:
                case OutputTransducer.HighFrequencyLeft:
                    return OutputTransducer.HDA300;
                case OutputTransducer.B71:
                    return OutputTransducer.Bone;
                case OutputTransducer.FF:
                case OutputTransducer.FF2:
                case OutputTransducer.FreeFieldRight:
                case OutputTransducer.FreeFieldLeft:
                    return OutputTransducer.FreeField;
                case OutputTransducer.IP30_3AFr:
                case OutputTransducer.MedRight:
                    return OutputTransducer.InsertRight;
                case OutputTransducer.IP30_3AFl:
                case OutputTransducer.IP30_MASK_3B:
                case OutputTransducer.MedLeft:
                    return OutputTransducer.InsertLeft;
                // Off becomes None, and None reaches the default branch and stays None. Callers
                // take either as "no transducer here".
                case OutputTransducer.Off:
                    return OutputTransducer.None;
                default:
                    // Any output not listed here uses calibration stored under its own name.
                    return output;
            }
        }

        /// <summary>
        /// The order of each array matters: Route takes the first name the output control supports,
        /// and falls back to the first entry when it supports none of them.
        /// </summary>
        private static readonly HardwareOutputTransducer[] EarphoneRight = { HardwareOutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_EARPHONE_INSITU, HardwareOutputTransducer.EarRight, HardwareOutputTransducer.EarphoneRight };
        private static readonly HardwareOutputTransducer[] EarphoneLeft = { HardwareOutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_LEFT_EARPHONE_INSITU, HardwareOutputTransducer.EarLeft, HardwareOutputTransducer.EarphoneLeft };
        private static readonly HardwareOutputTransducer[] Bone = { HardwareOutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_BONE_LEFT, HardwareOutputTransducer.BoneVibratorLeft };
        private static readonly HardwareOutputTransducer[] FreeFieldRight = { HardwareOutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_RIGHT, HardwareOutputTransducer.FrontRight, HardwareOutputTransducer.FreeFieldRight };
        private static readonly HardwareOutputTransducer[] FreeFieldLeft = { HardwareOutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_LEFT, HardwareOutputTransducer.FrontLeft, HardwareOutputTransducer.FreeFieldLeft };
        private static readonly HardwareOutputTransducer[] InsertRight = { HardwareOutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_INSERT, HardwareOutputTransducer.InsertEarRight };
        private static readonly HardwareOutputTransducer[] InsertLeft = { HardwareOutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_LEFT_INSERT, HardwareOutputTransducer.InsertEarLeft };

        /// <summary>
        /// The hardware outputs a set output may be routed to, in order: the hardware controls name
        /// their outputs differently.
        /// </summary>
        public static HardwareOutputTransducer[] ToHardwareOutputs(OutputTransducer output)
        {
            switch (output)
            {
                // HDA300 is routed as the right earphone, and the left side goes through
                // HDA300Left.
                case OutputTransducer.TDH39_Right:
                case OutputTransducer.HDA300:
                case OutputTransducer.KeeleHfRight:
                case OutputTransducer.Right:
                case OutputTransducer.HighFrequencyRight:
                    return EarphoneRight;
                case OutputTransducer.TDH39_Left:
                case OutputTransducer.HDA300Left:
                case OutputTransducer.KeeleHfLeft:
                case OutputTransducer.Left:
                case OutputTransducer.HighFrequencyLeft:
                    return EarphoneLeft;
                // Bone carries only left-side hardware names, so B71 and Bone always go to the
                // left bone output.
                case OutputTransducer.B71:
                case OutputTransducer.Bone:
                    return Bone;
                case OutputTransducer.FF:
                case OutputTransducer.FreeFieldRight:
                    return FreeFieldRight;
                case OutputTransducer.FF2:
                case OutputTransducer.FreeFieldLeft:
                    return FreeFieldLeft;
                case OutputTransducer.IP30_3AFr:
                case OutputTransducer.MedRight:
                    return InsertRight;
                case OutputTransducer.IP30_3AFl:
                case OutputTransducer.IP30_MASK_3B:
                case OutputTransducer.MedLeft:
                    return InsertLeft;
                default:
                    // An unknown output gets the single name None, so Route sets the hardware
                    // output to None.
                    return new[] { HardwareOutputTransducer.None };
            }
        }

        /// <summary>
        /// Routes the hardware output to the set output's name that the output control lists, or,
        /// where it lists none of them, to the name its transducer router takes.
        /// </summary>
        public static void Route(IOutputControl outputControl, IOutput hardwareOutput, OutputTransducer output)
        {
            HardwareOutputTransducer[] names = ToHardwareOutputs(output);
            // A null list of supported outputs counts as empty, so the first name is used.
            HardwareOutputTransducer[] supported = outputControl.SupportedOutputs ?? new HardwareOutputTransducer[0];
            // For example, FreeFieldRight with a control supporting FrontRight and FreeFieldRight
            // picks FrontRight, the earlier of the two in the array. With neither supported, it
            // takes the array's first name.
            hardwareOutput.Output = names.Where(name => supported.Contains(name)).DefaultIfEmpty(names[0]).First();
        }
    }
}
