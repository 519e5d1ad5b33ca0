/*
 * Transducer type with a single member, None, which is also its default.
 */
namespace ZALNERO.AUD.AUDData
{
    public enum TransducerTypes
    {
        None
    }
}
