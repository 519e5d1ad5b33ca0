// Stands in for ZenveNo.UsbCommunication.UsbCommunication, the USB link to a Magnum audiometer.
// The device behind it is simulated: it answers the Magnum commands as SimulatedCommunication
// does (versions, battery, data storage, firmware, codec, routing and LED commands) and raises
// the patient-response (0x1401) and battery (0x1480) events through RaiseEvent. It is found only
// while Stubs.StandInDevice.Attached is set, with the serial Stubs.StandInDevice.Serial.
// With a Thor product id the device behind it is the Thor stand-in (stubs/Thor/ThorDevice.cs).
using System.Collections.Generic;
using System.IO;
using ZenveNo.StandardCommunication;

namespace ZenveNo.UsbCommunication
{
    public class UsbCommunication : SimulatedCommunication
    {
        private readonly ThorDevice thorDevice;

        public UsbCommunication(int productId)
            : base(productId == ThorDevice.ProductId || productId == ThorDevice.LegacyProductId ? "Thor USB" : "Magnum USB")
        {
            ProductId = productId;
            if (productId == ThorDevice.ProductId || productId == ThorDevice.LegacyProductId)
                thorDevice = new ThorDevice(this);
        }

        /// <summary>The Thor device behind the link, or null for a Magnum.</summary>
        public ThorDevice ThorDevice
        {
            get { return thorDevice; }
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

        public override void SendCommand(ushort command, ref Parameters parameters, Stream data, int count)
        {
            if (thorDevice != null && Connected)
            {
                byte[] request = new byte[Parameters.Size];
                parameters.CopyTo(request, 0);
                Parameters reply = new Parameters();
                if (thorDevice.Answer(command, request, ref reply, data, count))
                {
                    reply.Position = 0;
                    parameters = reply;
                    return;
                }
            }
            base.SendCommand(command, ref parameters, data, count);
        }

        public override IList<long> FindDevices()
        {
            if (!Stubs.StandInDevice.Attached)
                return new List<long>();
            return base.FindDevices();
        }
    }
}
