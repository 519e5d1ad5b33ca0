/*
 * Flag set of ear sides, where Left | Right (value 3) marks both ears.
 */
using System;

namespace ZenveNo.GeneralHardware.DeviceSync
{
    [Flags]
    public enum Side
    {
        None = 0,
        Left = 1,
        Right = 2,
    }
}
