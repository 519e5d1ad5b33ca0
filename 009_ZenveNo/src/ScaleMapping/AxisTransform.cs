/*
 * Maps data values along one axis to screen positions and back, using either a linear or a base-10
 * logarithmic scale. Configure turns a data range and a pixel span into three factors, and every
 * forward mapping computes (v + offset) * scale + origin, where v is the value itself or its
 * log10. ToValue and ToDataPoint undo that formula. The static helpers take one transform for x
 * and one for y, and map XYPoint values to Point, Vector2 or Vector3 results, either singly or in
 * batches. The batch helpers lock the input list while they read it and reuse the caller's output
 * array when its length already matches.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ZenveNo.GeneralSuiteAndModuleInterface;
using Microsoft.DirectX;

namespace ScaleMapping
{
    internal class AxisTransform 
    {
        /// <summary>
        /// Multiplier from data units to pixels. For the logarithmic kind it is pixels per power of
        /// ten. It stays zero until Configure or the four-argument constructor sets it.
        /// </summary>
        private double scale;
        /// <summary>
        /// Added to the value, or to its log10, before scaling. Configure sets it to the negated
        /// low end so that low lands exactly on origin.
        /// </summary>
        private double offset;
        /// <summary>
        /// Pixel position that the low end of the range maps to.
        /// </summary>
        private float origin;
        /// <summary>
        /// Chooses which formula every mapping method uses. Configure also reads it, so it must be
        /// set before Configure is called.
        /// </summary>
        private ScaleKind kind;

        public AxisTransform()
        {
        }

        /// <summary>
        /// Takes the factors directly and skips the range computation that Configure does. The
        /// second argument is stored as scale, the third as offset and the int as origin.
        /// </summary>
        public AxisTransform(ScaleKind type, double low, double high, int start)
        {
            this.kind = type;
            this.scale = low;
            this.offset = high;
            this.origin = start;
        }

        /// <summary>
        /// The third argument is the signed pixel span the whole range covers, and the fourth is
        /// the pixel where low lands. Linear example: low=0, high=100, start=-200, end=300 gives
        /// scale=-2, offset=0 and origin=300, so the value 50 maps to (50+0)*-2+300 = 200. If low
        /// equals high, the divisor is zero, and the double division gives an infinite or NaN scale
        /// instead of throwing.
        /// </summary>
        public void Configure(double low,double high,float start,float end)
        {
            if ( this.kind == ScaleKind.Linear )
            {
                this.origin = end;
                this.offset = -low;
                this.scale = start / (high - low);
            }
            else
            {
                // Logarithmic example: low=1, high=1000, start=300, end=0 gives sh=0, lh=3 and
                // scale=100, so the value 100 maps to (2+0)*100+0 = 200. Low must be positive,
                // because Log10 returns negative infinity for zero and NaN for negative numbers.
                this.origin = end;

                double sh = Math.Log10(low);
                double lh = Math.Log10(high);
                this.offset = -sh;
                this.scale = start / (lh - sh);
            }
        }

        public ScaleKind Kind()
        {
            return this.kind;
        }

        /// <summary>
        /// Changing the kind does not recompute scale or offset, so Configure has to run again
        /// after a switch for the factors to match the new formula.
        /// </summary>
        public void Kind(ScaleKind type)
        {
            this.kind = type;
        }

        /// <summary>
        /// Rounds to a whole pixel. Any kind other than the two handled here throws.
        /// </summary>
        public int ToPixel(double inputValue)
        {
            switch( this.kind )
            {
                case ScaleKind.Linear:
                    return this.LinearToPixel(inputValue);

                case ScaleKind.Logarithmic:
                    return this.LogToPixel(inputValue);
            }
            throw new NotSupportedException("!IA@2014");
        }

        /// <summary>
        /// The output list is cleared in every case, even for null or empty input, so it must not
        /// be null. The lock excludes only other code that locks on the same list instance.
        /// </summary>
        public void MapValues(IList<double> inputValues, List<int> outputValues)
        {
            if( inputValues == null || inputValues.Count == 0 )
            {
                outputValues.Clear();
            }
            else
            {
                // Checking the kind once per call, rather than once per element, keeps the
                // per-value work to a single direct call.
                lock( inputValues )
                {
                    outputValues.Clear();
                    switch( this.kind )
                    {
                        case ScaleKind.Linear:
                            foreach( double num in inputValues )
                            {
                                outputValues.Add(this.LinearToPixel(num));
                            }
                            return;

                        case ScaleKind.Logarithmic:
                            foreach( double num2 in inputValues )
                            {
                                outputValues.Add(this.LogToPixel(num2));
                            }
                            return;

                        default:
                            throw new NotSupportedException("!IA@2014");
                    }
                }
            }
        }

        /// <summary>
        /// Reuses the caller's array when the lengths match, and otherwise replaces it through the
        /// ref parameter. For non-empty input, the method reads the array's Length, so the caller
        /// must pass a non-null array.
        /// </summary>
        public void MapArray(double[] inputValues, ref int[] outputValues)
        {
            if( ( inputValues == null ) || (inputValues.Length == 0) )
            {
                outputValues = new int[ 0 ];
            }
            else
            {
                if( inputValues.Length != outputValues.Length )
                {
                    outputValues = new int[ inputValues.Length ];
                }

                if( this.kind == ScaleKind.Linear )
                {
                    for( int k = 0; k < inputValues.Length; k ++ )
                    {
                        outputValues[k] = this.LinearToPixel(inputValues[k]);
                    }
                    return;

                }
                if( this.kind == ScaleKind.Logarithmic )
                {
                    for( int h = 0; h < inputValues.Length; h++ )
                    {
                        outputValues[ h ] = this.LogToPixel(inputValues[ h ]);
                    }
                    return; 
                }
                // An unknown kind throws after the output array may already have been replaced.
                throw new NotSupportedException("!IA@2014");
            }
        }

        /// <summary>
        /// Inverts the forward formula. Using the linear example from Configure, k=200 gives
        /// (200-300)/-2 - 0 = 50. With the logarithmic example, k=200 gives 10^((200-0)/100 - 0) =
        /// 100. Because pixels are rounded, a round trip lands on the data value of the pixel grid,
        /// not on the exact original value.
        /// </summary>
        public double ToValue(int k)
        {
            switch( this.kind )
            {
                case ScaleKind.Linear:
                    return (((k - this.origin) / this.scale) - this.offset);

                case ScaleKind.Logarithmic:
                    return Math.Pow(10.0, ((k - this.origin) / this.scale) - this.offset);
            }
            throw new NotSupportedException("!IA@2014");
        }

        /// <summary>
        /// Each axis is mapped independently with its own transform and kind, so the x and y axes
        /// may use different scales.
        /// </summary>
        internal static Point ToScreenPoint(XYPoint inputValue, AxisTransform xAxisScale, AxisTransform yAxisScale)
        {
            Point point = new Point();
            switch( xAxisScale.kind )
            {
                case ScaleKind.Linear:
                    point.X = xAxisScale.LinearToPixel(inputValue.X);
                    break;

                case ScaleKind.Logarithmic:
                    point.X = xAxisScale.LogToPixel(inputValue.X);
                    break;

                default:
                    throw new NotSupportedException("!IA@2014");
            }
            switch( yAxisScale.kind )
            {
                case ScaleKind.Linear:
                    point.Y = yAxisScale.LinearToPixel(inputValue.Y);
                    break;

                case ScaleKind.Logarithmic:
                    point.Y = yAxisScale.LogToPixel(inputValue.Y);
                    break;

                default:
                    throw new NotSupportedException("!IA@2014");
            }
            return point;
        }

        /// <summary>
        /// Repeats the ToValue formula for each axis. The method is static, so it reads the private
        /// factors of the transforms passed in.
        /// </summary>
        internal static XYPoint ToDataPoint(Point inputValue, AxisTransform xAxisScale, AxisTransform yAxisScale)
        {
            XYPoint point = default(XYPoint);
            switch( xAxisScale.kind )
            {
                case ScaleKind.Linear:
                    point.X = ((inputValue.X - xAxisScale.origin) / xAxisScale.scale) - xAxisScale.offset;
                    break;

                case ScaleKind.Logarithmic:
                    point.X = Math.Pow(10.0, ((inputValue.X - xAxisScale.origin) / xAxisScale.scale) - xAxisScale.offset);
                    break;

                default:
                    throw new NotSupportedException("!IA@2014");
            }
            switch( yAxisScale.kind )
            {
                case ScaleKind.Linear:
                    point.Y = ((inputValue.Y - yAxisScale.origin) / yAxisScale.scale) - yAxisScale.offset;
                    break;

                case ScaleKind.Logarithmic:
                    point.Y = Math.Pow(10.0, ((inputValue.Y - yAxisScale.origin) / yAxisScale.scale) - yAxisScale.offset);
                    break;

                default:
                    throw new NotSupportedException("!IA@2014");
            }
            return point;
        }

        /// <summary>
        /// Fills X in a first pass over the list and Y in a second pass, resetting index between
        /// the passes. Every element of a reused array is overwritten, because its length equals
        /// the input count. For non-empty input, a null output array throws when its Length is
        /// read.
        /// </summary>
        internal static void ToScreenPoints(IList<XYPoint> inputValues, AxisTransform xAxisScale, AxisTransform yAxisScale, ref Point[] outputValues)
        {
            if( ( inputValues == null ) || ( inputValues.Count == 0 ) )
            {
                outputValues = new Point[ 0 ];
            }
            else
            {
                lock( inputValues )
                {
                    if( inputValues.Count != outputValues.Length )
                    {
                        outputValues = new Point[ inputValues.Count ];
                    }
                    int index = 0;
                    switch( xAxisScale.kind )
                    {
                        case ScaleKind.Linear:
                            foreach( XYPoint point in inputValues )
                            {
                                outputValues[ index ++ ].X = xAxisScale.LinearToPixel(point.X);
                            }
                            break;

                        case ScaleKind.Logarithmic:
                            foreach( XYPoint point2 in inputValues )
                            {
                                outputValues[ index ++ ].X = xAxisScale.LogToPixel(point2.X);
                            }
                            break;

                        default:
                            throw new NotSupportedException("!IA@2014");
                    }
                    // If the y kind is unknown, the exception is thrown after the X values have
                    // already been written.
                    index = 0;
                    switch( yAxisScale.kind )
                    {
                        case ScaleKind.Linear:
                            foreach( XYPoint point3 in inputValues )
                            {
                                outputValues[ index ++ ].Y = yAxisScale.LinearToPixel(point3.Y);
                            }
                            break;

                        case ScaleKind.Logarithmic:
                            foreach( XYPoint point4 in inputValues )
                            {
                                outputValues[ index ++ ].Y = yAxisScale.LogToPixel(point4.Y);
                            }
                            break;

                        default:
                            throw new NotSupportedException("!IA@2014");
                    }
                }
            }
        }

        /// <summary>
        /// Uses the unrounded float coordinate methods, so the points keep sub-pixel precision for
        /// Vector2 output.
        /// </summary>
        internal static void ToVector2Points(IList<XYPoint> inputValues, AxisTransform xAxisScale, AxisTransform yAxisScale, ref Vector2[] outputValues)
        {
            if( ( inputValues == null ) || ( inputValues.Count == 0 ) )
            {
                outputValues = new Vector2[ 0 ];
            }
            else
            {
                lock( inputValues )
                {
                    if( inputValues.Count != outputValues.Length )
                    {
                        outputValues = new Vector2[ inputValues.Count ];
                    }
                    int index = 0;
                    switch( xAxisScale.kind )
                    {
                        case ScaleKind.Linear:
                            foreach( XYPoint point in inputValues )
                            {
                                outputValues[ index ++ ].X = xAxisScale.LinearToCoordinate(point.X);
                            }
                            break;

                        case ScaleKind.Logarithmic:
                            foreach( XYPoint point2 in inputValues )
                            {
                                outputValues[ index ++ ].X = xAxisScale.LogToCoordinate(point2.X);
                            }
                            break;

                        default:
                            throw new NotSupportedException("!IA@2014");
                    }
                    index = 0;
                    switch( yAxisScale.kind )
                    {
                        case ScaleKind.Linear:
                            foreach( XYPoint point3 in inputValues )
                            {
                                outputValues[ index ++ ].Y = yAxisScale.LinearToCoordinate(point3.Y);
                            }
                            break;

                        case ScaleKind.Logarithmic:
                            foreach( XYPoint point4 in inputValues )
                            {
                                outputValues[ index ++ ].Y = yAxisScale.LogToCoordinate(point4.Y);
                            }
                            break;

                        default:
                            throw new NotSupportedException("!IA@2014");
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the Point and Vector2 versions, this method accepts a null output array and
        /// allocates one. A third pass stamps the same zPos on every element.
        /// </summary>
        internal static void ToVector3Points(IList<XYPoint> inputValues, AxisTransform xAxisScale, AxisTransform yAxisScale, float zPos, ref Vector3[] outputValues)
        {
            if (inputValues == null || inputValues.Count == 0)
            {
                outputValues = new Vector3[0];
            }
            else
            {
                lock (inputValues)
                {

                    // A null array is replaced here, before any access to its Length.
                    if (outputValues == null ||inputValues.Count != outputValues.Length)
                    {
                        outputValues = new Vector3[inputValues.Count];

                    }
                    
                    int index = 0;
                    try
                    {
                        switch (xAxisScale.kind)
                        {
                            case ScaleKind.Linear:
                                foreach (XYPoint point in inputValues)
                                {
                                    outputValues[index++].X = xAxisScale.LinearToCoordinate(point.X);
                                }
                                break;

                            case ScaleKind.Logarithmic:
                                foreach (XYPoint point2 in inputValues)
                                {
                                    outputValues[index++].X = xAxisScale.LogToCoordinate(point2.X);
                                }
                                break;
                            default: throw new NotSupportedException("!IA@2014");
                        }
                        index = 0;
                        switch (yAxisScale.kind)
                        {
                            case ScaleKind.Linear:
                                foreach (XYPoint point3 in inputValues)
                                {
                                    outputValues[index++].Y = yAxisScale.LinearToCoordinate(point3.Y);
                                }
                                break;

                            case ScaleKind.Logarithmic:
                                foreach (XYPoint point4 in inputValues)
                                {
                                    outputValues[index++].Y = yAxisScale.LogToCoordinate(point4.Y);
                                }
                                break;
                            default:

                                throw new NotSupportedException("!IA@2014");
                        }
                        index = 0;
                        // The loop variable is not used. The enumeration only counts out one Z
                        // write per input element.
                        foreach (XYPoint point5 in inputValues)
                        {
                            outputValues[index++].Z = zPos;
                        }
                    }
                    catch (InvalidOperationException )
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Single-point form of ToVector3Points. It gives the same float coordinates without
        /// allocating an array.
        /// </summary>
        internal static Vector3 ToVector3(XYPoint inputValue, AxisTransform xAxisScale, AxisTransform yAxisScale, float zPos)
        {
            Vector3 vectorzero = new Vector3();
            switch( xAxisScale.kind )
            {
                case ScaleKind.Linear:
                    vectorzero.X = xAxisScale.LinearToCoordinate(inputValue.X);
                    break;

                case ScaleKind.Logarithmic:
                    vectorzero.X = xAxisScale.LogToCoordinate(inputValue.X);
                    break;

                default:
                    throw new NotSupportedException("!IA@2014");
            }
            switch( yAxisScale.kind )
            {
                case ScaleKind.Linear:
                    vectorzero.Y = yAxisScale.LinearToCoordinate(inputValue.Y);
                    break;

                case ScaleKind.Logarithmic:
                    vectorzero.Y = yAxisScale.LogToCoordinate(inputValue.Y);
                    break;

                default:
                    throw new NotSupportedException("!IA@2014");
            }
            vectorzero.Z = zPos;
            return vectorzero;
        }

        /// <summary>
        /// Adding 0.5 before the truncating int cast rounds to the nearest pixel for non-negative
        /// results: 200.4 becomes 200, and 200.6 becomes 201. Negative results truncate toward
        /// zero, so -2.7 + 0.5 = -2.2 becomes -2.
        /// </summary>
        private int LinearToPixel(double x)
        {
            return (int) ((( x + offset) * this.scale) + this.origin + 0.5);
        }

        /// <summary>
        /// Values at or below zero have no logarithm, because Log10 returns negative infinity or
        /// NaN, so they produce no meaningful pixel.
        /// </summary>
        private int LogToPixel(double x)
        {
            return (int)( ( ( Math.Log10(x) + offset) * this.scale) + this.origin + 0.5);
        }

        /// <summary>
        /// Same formula as LinearToPixel but without rounding. The double result is narrowed to
        /// float for the vector types.
        /// </summary>
        private float LinearToCoordinate(double x)
        {
            return (float)( ( ( x  + offset) * this.scale) + this.origin);
        }

        /// <summary>
        /// Logarithmic counterpart of LinearToCoordinate. The same rule applies that input values
        /// must be positive.
        /// </summary>
        private float LogToCoordinate(double x)
        {
            return (float)( ( ( Math.Log10(x) + offset) * this.scale) + this.origin);
        }
    }
}
