/*
 * Queries the DirectSound device list, to check whether a Magnum card is the first listed device
 * or to collect the names of the other output devices. A new enumeration is made on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.DirectX.DirectSound;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;

namespace ZALNERO.Magnum.Hardware.MagnumHardware
{
    public static class MagnumSetup
    {
        public static bool IsMagnumDefaultDevice() {
            DevicesCollection availableDevices = new DevicesCollection();

            // DirectSound lists the primary sound driver first, so index 1 is the first real
            // device. With fewer than two entries the result is false.
            if (availableDevices.Count >= 2) {
                if (
                    InteropTools.IsHardwareType(
                        availableDevices[1].DriverGuid,
                        CardType.Magnum))
                {
                    return true;
                }
            }

            return false;
        }

        public static List<string> GetListOffOutputDevices()
        {
            List<string> listOfDevices = new List<string>();

            DevicesCollection available = new DevicesCollection();

            for (int i = 0; i < available.Count; i++)
            {
                // Entries with an empty module name, such as the primary driver entry, are
                // skipped.
                if (available[i].ModuleName != "")
                {
                    // Contains is case-sensitive, so only descriptions with "Magnum" in this exact
                    // case are excluded. Duplicate descriptions are kept, in enumeration order.
                    if(!available[i].Description.Contains("Magnum"))
                    {
                        listOfDevices.Add(available[i].Description);
                    }
                }
            }

            return listOfDevices;
        }
    }
}
