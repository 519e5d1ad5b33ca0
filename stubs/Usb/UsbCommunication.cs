// Stands in for ZenveNo.UsbCommunication.UsbCommunication, the USB link to a Magnum audiometer.
// The device behind it is simulated: it answers the Magnum commands as SimulatedCommunication
// does (versions, battery, data storage, firmware, codec, routing and LED commands) and raises
// the patient-response (0x1401) and battery (0x1480) events through RaiseEvent. It is found only
// while Stubs.StandInDevice.Attached is set, with the serial Stubs.StandInDevice.Serial.
using System.Collections.Generic;
using ZenveNo.StandardCommunication;

namespace ZenveNo.UsbCommunication
{
    public class UsbCommunication : SimulatedCommunication
    {
        public UsbCommunication(int productId)
            : base("Magnum USB")
        {
            ProductId = productId;
        }

        /// <summary>Slowest transfer rate in bytes per second that new links accept.</summary>
        public static int SlowestTransferRate { get; set; }

        public int ProductId { get; private set; }

        public bool SendBulkWithDelay { get; set; }

        public override long Serial
        {
            get { return Stubs.StandInDevice.Serial; }
        }

        public override bool Connect(long serial)
        {
            if (!Stubs.StandInDevice.Attached)
                return false;
            return base.Connect(serial);
        }

        public override IList<long> FindDevices()
        {
            if (!Stubs.StandInDevice.Attached)
                return new List<long>();
            return base.FindDevices();
        }
    }
}
