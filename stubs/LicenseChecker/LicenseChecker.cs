// Stands in for the vendor licence-checker assembly that LicenseProxy (016) unpacks from its
// resources and loads: a checker picked by its type GUID, built with the device serial, with a key
// check (one string) and a feature check (two ints). It holds no keys and refuses everything.
using System.Runtime.InteropServices;

namespace LicenseChecker
{
    [Guid("F1F15AE7-2996-44FD-876F-16F89E545E30")]
    public class LicenseChecker
    {
        public LicenseChecker(long serial)
        {
            Serial = serial;
        }

        public long Serial { get; private set; }

        public bool CheckKey(string key)
        {
            return false;
        }

        public bool CheckFeature(int feature, int module)
        {
            return false;
        }
    }
}
