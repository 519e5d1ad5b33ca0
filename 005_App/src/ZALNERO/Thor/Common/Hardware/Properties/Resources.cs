/*
 * Gives lazy access to the assembly's embedded resource table and reads one named string from it
 * in the chosen Culture.
 */
using System.Globalization;
using System.Resources;

namespace ZALNERO.Thor.Common.Hardware.Properties
{
    /// <summary>
    /// The part's resources: the local settings a device starts with.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("ZALNERO.Thor.Common.Hardware.Properties.Resources", typeof(Resources).Assembly);
                return resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Reads the entry named like the method; while Culture is null, ResourceManager uses the
        /// thread's current UI culture.
        /// </summary>
        internal static string fwFXjUOcKB()
        {
            return ResourceManager.GetString("fwFXjUOcKB", Culture);
        }
    }
}
