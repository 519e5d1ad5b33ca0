/*
 * Holds a list of extended filled curves and gives each one a tilted-bar fill whose slope depends
 * on its position in the list. Every AddCurve re-applies the settings to all curves, so earlier
 * curves keep their slopes and the new one gets the slope for its index. Dispose detaches and
 * disposes each curve, while ClearCurves only drops them from the list.
 */
namespace ZenveNo.MelleFen
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class FilledCurveExtendedManager : IDisposable
    {
        private readonly List<FilledCurveExtended> _curves;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyFillSettings()
        {
            // Runs over every curve each time, resetting any fill values changed on a curve since
            // the last add.
            int num = this._curves.Count;
            for (int i = 0; i < num; i++)
            {
                float num3;
                FilledCurveExtended extended = this._curves[i];
                // Slopes alternate sign with growing magnitude so neighbouring curves tilt in
                // opposite directions: 0.25, -0.25, 0.5, -0.5, 0.75, -0.75, 1, -1 for indices 0 to
                // 7.
                switch (i)
                {
                    case 0:
                        num3 = 0.25f;
                        break;

                    case 1:
                        num3 = -0.25f;
                        break;

                    case 2:
                        num3 = 0.5f;
                        break;

                    case 3:
                        num3 = -0.5f;
                        break;

                    case 4:
                        num3 = 0.75f;
                        break;

                    case 5:
                        num3 = -0.75f;
                        break;

                    case 6:
                        num3 = 1f;
                        break;

                    case 7:
                        num3 = -1f;
                        break;

                    default:
                        // From the ninth curve on, the slope is 0.
                        num3 = 0f;
                        break;
                }
                // Fill type, distance and offset are the same for every curve; only the slope
                // differs.
                extended.Fill = FilledCurveExtended.FillType.TiltedBars;
                extended.Distance = 1.75f;
                extended.Offset = 10f;
                extended.TiltedSlope = num3;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FilledCurveExtendedManager()
        {
            this._curves = new List<FilledCurveExtended>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddCurve(FilledCurveExtended curve)
        {
            this._curves.Add(curve);
            this.ApplyFillSettings();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCurves()
        {
            // The curves are dropped without being disposed or detached from their coordinate
            // system.
            this._curves.Clear();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            using (List<FilledCurveExtended>.Enumerator enumerator = this._curves.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    FilledCurveExtended current = enumerator.Current;
                    // Null entries in the list are skipped.
                    if (current != null)
                    {
                        // The coordinate system is cleared before disposal, so each curve is
                        // detached first.
                        current.CoordinateSystem = null;
                        current.Dispose();
                    }
                }
            }
            this._curves.Clear();
        }
    }
}
