/*
 * Levels from 50 to 80 dB in steps of five, each valued by its dB count.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum KnasterNormalHearingLevel
    {
        Fifty_dB = 50,
        FiftyFive_dB = 55,
        Sixty_dB = 60,
        SixtyFive_dB = 65,
        Seventy_dB = 70,
        SeventyFive_dB = 75,
        Eighty_dB = 80
    }
}
