/*
 * A test record made of a name, an ear side id and raw data bytes.
 */
namespace SELDAVEX.Common.DatabaseInterface
{
    public interface ITest
    {
        string Name { get; set; }

        int EarSideId { get; set; }

        byte[] Data { get; set; }
    }
}
