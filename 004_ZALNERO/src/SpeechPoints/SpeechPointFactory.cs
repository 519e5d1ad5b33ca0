using System.Linq;
using AuditBaseCommunication;
using ZALNERO.ABControlPanel.Extensions;
using ZenveNo.GeneralSuiteAndModuleInterface;

namespace SpeechPoints
{
    /// <summary>
    ///     Factory for speech point stored messages
    /// </summary>
    internal static class SpeechPointFactory
    {
        /// <summary>
        /// Gets speech point store message from the input parameters
        /// </summary>
        /// <param name="side">Side</param>
        /// <param name="recognition">Recognition</param>
        /// <param name="maskingFlag">Masking flag</param>
        /// <param name="maskingLevel">Masking level</param>
        /// <param name="score">Score</param>
        /// <param name="storeType">Store type</param>
        /// <returns>Speech point stored message</returns>
        public static SpeechPointStoredMessage CreateSpeechPoint(EarSide side, double recognition, bool maskingFlag, double maskingLevel, int score, ProtocolExtensions.SpeechStoreType storeType)
        {
            // The double-to-int casts truncate toward zero, so 42.7 becomes 42 and -5.5 becomes
            // -5.
            var sizes = new SpeechPointStoredMessage
            {
                Side =
                    side == EarSide.Right
                        ? SpeechPointStoredMessage.EarSide.Right
                        : SpeechPointStoredMessage.EarSide.Left,
                RecognitionLevel = (int)recognition,
                MaskingFlag = maskingFlag,
                MaskingLevel = (int)maskingLevel,
                Score = score
            };

            //Type of SRTCurve
            switch (storeType)
            {
                // SRT is stored as the SRT curve. Store types not listed here leave
                // Type at its default value.
                case ProtocolExtensions.SpeechStoreType.SRT:
                    sizes.Type = SpeechPointStoredMessage.CurveType.SRT;
                    break;
                case ProtocolExtensions.SpeechStoreType.UCL:
                    sizes.Type = SpeechPointStoredMessage.CurveType.UCL;
                    break;
                case ProtocolExtensions.SpeechStoreType.WR1:
                    sizes.Type = SpeechPointStoredMessage.CurveType.MD1;
                    break;
                case ProtocolExtensions.SpeechStoreType.WR2:
                    sizes.Type = SpeechPointStoredMessage.CurveType.MD2;
                    break;
            }
            return sizes;
        }
    }
}
