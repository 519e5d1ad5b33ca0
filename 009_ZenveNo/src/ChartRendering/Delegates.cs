namespace ChartRendering
{
    /// <summary>
    /// Raised when the shared device has been (re)initialised.
    /// </summary>
    internal delegate void DeviceResetHandler();

    /// <summary>
    /// Called when the device is lost or reset.
    /// </summary>
    internal delegate void RenderCallback();
}
