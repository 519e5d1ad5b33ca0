namespace ZALNERO.AUD.AUDLogic.TestLogic
{
    /// <summary>
    /// What a stored tone point is: a threshold (AIR), a comfortable level (MCL) or a user
    /// controlled level (UCL); MW, PTA and SISI are the further store types of the tone HUD.
    /// </summary>
    public enum ToneStoreType
    {
        AudibleIntensityReference,
        MostComfortableLevel,
        UserControlledLevel,
        MW,
        PTA,
        SISI
    }
}
