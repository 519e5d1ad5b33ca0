/*
 * Press and release events of the two patient response buttons.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum PatientResponse
    {
        Response1Pressed = 0,
        Response1Unpressed = 1,
        Response2Pressed = 2,
        Response2Unpressed = 3,
    }
}
