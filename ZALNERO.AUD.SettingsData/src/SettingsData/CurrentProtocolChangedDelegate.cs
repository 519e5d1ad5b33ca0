/*
 * Signature for handlers told which Protocol has become the current one.
 */
namespace ZALNERO.AUD.SettingsData
{
    public delegate void CurrentProtocolChangedDelegate(Protocol protocol);
}
