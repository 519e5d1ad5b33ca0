/*
 * Flags choosing which parts of the calibration data an import or export covers; members combine
 * with |.
 */
using System;

namespace ZenveNo.GeneralHardware
{
    [Flags]
    public enum ImportExportOption
    {
        None = 0,
        Calibration = 1,
        CalibrationData = 2,
        CustomStandard = 4,
        Earphones = 8,
        Inserts = 16,
        FreeField = 32,
        FreeFieldHalf = 64,
        Loudspeakers = 128,
        SoundfieldLeft = 256,
        SoundfieldRight = 512,
        InputCalibration = 1024,
        OutputCalibration = 2048,
        Insitu = 4096,
        Transducers = 8192,
        /// <summary>
        /// Sets every bit but the sign bit, so it includes every named flag.
        /// </summary>
        All = 0x7FFFFFFF,
    }
}
