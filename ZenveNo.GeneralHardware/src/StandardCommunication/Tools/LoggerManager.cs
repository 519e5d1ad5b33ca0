using System.Resources;
using ZenveNo.HardwareControl;

namespace ZenveNo.StandardCommunication.Tools
{
    /// <summary>Keeps the device's log settings; its texts come from the given resources.</summary>
    public class LoggerManager : ILoggerManager
    {
        private readonly ResourceManager resourceManager;
        private readonly IHardwareControl hardwareControl;

        public LoggerManager(ResourceManager resourceManager, IHardwareControl hardwareControl)
        {
            this.resourceManager = resourceManager;
            this.hardwareControl = hardwareControl;
        }
    }
}
