/*
 * Three signal choices for MLD data; S0, as member zero, is the default.
 */
namespace ZALNERO.AUD.AUDData
{
    public enum MLDSignal
    {
        S0,
        SPi,
        NPi
    }
}
