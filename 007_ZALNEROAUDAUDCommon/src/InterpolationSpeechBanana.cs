/*
 * Builds a monotonic-cubic interpolation of a curve over the natural logarithm of X and resamples
 * it on a fixed grid of X values each time Curve is read. With a null curve nothing is built and
 * Curve returns null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.CommonTools.MathTools;

namespace ZALNERO.AUD.AUDCommon
{
    public class InterpolationSpeechBanana
    {
        protected Interpolation ip;
        protected IList<XYPoint> curve;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public InterpolationSpeechBanana(IList<XYPoint> curve)
        {
            this.curve = curve;
            if (curve != null)
            {
                double oldX = 0.0;
                IList<double> xlist = new List<double>(curve.Count);
                IList<double> ylist = new List<double>(curve.Count);

                foreach (XYPoint p in curve)
                {
                    // Drops a point whose X repeats the last kept X, and also a leading point at X
                    // 0, since oldX starts at 0; Math.Log(0) would give negative infinity.
                    if (oldX != p.X)	// copy only if x is new
                    {
                        xlist.Add(Math.Log(p.X));
                        ylist.Add(p.Y);
                        oldX = p.X;
                    }
                }
                ip = new Interpolation(xlist, ylist, 3); // 3 stands for monotonic cubic
            }
        }

        public IList<XYPoint> Curve
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                if (null != ip)
                {
                    double start = curve[0].X;
                    double end = curve[curve.Count - 1].X;
                    IList<XYPoint> ipCurve = new List<XYPoint>();
                    // Samples from the truncated start up to but not including end, every 5 until
                    // X passes 1500 and every 50 after that, for example 1495, 1500, 1505, 1555,
                    // 1605.
                    for (int i = (int)start; i < end; i += 5)
                    {
                        double x = i;
                        double y = ip[Math.Log(i)];
                        ipCurve.Add(new XYPoint(x, y));
                        if (i > 1500)
                            i += 45;
                    }
                    return ipCurve;
                }
                return curve;
            }
        }
    }
}
