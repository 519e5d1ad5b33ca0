namespace ZenveNo.UI
{
    /// <summary>
    /// How a caption is broken into lines.
    /// </summary>
    public enum Wrap
    {
        None,
        EveryWord
    }
}
