/*
 * Supplies the running Windows Forms application's product version through IApplicationInfo.
 */
using System.Windows.Forms;

namespace ZALNERO.ABControlPanel.Configuration
{
    internal class ApplicationInfo : IApplicationInfo
    {
        public string ProductVersion
        {
            get
            {
                return Application.ProductVersion;
            }
        }
    }
}
