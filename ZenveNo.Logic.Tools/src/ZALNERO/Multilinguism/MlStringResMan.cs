namespace ZALNERO.Multilinguism
{
    /// <summary>Multilingual string lookup; with no translation table loaded a key is its own text.</summary>
    public static class MlStringResMan
    {
        public static string String(string key)
        {
            return key;
        }
    }
}
