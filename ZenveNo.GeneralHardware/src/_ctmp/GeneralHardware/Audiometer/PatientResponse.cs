namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum PatientResponse
    {
        Response1Pressed,
    }
}
