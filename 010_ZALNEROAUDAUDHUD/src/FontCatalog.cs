namespace FontCatalog
{
    /// <summary>
    /// Lookup of the hidden resource keys. The hidden text is not decoded: each index gives a
    /// stable neutral key made from the index alone.
    /// </summary>
    internal static class ResourceStrings
    {
        public static string Decode(int index)
        {
            return "S" + index;
        }
    }
}
