/*
 * Builds small XML calibration templates for a fixed set of transducers, each returned as a new
 * UTF-8 byte array. Every getter passes one fixed transducer name to Template, which wraps it in a
 * single empty CalibrationTemplate element; no state is shared, so calls can come in any order.
 */
using System.Text;

namespace EmbeddedCalibrationData
{
    /// <summary>
    /// Calibration templates of the transducers, as XML documents; each names its transducer and
    /// holds no values.
    /// </summary>
    internal static class CalibrationDataSource
    {
        /// <summary>
        /// The getters differ only in the name they pass, so a new transducer needs only a new
        /// getter and no change to Template.
        /// </summary>
        internal static byte[] GetTdh39Template()
        {
            return Template("Tdh39");
        }

        internal static byte[] GetInsertEarphoneTemplate()
        {
            return Template("InsertEarphone");
        }

        internal static byte[] GetStaxShieldTemplate()
        {
            return Template("StaxShield");
        }

        internal static byte[] GetAurisControlStaxTemplate()
        {
            return Template("AurisControlStax");
        }

        internal static byte[] GetHifiBcTemplate()
        {
            return Template("HifiBc");
        }

        internal static byte[] GetMba4A28OhmTemplate()
        {
            return Template("Mba4A28Ohm");
        }

        internal static byte[] GetTdhXTemplate()
        {
            return Template("TdhX");
        }

        internal static byte[] GetHifiArDriverTemplate()
        {
            return Template("HifiArDriver");
        }

        internal static byte[] GetSpeakerTemplate()
        {
            return Template("Speaker");
        }

        internal static byte[] GetTdhX5Template()
        {
            return Template("TdhX5");
        }

        internal static byte[] GetMbA7Template()
        {
            return Template("MbA7");
        }

        internal static byte[] GetSpeakerFarField2018Template()
        {
            return Template("SpeakerFarField2018");
        }

        internal static byte[] GetSpeakerNearField2018Template()
        {
            return Template("SpeakerNearField2018");
        }

        internal static byte[] GetAurisControlSpeaker2018Template()
        {
            return Template("AurisControlSpeaker2018");
        }

        internal static byte[] GetAurisControlStax2018Template()
        {
            return Template("AurisControlStax2018");
        }

        /// <summary>
        /// The name is concatenated as it is, without XML escaping, so it must not contain quotes,
        /// angle brackets or ampersands; the names passed here are letters and digits only. For
        /// "Tdh39" the result is the bytes of &lt;CalibrationTemplate Transducer="Tdh39" /&gt;.
        /// </summary>
        private static byte[] Template(string transducer)
        {
            return Encoding.UTF8.GetBytes("<CalibrationTemplate Transducer=\"" + transducer + "\" />");
        }
    }
}
