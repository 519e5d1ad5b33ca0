namespace ReferenceControls
{
    /// <summary>
    /// Leading value of a reference data block, telling the device which block follows.
    /// </summary>
    internal static class WriteDataType
    {
        internal enum DataBlock : short
        {
            Linearization = 1,
            Substitution = 2
        }
    }
}
