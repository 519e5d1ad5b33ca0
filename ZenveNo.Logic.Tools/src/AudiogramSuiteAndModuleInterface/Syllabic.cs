namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum Syllabic
    {
        Undefined = -1,
        MultiSyllabic,
        None,
        SingleSyllabic,
    }
}
