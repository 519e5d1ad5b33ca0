/*
 * Gives names to the space key and both control keys.
 */
namespace CommonTools
{
    /// <summary>Win32 virtual-key codes.</summary>
    public enum VirtualKeyStates
    {
        VK_SPACE = 0x20,
        VK_LCONTROL = 0xA2,
        VK_RCONTROL = 0xA3,
    }
}
