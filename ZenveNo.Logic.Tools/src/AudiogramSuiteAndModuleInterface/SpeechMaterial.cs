namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum SpeechMaterial
    {
        Undefined = -1,
        None,
        Numbers,
        Sentences,
        Words,
    }
}
