/*
 * Adapts a test logic to the controller interface: Activate starts the logic, while Deactivate
 * only requests deactivation from it. With no active flag here, every call is passed straight
 * through.
 */
using ZALNERO.AUD.AUDLogic.TestLogic;

namespace ZALNERO.ABControlPanel.Controllers.Shared
{
    internal class TestLogicActivationController : IController
    {
        private readonly TestLogicBase testLogicBase;

        public TestLogicActivationController(TestLogicBase testLogicBase)
        {
            this.testLogicBase = testLogicBase;
        }

        public void Activate()
        {
            testLogicBase.Activate();
        }

        public void Deactivate()
        {
            testLogicBase.RequestDeactivate();
        }
    }
}
