using V54FG8wNwamVGZk2Ey;

namespace ebm6gr4WXc1JG0orpY
{
    /// <summary>
    /// A part of the Thor control that talks to the device through the command bus.
    /// </summary>
    internal abstract class ControlBase
    {
        private readonly ControlHost commandBus;

        protected ControlBase(ControlHost host)
        {
            commandBus = host;
        }

        internal ControlHost CommandBus
        {
            get { return commandBus; }
        }

        /// <summary>
        /// Brings the device part to its starting state after the link is opened.
        /// </summary>
        public virtual void Connect()
        {
        }

        /// <param name="visibleDisconnect">whether the device is still there to be told</param>
        public virtual void Disconnect(bool visibleDisconnect)
        {
        }
    }
}
