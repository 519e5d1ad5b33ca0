namespace RAJ0HOlNqjDAI8DmFV
{
    /// <summary>Mode of a generator channel, sent with SetChannelMode and SetLiveDirect.</summary>
    internal enum ChannelMode : short
    {
        ZeroReference = 0,
        MaxReference = 1,
        Left = 2,
        Right = 3
    }
}
