namespace BRX8YZculvQqgXaxx5
{
    /// <summary>
    /// A captured block is ready; lagging tells that the reader fell more than one block behind.
    /// </summary>
    internal delegate void DataReadyHandler(byte[] data, bool lagging);
}
