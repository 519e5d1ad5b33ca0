/*
 * Defines two mutable value types holding a pair of double coordinates; AUDPoint adds a
 * ThresholdStatus from the audiogram namespace, and both format X and Y with two decimals.
 */
using System;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZenveNo.GeneralSuiteAndModuleInterface
{
    public struct XYPoint
    {
        public double X;
        public double Y;

        public XYPoint(double x, double y)
        {
            X = x;
            Y = y;
        }
        public override string ToString()
        {
            return string.Format("X = {0:N2}, Y = {1:N2}", X, Y);
        }
        /// <summary>
        /// Builds a new point each time, with both coordinates at Double.MinValue, the most
        /// negative double.
        /// </summary>
        public static XYPoint MinValue
        {
            get
            {
                return new XYPoint(Double.MinValue, Double.MinValue);
            }
        }
    }

    public struct AUDPoint
    {
        public double X;
        public double Y;
        public ThresholdStatus PointStatus;


        public AUDPoint(double x, double y, ThresholdStatus pointstatus)
        {
            X = x;
            Y = y;
            PointStatus = pointstatus;
        }
        public override string ToString()
        {
            // PointStatus is left out of the text.
            return string.Format("X = {0:N2}, Y = {1:N2}", X, Y);
        }
    }
}
