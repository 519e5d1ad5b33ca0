/*
 * Translates enums from this module into enums of referenced libraries. Each conversion is a fixed
 * switch with no shared state.
 */
using System;
using System.Runtime.CompilerServices;
using ZenveNo.GeneralHardware.Audiometer;
using ZALNERO.AUD.AUDCommon.Enums;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.MelleFen;

namespace ZALNERO.AUD.AUDCommon
{
    public static class EnumHelper
    {
        /// <summary>
        /// converts a enum value to a LineStyle which could be use in the graph control
        /// </summary>
        /// <param name="lineTypes">The instance.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LineStyle LineType2LineStyle(LineTypes lineTypes)
        {
            // Undefined and any value outside the listed members both give LineStyle.Undefined, so
            // this conversion never throws.
            switch (lineTypes)
            {
                case LineTypes.Undefined:
                    return LineStyle.Undefined;
                case LineTypes.Solid:
                    return LineStyle.Solid;
                case LineTypes.Dotted:
                    return LineStyle.Dotted;
                case LineTypes.Dashed:
                    return LineStyle.Dashed;
                default:
                    return LineStyle.Undefined;
            }
        }

        /// <summary>
        /// Converts an enum value to a SecondaryFilterType.
        /// </summary>
        /// <param name="value">The instance.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SecondaryFilterType MHADampning2SecondaryFilterType(MHADampning value)
        {
            // Unlike LineType2LineStyle, this has no fallback. A value outside the five listed
            // members, such as one cast from an integer, throws ArgumentOutOfRangeException naming
            // the parameter.
            switch (value)
            {
                case MHADampning.None: return SecondaryFilterType.Bypass; //0;
                case MHADampning.Six: return SecondaryFilterType.MHADamp6dBInOut;//4;
                case MHADampning.Twelve: return SecondaryFilterType.MHADamp12dBInOut; //8;
                case MHADampning.Eighteen: return SecondaryFilterType.MHADamp18dBInOut; //16;
                case MHADampning.Twentyfour: return SecondaryFilterType.MHADamp24dBInOut;//32;
                default: throw new ArgumentOutOfRangeException("value");
            }
        }
    }
}
