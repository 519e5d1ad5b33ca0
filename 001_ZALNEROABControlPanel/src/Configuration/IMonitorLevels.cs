/*
 * Contract for one integer monitor level that can be read and written.
 */
namespace ZALNERO.ABControlPanel.Configuration
{
    internal interface IMonitorLevels
    {
        int MonitorLevel { get; set; }
    }
}
