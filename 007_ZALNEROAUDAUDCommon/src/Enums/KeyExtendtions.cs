/*
 * Wraps hardware Key values in EnumWrapper<Key> for display. The static constructor runs before
 * either method and registers this assembly's resource manager, so wrapper text is looked up in
 * these resources.
 */
using System.Diagnostics.CodeAnalysis;
using ZenveNo.GeneralHardware.Auxiliary;
using ZALNERO.AUD.AUDCommon.Properties;
using ZenveNo.Logic.Tools;


namespace ZALNERO.AUD.AUDCommon.Enums
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class KeyExtendtions
    {
        static KeyExtendtions()
        {
            EnumWrapper<Key>.SetResourceManager(Resources.ResourceManager);
        }

        public static string ToEnumWrapperString(this Key key)
        {
            return new EnumWrapper<Key>(key).ToString();
        }

        public static EnumWrapper<Key> GetEnumWrapper(this Key key)
        {
            return new EnumWrapper<Key>(key);
        }
    }
}
