/*
 * Shared ear side; because Undefined is -1, Left is member zero and the default value.
 */
namespace ZenveNo.GeneralSuiteAndModuleInterface
{
    public enum EarSide
    {
        Undefined = -1,
        Left,
        Right,
        Both,
    }
}
