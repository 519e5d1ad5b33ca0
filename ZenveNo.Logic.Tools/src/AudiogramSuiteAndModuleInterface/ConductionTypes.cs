namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum ConductionTypes
    {
        /// <summary>
        /// Undefined is -1, so default(ConductionTypes) is None, not Undefined.
        /// </summary>
        Undefined = -1,
        None,
        Air,
        Bone,
        FreeField,
        External,
        Masking,
        IA,
        StSpch,
        Linking,
        All,
    }
}
