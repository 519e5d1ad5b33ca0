namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum LineTypes
    {
        /// <summary>
        /// Undefined is 0, so default(LineTypes) is Undefined.
        /// </summary>
        Undefined,
        Solid,
        Dotted,
        Dashed,
    }
}
