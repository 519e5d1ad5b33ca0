namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum Syllabic
    {
        /// <summary>
        /// Undefined is -1, so default(Syllabic) is SingleSyllabic.
        /// </summary>
        Undefined = -1,
        SingleSyllabic,
        MultiSyllabic,
    }
}
