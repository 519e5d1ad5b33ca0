/*
 * Contract with Activate and Deactivate calls for a controller.
 */
namespace ZALNERO.ABControlPanel.Controllers
{
    internal interface IController
    {
        void Activate();

        void Deactivate();
    }
}
