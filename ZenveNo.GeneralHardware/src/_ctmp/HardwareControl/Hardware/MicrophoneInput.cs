namespace ZenveNo.HardwareControl.Hardware
{
    public enum MicrophoneInput
    {
        None,
        ApplicationInput1,
        ApplicationInput2,
        Calibrator,
        Casing,
        CasingAccelerometer,
        Front,
        MICROPHONE1,
        MICROPHONE2,
        MICROPHONE3,
        MICROPHONE4,
        MeasurementIntput,
        Microphone,
        RigidCouplerAccelerometer,
        Synchronisation,
        Tactile,
    }
}
