/*
 * Units a channel level is given in, with Db_HL as the default.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum LevelMode
    {
        Db_HL = 0,
        DB_SPL = 1,
        EarLevel = 2,
        TLLevel = 3,
    }
}
