/*
 * Flags, so both responses together are Response1 | Response2, value 3.
 */
using System;

namespace ZALNERO.AUD.AUDCommon.Enums
{
    [Flags]
    public enum PatientResponse
    {
        None = 0,
        Response1 = 1,
        Response2 = 2
    }
}
