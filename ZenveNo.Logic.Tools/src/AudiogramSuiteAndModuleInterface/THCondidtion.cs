namespace ZenveNo.AudiogramSuiteAndModuleInterface
{
    public enum THCondidtion
    {
        /// <summary>
        /// Unknown is -1, so default(THCondidtion) is Unaided.
        /// </summary>
        Unknown = -1,
        Unaided,
        Aided,
    }
}
