namespace App.Measurement
{
    /// <summary>
    /// Messages of the measurements, from the part's resources.
    /// </summary>
    internal static class Text
    {
        internal static string MeasurepointsOutOfRange
        {
            get { return ZALNERO.Thor.Common.HardwareControl.Properties.Resources.ResourceManager.GetString("MeasurepointsOutOfRange"); }
        }
    }
}
