/*
 * Test types valued 0 to 13; Undefined is 0, so an unset value reads as Undefined.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum TestTypesForSettings
    {
        Undefined,
        Tone,
        Speech,
        Weber,
        MLD,
        SISI,
        HLS,
        MHA,
        Knaster,
        QuickSIN,
        toneDecay,
        HughsonWestlake,
        Bekesy,
        ExtendedRange
    }
}
