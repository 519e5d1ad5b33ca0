/*
 * Parses a standard name. Only the exact, case-sensitive text "ICE" gives Standard.Ice, and
 * anything else, including null, gives Standard.Ansi.
 */
using System.Diagnostics.CodeAnalysis;
namespace ZALNERO.AUD.AUDCommon.Enums
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class StandardExstension
    {
        public static Standard FromString(string name)
        {
            if (name == "ICE")
                return Standard.Ice;
            return Standard.Ansi;
        }
    }
}
