/*
 * A protocol record whose settings are held as a raw byte array.
 */
namespace SELDAVEX.Common.DatabaseInterface
{
    public interface IProtocol
    {
        byte[] Settings { get; set; }
    }
}
