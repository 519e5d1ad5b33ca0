/*
 * Combines several controllers into one and passes Activate and Deactivate on to every added
 * controller, in the order they were added. Implementing IEnumerable together with Add lets
 * callers fill a group with collection-initializer syntax.
 */
using System.Collections;
using System.Collections.Generic;

namespace ZALNERO.ABControlPanel.Controllers
{
    class ControllerGroup : IController, IEnumerable<IController>
    {
        /// <summary>
        /// Children are kept in insertion order. A controller added twice is activated twice.
        /// </summary>
        readonly List<IController> testControllers = new List<IController>();

        public void Activate()
        {
            foreach (var c in testControllers)
            {
                c.Activate();
            }
        }

        public void Deactivate()
        {
            foreach (var c in testControllers)
            {
                c.Deactivate();
            }
        }

        public void Add(IController testController)
        {
            testControllers.Add(testController);
        }

        public IEnumerator<IController> GetEnumerator()
        {
            return testControllers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
