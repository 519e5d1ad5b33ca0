/*
 * Callbacks of the device link for device events, unknown events, removal, a replaced link, an
 * established connection and meter levels.
 */
using System.IO;

namespace ZenveNo.StandardCommunication
{
    public delegate void NewEventDelegate(ushort command, Parameters parameters, Stream stream, int length);

    /// <summary>
    /// SimulatedCommunication calls this for an event that has no registered receiver, passing a
    /// null stream and size 0, and ignores the result.
    /// </summary>
    public delegate bool UnknownEventDelegate(ushort eventId, ref Parameters parameters, Stream stream, int dataSize);

    public delegate void SurpriseRemovedDelegate();

    public delegate void CommunicationChangedDelegate(IStandardCommunication communication);

    public delegate void ConnectionEstablishedDelegate();

    public delegate void VuMeterDataDelegate(double level);
}
