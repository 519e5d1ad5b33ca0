/*
 * Turns the device's list of sockets into the calibration outputs to use. It walks the sockets in
 * order and appends the outputs each one serves. A socket outside the known groups passes through
 * as itself. Nothing is removed as a duplicate, so two headphone sockets give Earphone twice.
 */
using System.Collections.Generic;
using ZenveNo.GeneralHardware.Audiometer;

namespace CalibrationStore
{
    /// <summary>
    /// The calibrated outputs of the store that the device's sockets serve: headphones the
    /// earphone, inserts both inserts, speakers the loudspeaker and free-field outputs, the bone
    /// conductor the bone.
    /// </summary>
    internal static class DeviceOutputs
    {
        internal static List<OutputTransducer> GetCalibrationOutputs(IEnumerable<OutputTransducer> sockets)
        {
            // A new list is built on each call; an empty socket list gives an empty result.
            List<OutputTransducer> outputs = new List<OutputTransducer>();
            foreach (OutputTransducer socket in sockets)
            {
                switch (socket)
                {
                    case OutputTransducer.HdA200:
                    case OutputTransducer.HdA300:
                    case OutputTransducer.DD45:
                    case OutputTransducer.KeysonicHDA200:
                        outputs.Add(OutputTransducer.Earphone);
                        break;
                    case OutputTransducer.Etymotic_ER3A:
                    case OutputTransducer.Etymotic_ER2:
                    case OutputTransducer.EtymoticER3C:
                        // Each insert socket adds the left insert before the right.
                        outputs.AddRange(new[] { OutputTransducer.InsertLeft, OutputTransducer.InsertRight });
                        break;
                    case OutputTransducer.FF:
                    case OutputTransducer.AudiometerSpeakers:
                        // Each loudspeaker or free-field socket adds all nine outputs, so a device
                        // with both FF and AudiometerSpeakers gets the nine twice.
                        outputs.AddRange(new[]
                        {
                            OutputTransducer.Loudspeaker, OutputTransducer.SoundfieldLeft, OutputTransducer.SoundfieldRight,
                            OutputTransducer.FreeField, OutputTransducer.FreeFieldMask, OutputTransducer.FreeFieldLeft,
                            OutputTransducer.FreeFieldRight, OutputTransducer.LeftAttachedSpeaker, OutputTransducer.RightAttachedSpeaker
                        });
                        break;
                    case OutputTransducer.BC:
                        outputs.Add(OutputTransducer.Bone);
                        break;
                    default:
                        // An unlisted socket, Earphone included, is kept as its own calibration
                        // output.
                        outputs.Add(socket);
                        break;
                }
            }
            return outputs;
        }
    }
}
