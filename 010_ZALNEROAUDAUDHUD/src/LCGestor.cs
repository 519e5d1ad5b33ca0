namespace ZALNERO.AUD.AUDHUD
{
    /// <summary>
    /// Lookup of the hidden phrases. The hidden text is not decoded: each index gives a stable
    /// neutral value made from the index alone.
    /// </summary>
    internal static class LCGestor
    {
        public static string NuevaFraseRef(int index)
        {
            return "S" + index;
        }
    }
}
