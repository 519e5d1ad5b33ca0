namespace Messages
{
    /// <summary>
    /// Lookup of the part's hidden strings; gives a neutral value made from the index alone.
    /// </summary>
    internal static class StringResources
    {
        internal static string X3awVl9Iki(int index)
        {
            return "S" + index;
        }

        internal static string GetString(int index)
        {
            return "S" + index;
        }
    }
}
