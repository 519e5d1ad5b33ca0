/*
 * Free-field presentation modes, with NoFreeField as the default value.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum FreeFieldMode
    {
        NoFreeField,
        FreeField,
        Monaural,
        Binaural,
    }
}
