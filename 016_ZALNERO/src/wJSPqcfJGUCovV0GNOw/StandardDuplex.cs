namespace wJSPqcfJGUCovV0GNOw
{
    /// <summary>
    /// Base of the wave devices that play to and record from the same stream.
    /// </summary>
    internal abstract class StandardDuplex
    {
        protected StandardDuplex()
        {
        }
    }
}
