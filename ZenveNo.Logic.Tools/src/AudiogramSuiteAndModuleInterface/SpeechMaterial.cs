namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum SpeechMaterial
    {
        /// <summary>
        /// Undefined is -1, so default(SpeechMaterial) is Numbers.
        /// </summary>
        Undefined = -1,
        Numbers,
        Words,
        Sentences,
    }
}
