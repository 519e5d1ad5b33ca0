/*
 * Outcome states of a threshold search, from responses at or below threshold to no response, with
 * Undefined as the default.
 */
namespace ZenveNo.GeneralHardware
{
    public enum HWThresholdStatus
    {
        Undefined,
        Response,
        Response_At_Threshold,
        Response_Below_Threshold,
        Response_Below_Hearing_Level,
        Response_Below_Frequency_Range,
        No_Response_At_Maximum,
        No_Response_Above_Frequency_Range,
    }
}
