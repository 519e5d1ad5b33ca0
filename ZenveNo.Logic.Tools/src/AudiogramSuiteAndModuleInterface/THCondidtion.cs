namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum THCondidtion
    {
        Aided,
        None,
        NotInitializated,
        Unaided,
        Undifined,
        Unknown,
    }
}
