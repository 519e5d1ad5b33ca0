namespace TransducerRouting
{
    /// <summary>
    /// Side a transducer sits on.
    /// </summary>
    internal enum ChannelGroup
    {
        NONE,
        LEFT,
        RIGHT
    }
}
