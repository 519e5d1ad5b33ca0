/*
 * Exposes the current Protocol and an event raised when it changes.
 */
namespace ZALNERO.AUD.SettingsData
{
    public interface IProtocolManager
    {
        Protocol CurrentProtocol { get; }

        event CurrentProtocolChangedDelegate CurrentProtocolChanged;
    }
}
