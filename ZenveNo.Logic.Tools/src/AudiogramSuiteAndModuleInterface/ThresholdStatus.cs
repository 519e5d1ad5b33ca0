namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum ThresholdStatus
    {
        /// <summary>
        /// Undefined is -1, so default(ThresholdStatus) is Heard. Members are numbered by position,
        /// so inserting one shifts every later value.
        /// </summary>
        Undefined = -1,
        Heard,
        NotHeard,
        NoResponse,
        HeardCenter,
        HeardRight,
        HeardLeft,
        CouldNotTest,
        DidNotTest,
        SameAsPrevious,
        ManuallyExcluded,
        Other,
        NoResponseAtMaximum,
        ResponseAtThreshold,
        ResponseBelowThresholdD,
        ResponseBelowHearingLevelA,
        ResponseBelowFrequencyRangeE,
        NoResponseAboveFrequencyRange,
        Left_Minus_Right,
        Left_Minus_Right_Negated,
        Right_Minus_Left,
        Right_Minus_Left_Negated,
        LeftRight_Minus_Center,
    }
}
