namespace InputDevices
{
    /// <summary>
    /// The input was switched on or off (muted).
    /// </summary>
    internal delegate void GainChangedDelegate(bool active);
}
