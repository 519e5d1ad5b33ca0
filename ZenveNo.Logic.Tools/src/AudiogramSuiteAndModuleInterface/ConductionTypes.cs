namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum ConductionTypes
    {
        Undefined = -1,
        AC,
        Aerial,
        Air,
        AirConduction,
        AirOnly,
        All,
        BC,
        Bone,
        BoneConduction,
        BoneOnly,
        External,
        FF,
        FreeField,
        IA,
        Linking,
        Masking,
        None,
        NotInitializated,
        StSpch,
        air,
        bone,
        freeField,
        insert,
        none,
    }
}
