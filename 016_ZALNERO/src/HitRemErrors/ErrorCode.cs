namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>
    /// Result of a reference or settling step; Success is 0, every other value is an error that
    /// ends the measurement (its number is the HardwareErrorException code).
    /// </summary>
    internal enum ErrorCode
    {
        Success = 0,
        IoFormat,
        ToneNotPresent,
        HighDistortion,
        MicrophoneCapsuleError,
        MicrophoneCapsuleBroken,
        MicrophonePreampError,
        MicrophoneMissingOrPreampError,
        NotEnoughMemoryForAmplificationOrNotEnoughMemoryForStimuliClip
    }
}
