/*
 * Contract with RegisterForm for a Windows Forms form, plus Load and Save with no parameters.
 */
using System.Windows.Forms;

namespace ZALNERO.ABControlPanel.Views
{
    /// <summary>
    /// Interface for ViewLocationManagers.
    /// </summary>
    internal interface IViewLocationManager
    {
        void RegisterForm(Form form);
        void Load();
        void Save();
    }
}
