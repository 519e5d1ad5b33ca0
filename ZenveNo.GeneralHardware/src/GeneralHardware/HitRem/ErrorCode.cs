namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Result of a hardware HitRem measurement; a measurement ends with it cast to int, 0 being success.</summary>
    public enum ErrorCode
    {
        Success = 0,
        HighDistortion,
        IoFormat,
        MicrophoneCapsuleBroken,
        MicrophoneCapsuleError,
        MicrophoneMissingOrPreampError,
        MicrophonePreampError,
        NotEnoughMemoryForAmplificationOrNotEnoughMemoryForStimuliClip,
        ToneNotPresent,
    }
}
