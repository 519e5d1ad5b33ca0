/*
 * Loads named byte-array resources from this assembly's resource set through a ResourceManager
 * created on first use.
 */
using System.Globalization;
using System.Resources;

namespace ZALNERO.Thor.Common.HardwareControl.Properties
{
    /// <summary>
    /// The part's resources: the packed licence checker the licence validator loads.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceManager == null)
                    resourceManager = new ResourceManager("ZALNERO.Thor.Common.HardwareControl.Properties.Resources", typeof(Resources).Assembly);
                return resourceManager;
            }
        }

        internal static CultureInfo Culture { get; set; }

        internal static byte[] y5fg3qweRd()
        {
            // When Culture is null, the ResourceManager uses the current UI culture. The cast
            // throws InvalidCastException if the named resource is not a byte array.
            return (byte[])ResourceManager.GetObject("y5fg3qweRd", Culture);
        }

        internal static byte[] QvTgXTdfUP()
        {
            return (byte[])ResourceManager.GetObject("QvTgXTdfUP", Culture);
        }

        internal static byte[] pEXgej86J9()
        {
            return (byte[])ResourceManager.GetObject("pEXgej86J9", Culture);
        }
    }
}
