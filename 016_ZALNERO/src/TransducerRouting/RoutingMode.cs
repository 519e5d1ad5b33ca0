namespace TransducerRouting
{
    /// <summary>
    /// Routing mode byte of the routing command: which side, bone, or no output.
    /// </summary>
    internal enum RoutingMode : byte
    {
        Left = 0,
        Right = 1,
        Bone = 2,
        None = 4
    }
}
