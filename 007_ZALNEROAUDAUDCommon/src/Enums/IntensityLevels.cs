/*
 * Intensity levels whose values are the dB numbers themselves, from -10 to 60 in steps of five;
 * Off is 999, well outside that range.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum IntensityLevels
    {
        MinusTen = -10,
        MinusFive = -5,
        Zero = 0,
        Five = 5,
        Ten = 10,
        Fifteen = 15,
        Twenty = 20,
        TwentyFive = 25,
        Thirty = 30,
        ThirtyFive = 35,
        Fourty = 40,
        FourtyFive = 45,
        Fifty = 50,
        FiftyFive = 55,
        Sixty = 60,
        Off = 999
    }
}
