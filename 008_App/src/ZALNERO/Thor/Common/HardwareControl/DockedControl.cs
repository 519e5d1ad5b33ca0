using ZenveNo.HardwareControl.Hardware;

namespace ZALNERO.Thor.Common.HardwareControl
{
    /// <summary>
    /// The docked state of the device: connecting it switches the device's measure mode off, so
    /// the stored data is read from an idle device.
    /// </summary>
    internal class DockedControl : ControlBase, IDockedControl
    {
        public DockedControl(ControlHost host) : base(host)
        {
        }

        public override void Connect()
        {
            CommandBus.SendCommand(CommandCode.MeasureMode, ChannelFlags.None);
        }
    }
}
