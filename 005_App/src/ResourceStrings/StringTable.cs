namespace ResourceStrings
{
    /// <summary>
    /// Lookup of the part's hidden strings; gives a neutral value made from the index alone.
    /// </summary>
    internal static class StringTable
    {
        internal static string GetString(int index)
        {
            return "S" + index;
        }
    }
}
