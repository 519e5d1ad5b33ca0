/*
 * Inputs the attenuator test can connect, with None as 0, including Open and ShortCircuit beside
 * the named transducers.
 */
namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public enum DirectInputTransducer
    {
        None = 0,
        A1 = 1,
        A2 = 2,
        BbModelZ = 3,
        HrExternal = 4,
        Microphone1 = 5,
        Open = 6,
        ProbeTubeIn = 7,
        /// <summary>
        /// ProbeTubeInCalType1 to ProbeTubeInCalType9 run consecutively from 8 to 16, so the type
        /// number is the value minus 7 (for example, 12 gives Type5).
        /// </summary>
        ProbeTubeInCalType1 = 8,
        ProbeTubeInCalType2 = 9,
        ProbeTubeInCalType3 = 10,
        ProbeTubeInCalType4 = 11,
        ProbeTubeInCalType5 = 12,
        ProbeTubeInCalType6 = 13,
        ProbeTubeInCalType7 = 14,
        ProbeTubeInCalType8 = 15,
        ProbeTubeInCalType9 = 16,
        ShortCircuit = 17,
        SpecialHd280Pro = 18,
        TdH39 = 19,
        TdH49 = 20,
    }
}
