/*
 * Key codes passed to KeyDelegate handlers. Values 0 to 18 cover the per-channel frequency,
 * intensity and tone switch keys and the shared function keys.
 */
namespace ZenveNo.GeneralHardware.Auxiliary
{
    /// <summary>Keys of the audiometer keyboard.</summary>
    public enum Key
    {
        Ch1FreqDecrement = 0,
        Ch1FreqIncrement = 1,
        Ch1NotchDecreaseIntensity = 2,
        Ch1ToneSwitch = 3,
        Ch2FreqDecrement = 4,
        Ch2FreqIncrement = 5,
        Ch2NotchDecreaseIntensity = 6,
        Ch2ToneSwitch = 7,
        ExtendedRange = 8,
        F1 = 9,
        F2 = 10,
        F3 = 11,
        F4 = 12,
        Function = 13,
        GO = 14,
        Listen = 15,
        Reverse = 16,
        Store = 17,
        Talk = 18,
    }
}
