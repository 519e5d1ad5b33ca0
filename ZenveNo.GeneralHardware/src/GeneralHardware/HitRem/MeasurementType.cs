namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>
    /// Ids of the HitRem measurements (MeasurementId). All lie in the group 0x00070000 that the
    /// adapters' RequestStart checks against the licence; the simulated measurements combine
    /// members with |, which stays inside the group.
    /// </summary>
    public enum MeasurementType
    {
        Rms = 0x00070001,
        PlatformHarmonicDistortion = 0x00070002,
        EqInputNoise = 0x00070003,
        SingleFrequency = 0x00070004,
        TripleFrequency = 0x00070005,
        Fft = 0x00070006,
        MultiInputs = 0x00070008,
        Simple = 0x00070010,
        Spectrum = 0x00070020,
        Weighting = 0x00070040,
        SingleValueResult = 0x00070080,
        CalibrationSF = 0x00070100,
        FixedSweep = 0x00070200,
        Hardocp = 0x00070400,
        Local = 0x00070800,
        AttackRelease = 0x00071001,
        HearingTubeCalibration = 0x00071002,
        CouplerCalibration = 0x00071003,
        BatteryCalibration = 0x00071004,
        PreRecordedData = 0x00071005,
        PreRecordedDataCal = 0x00071006,
        EqInputNoiseSweptMeasurement = 0x00071007,
        ORFTripleMeasurement = 0x00071008,
        TimeDelay = 0x00071009,
        HitRem_FFT = 0x0007100A,
        HitRem_FftMultiInputs = 0x0007100B,
        HitRem_InputOutput = 0x0007100C,
        HitRem_IO = 0x0007100D,
        HitRem_IMD = 0x0007100E,
        HitRem_NoiseMeasurement = 0x0007100F,
        HitRem_DelayMeasurement = 0x00071010,
        FftForAttenuatorTest = 0x00072001,
        FftMultiInputForAttenuatorTest = 0x00072002,
    }
}
