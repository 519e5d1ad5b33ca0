namespace ZALNERO.Thor.Common.HardwareControl
{
    /// <summary>Device signal that an output transducer drives, sent with the transducer type.</summary>
    internal enum SignalId : short
    {
        None = 0,
        DEVICE_RECEIVER = 1,
        LightOutA = 2,
        LightOutB = 3,
        LightOutC = 4,
        LightOutD = 5,
        Door1Lock = 6,
        Door2Lock = 7,
        Output0 = 8,
        Output1 = 9,
        HoldLight1 = 10,
        HoldLight2 = 11,
        DoorMotorAOn = 12,
        DoorMotorAOff = 13,
        DoorMotorBOn = 14,
        DoorMotorBOff = 15,
        Shutter = 16
    }
}
