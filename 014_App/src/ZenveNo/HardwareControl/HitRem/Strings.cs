namespace ZenveNo.HardwareControl.HitRem
{
    /// <summary>Messages of the HitRem curves.</summary>
    internal static class Strings
    {
        internal const string WrongNumberOfValues = "Wrong number of values";
    }
}
