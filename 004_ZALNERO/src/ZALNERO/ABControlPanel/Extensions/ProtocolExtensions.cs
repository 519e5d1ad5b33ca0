/*
 * Converts a protocol's speech settings to and from one flat four-value enum, where the settings
 * are held as a measurement type plus a sub-measurement type. GetSpeechStoreType reads the pair
 * and SetSpeechStoreType writes it back, so UCL is represented as an SRT measurement with a UCL
 * sub type. The mapping is lossy: an SRT sub type other than None or UCL reads as SRT, and so does
 * an unlisted measurement type. Setting SRT then stores sub type None.
 */
using System.Linq.Expressions;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZALNERO.AUD.SettingsData;




namespace ZALNERO.ABControlPanel.Extensions
{
    public static class ProtocolExtensions
    {

        /// <summary>
        /// SRT is pinned to 0, so default(SpeechStoreType) and the fallback cases in both methods
        /// all land on SRT.
        /// </summary>
        public enum SpeechStoreType
        {
            SRT = 0,
            UCL,
            WR1,
            WR2
        }


        public static SpeechStoreType GetSpeechStoreType(this Protocol protocol)
        {
            switch (protocol.SpeechSettings.SpeechMeasurementTypes)
            {
                case SpeechMeasurementTypes.SRT:                    
                    // Only SRT looks at the sub type; WR1 and WR2 ignore it, so a WR1 protocol
                    // reads as WR1 whatever its sub type holds.
                    switch (protocol.SpeechSettings.SpeechSubMeasurementTypes)
                    {
                        case SubMeasurementTypes.None:
                            return SpeechStoreType.SRT;

                        case SubMeasurementTypes.UCL:
                            return SpeechStoreType.UCL;
                             
                        default:
                            return SpeechStoreType.SRT;
                    }                   

                case SpeechMeasurementTypes.WR1:
                    return SpeechStoreType.WR1;

                case SpeechMeasurementTypes.WR2:
                    return SpeechStoreType.WR2;

                default:
                    return SpeechStoreType.SRT;
            }
        }




        public static void SetSpeechStoreType(this Protocol protocol, SpeechStoreType speechStoreType)
        {
            // Both fields are written in every case, so any earlier sub type is overwritten; for
            // example, setting WR2 on a UCL protocol leaves WR2 with sub type None.
            switch (speechStoreType)
            {
                case SpeechStoreType.SRT:
                    protocol.SpeechSettings.SpeechMeasurementTypes = SpeechMeasurementTypes.SRT;
                    protocol.SpeechSettings.SpeechSubMeasurementTypes = SubMeasurementTypes.None;
                    break;                    

                case SpeechStoreType.UCL:
                    protocol.SpeechSettings.SpeechMeasurementTypes = SpeechMeasurementTypes.SRT;
                    protocol.SpeechSettings.SpeechSubMeasurementTypes = SubMeasurementTypes.UCL;
                    break;

                case SpeechStoreType.WR1:
                    protocol.SpeechSettings.SpeechMeasurementTypes = SpeechMeasurementTypes.WR1;
                    protocol.SpeechSettings.SpeechSubMeasurementTypes = SubMeasurementTypes.None;
                    break;

                case SpeechStoreType.WR2:
                    protocol.SpeechSettings.SpeechMeasurementTypes = SpeechMeasurementTypes.WR2;
                    protocol.SpeechSettings.SpeechSubMeasurementTypes = SubMeasurementTypes.None;
                    break;

                // Reached only for values outside the four names, such as an integer cast to the
                // enum; they are stored as plain SRT.
                default:
                    protocol.SpeechSettings.SpeechMeasurementTypes = SpeechMeasurementTypes.SRT;
                    protocol.SpeechSettings.SpeechSubMeasurementTypes = SubMeasurementTypes.None;
                    break;
            }
        }




    }
}
