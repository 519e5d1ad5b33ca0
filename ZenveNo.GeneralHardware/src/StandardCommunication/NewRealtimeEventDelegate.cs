using System.IO;

namespace ZenveNo.StandardCommunication
{
    /// <summary>A device event the receiver answers at once: it writes the reply data into the stream.</summary>
    public delegate void NewRealtimeEventDelegate(ushort eventId, ref Parameters parameters, Stream stream, int length);
}
