/*
 * Ear tested: left, right, both, or Undefined as the default.
 */
namespace ZenveNo.GeneralHardware
{
    public enum HWEarSide
    {
        Undefined,
        Left,
        Right,
        Bilateral,
    }
}
