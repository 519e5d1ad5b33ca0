/*
 * Gives typed access to two strings of the ZenveNo.MelleFen.Properties.Resources resource set,
 * through a ResourceManager created on first use and the culture held in Culture.
 */
namespace ZenveNo.MelleFen.Properties
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// The part's string resources (Properties/Resources.resx).
    /// </summary>
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new ResourceManager("ZenveNo.MelleFen.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string AxisDefinedAsAnXAxis
        {
            // A null culture makes the ResourceManager use the current UI culture.
            get { return ResourceManager.GetString("AxisDefinedAsAnXAxis", resourceCulture); }
        }

        internal static string AxisNotDefinedAsAnXAxis
        {
            get { return ResourceManager.GetString("AxisNotDefinedAsAnXAxis", resourceCulture); }
        }
    }
}
