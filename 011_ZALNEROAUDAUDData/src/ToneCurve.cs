/*
 * A list of tone points looked up by exact frequency, where each lookup scans in order and returns
 * the first match.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZALNERO.AUD.AUDData
{
  public class ToneCurve : List<TonePoint>
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public double GetIntensity(double frequency)
    {
      foreach (TonePoint tonePoint in this)
      {
        // Exact double equality applies, so 1000.0 matches a point at 1000.0 but 999.9999 does
        // not.
        if (tonePoint.Frequency == frequency)
          return tonePoint.GetMostValuableIntensity();
      }
      // double.MinValue signals that no point has this frequency.
      return double.MinValue;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public TonePoint GetTonePoint(double frequency)
    {
      foreach (TonePoint tonePoint in this)
      {
        if (tonePoint.Frequency == frequency)
          return tonePoint;
      }
      return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ToneCurve()
    {
    }
  }
}
