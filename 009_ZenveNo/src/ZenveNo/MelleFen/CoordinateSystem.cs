/*
 * Couples one X axis and one Y axis of a chart and converts between data coordinates (XYPoint) and
 * screen pixels through the two axes' scales. ApplyBounds aligns the axes to a plot rectangle and
 * remembers it; ToScreen re-applies that rectangle to the axis scales before converting. An
 * optional locked aspect ratio, given as a pair of axis lengths in data units, shrinks the plot
 * rectangle in AdjustRectToAspect so that both lengths span the same number of pixels. Both
 * lengths at 0.0 means unlocked.
 */
namespace ZenveNo.MelleFen
{
    using ZenveNo.GeneralSuiteAndModuleInterface;
    using ZenveNo.MelleFen.Properties;
    using Microsoft.DirectX;
    using Rendering2;
    using ScaleMapping;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    public class CoordinateSystem
    {
        private Chart _parent;
        private Axis _xPosAxis;
        private Axis _yPosAxis;
        private Rectangle _lastCoordRect;
        private double _xAxisLength;
        private double _yAxisLength;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnlockAxesAspectRatio()
        {
            // Zero lengths are the unlocked state tested by AdjustRectToAspect and
            // AspectRatioLocked.
            this._xAxisLength = 0.0;
            this._yAxisLength = 0.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LockAxesAspectRatio(double xAxisLength, double yAxisLength)
        {
            // A zero in either length unlocks both, so a half-locked state never exists.
            if ((xAxisLength == 0.0) || (yAxisLength == 0.0))
            {
                this._xAxisLength = 0.0;
                this._yAxisLength = 0.0;
            }
            else
            {
                this._xAxisLength = xAxisLength;
                this._yAxisLength = yAxisLength;
            }
            // The parent is flagged and invalidated so the next paint uses the new ratio.
            this._parent.SetUiChanged(true);
            this._parent.Invalidate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Point ToScreen(XYPoint inputPoint)
        {
            // Called for its side effect: it resets both axis scale ranges to the last applied
            // bounds; the adjusted rectangle it returns is discarded.
            this.AdjustRectToAspect(this._lastCoordRect);
            return AxisTransform.ToScreenPoint(inputPoint, this._xPosAxis.GetScale(), this._yPosAxis.GetScale());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public XYPoint FromScreen(Point screenPoint)
        {
            // Unlike ToScreen, this uses the axis scales as they currently are, without
            // re-applying the last bounds.
            return AxisTransform.ToDataPoint(screenPoint, this._xPosAxis.GetScale(), this._yPosAxis.GetScale());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal CoordinateSystem(Chart parent)
        {
            this._parent = parent;
            this._xPosAxis = parent.NewAxis(true);
            this._yPosAxis = parent.NewAxis(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void PaintAxes(DrawingStrategy drawingStrategy)
        {
            this._xPosAxis.DrawGridLines(drawingStrategy);
            this._yPosAxis.DrawGridLines(drawingStrategy);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void PrepareAxes(DrawingStrategy drawingStrategy)
        {
            this._xPosAxis.DrawAxis(drawingStrategy);
            this._yPosAxis.DrawAxis(drawingStrategy);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ApplyBounds(Rectangle bounds)
        {
            // The X axis is placed against the Y axis along the vertical extent and the Y axis
            // against the X axis along the horizontal extent.
            this._xPosAxis.AlignToAxis(this._yPosAxis, bounds.Top, bounds.Bottom);
            this._yPosAxis.AlignToAxis(this._xPosAxis, bounds.Left, bounds.Right);
            this._xPosAxis.UpdateGridVertices(bounds);
            this._yPosAxis.UpdateGridVertices(bounds);
            // Stored for ToScreen and LastCoordRect.
            this._lastCoordRect = bounds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ToScreenPoints(IList<XYPoint> inputPoints, ref Point[] points)
        {
            AxisTransform.ToScreenPoints(inputPoints, this._xPosAxis.GetScale(), this._yPosAxis.GetScale(), ref points);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ToVector2Points(IList<XYPoint> inputPoints, ref Vector2[] points)
        {
            AxisTransform.ToVector2Points(inputPoints, this._xPosAxis.GetScale(), this._yPosAxis.GetScale(), ref points);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void ToVector3Points(IList<XYPoint> inputPoints, float z, ref Vector3[] points)
        {
            AxisTransform.ToVector3Points(inputPoints, this._xPosAxis.GetScale(), this._yPosAxis.GetScale(), z, ref points);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Vector3 ToVector3(XYPoint inputPoint, float z)
        {
            return AxisTransform.ToVector3(inputPoint, this._xPosAxis.GetScale(), this._yPosAxis.GetScale(), z);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal Rectangle AdjustRectToAspect(Rectangle innerRect)
        {
            // The scale ranges are always set from the full input rectangle, even when a smaller
            // rectangle is returned.
            this._xPosAxis.SetScaleRange(innerRect);
            this._yPosAxis.SetScaleRange(innerRect);
            if ((this._xAxisLength == 0.0) || (this._yAxisLength == 0.0))
            {
                return innerRect;
            }
            Rectangle rectangle = innerRect;
            int pixelsOfUnit = this.PixelsOfLength(this._xPosAxis.GetScale(), this._xAxisLength);
            int num2 = this.PixelsOfLength(this._yPosAxis.GetScale(), this._yAxisLength);
            // Whichever length covers fewer pixels sets the ratio, and the other dimension is
            // shrunk. For innerRect X=10 Y=20 W=400 H=300 with 100 and 200 pixels, the ratio is
            // 0.5, Height becomes 150, the shift is (300 - (20 + 150)) / 2 = 65, so Y becomes 85.
            if (pixelsOfUnit < num2)
            {
                double num4 = ((double) pixelsOfUnit) / ((double) num2);
                rectangle.Height = (int) ((num4 * rectangle.Height) + 0.5);
                int num5 = innerRect.Height - (innerRect.Y + rectangle.Height);
                rectangle.Y += num5 / 2;
                // Keeps the shifted rectangle from starting above the input rectangle.
                if (rectangle.Y < innerRect.Y)
                {
                    rectangle.Y = innerRect.Y;
                }
            }
            else if (pixelsOfUnit > num2)
            {
                double num6 = ((double) num2) / ((double) pixelsOfUnit);
                rectangle.Width = (int) ((num6 * rectangle.Width) + 0.5);
                int num7 = innerRect.Width - (innerRect.X + rectangle.Width);
                rectangle.X += num7 / 2;
                if (rectangle.X < innerRect.X)
                {
                    rectangle.X = innerRect.X;
                }
            }
            return rectangle;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int PixelsOfLength(AxisTransform axisScale, double lengthInUnitsOfScale)
        {
            double num;
            // The length is measured from data value 1: on a logarithmic scale from 1 to 10^length
            // (length 2 spans 1 to 100), otherwise from 1 to 1 + length.
            if (axisScale.Kind() == ScaleKind.Logarithmic)
            {
                num = Math.Pow(10.0, lengthInUnitsOfScale);
            }
            else
            {
                num = 1.0 + lengthInUnitsOfScale;
            }
            // Absolute value, so axes whose pixel values decrease as data values grow still give a
            // positive count.
            return Math.Abs(axisScale.ToPixel(num) - axisScale.ToPixel(1.0));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetXposOffFrequency(int Frequency)
        {
            // Maps the frequency as an X data value with Y fixed at 0 and keeps only the screen X.
            XYPoint inputPoint = new XYPoint((double) Frequency, 0.0);
            return this.ToScreen(inputPoint).X;
        }

        public double AspectRatio
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Ratio of the Y axis's units per pixel to the X axis's, each evaluated for the
                // stored locked length.
                return (((double) this._yPosAxis.GetUnitsPerPixel(this._yAxisLength)) / ((double) this._xPosAxis.GetUnitsPerPixel(this._xAxisLength)));
            }
        }

        public Rectangle LastCoordRect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._lastCoordRect;
            }
        }

        public Axis XAxis
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._xPosAxis;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The axis is assigned before its orientation is checked; an axis for which
                // IsXAxis is false makes the setter throw ArgumentException.
                this._xPosAxis = value;
                if (!this._xPosAxis.IsXAxis())
                {
                    throw new ArgumentException(Resources.AxisNotDefinedAsAnXAxis);
                }
                // Marking the axis dirty and the parent changed makes the next layout pick up the
                // replaced axis.
                this._xPosAxis.SetDirty(true);
                this._parent.SetUiChanged(true);
            }
        }

        public Axis YAxis
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._yPosAxis;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._yPosAxis = value;
                if (this._yPosAxis.IsXAxis())
                {
                    throw new ArgumentException(Resources.AxisDefinedAsAnXAxis);
                }
                this._yPosAxis.SetDirty(true);
                this._parent.SetUiChanged(true);
            }
        }

        public bool Marked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // True only when both axes are marked.
                if (!this._xPosAxis.Marked)
                {
                    return false;
                }
                return this._yPosAxis.Marked;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._xPosAxis.Marked = value;
                this._yPosAxis.Marked = value;
            }
        }

        public bool AspectRatioLocked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ((this._xAxisLength != 0.0) && (this._yAxisLength != 0.0));
            }
        }
    }
}
