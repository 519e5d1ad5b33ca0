/*
 * Output routes; Undefined is 0, so an unset field reads Undefined, and the rest count up from
 * Right as 1 to HfLeft as 21.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum OutputChannel
    {
        Undefined,
        Right,
        Left,
        Bone_Right,
        Bone_Left,
        FF1,
        FF1L,
        FF2,
        InsertRight,
        InsertLeft,
        Insert_Mask,
        Off,
        Both,
        Bone,
        InsertBoth,
        AudiometricHeadPhones,
        HF_HLS_Sockets,
        FF,
        HfHlsRight,
        HfHlsLeft,
        HfRight,
        HfLeft
    }
}
