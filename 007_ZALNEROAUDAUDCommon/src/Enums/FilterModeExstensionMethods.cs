/*
 * Converts the local FilterMode enum into the FilterType used by the audiometer library. Each of
 * the three modes has one matching type, and any other value throws instead of being given a
 * default filter.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using ZenveNo.GeneralHardware.Audiometer;


namespace ZALNERO.AUD.AUDCommon.Enums
{
    public static class FilterModeExstensionMethods
    {       
        public static FilterType GetAsFilterType(this FilterMode filterMode)
        {
            switch (filterMode)
            {
               case FilterMode.Linear:
                    return FilterType.Linear;
                case FilterMode.FF_Equiv:
                    return FilterType.FFEquiv;
                case FilterMode.Non_Linear:
                    return FilterType.NonLinear;
                default:
                    throw new ArgumentOutOfRangeException("filterMode");
            }
        }
    }
}
