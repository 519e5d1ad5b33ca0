/*
 * Exposes one read-only keyboard flag, implemented here by ProtocolModel.
 */
namespace ZALNERO.ABControlPanel.Configuration
{
    internal interface IKeyboardSetup
    {
        bool SwapIntensityKeysOnPcKeyboard { get; }
    }
}
