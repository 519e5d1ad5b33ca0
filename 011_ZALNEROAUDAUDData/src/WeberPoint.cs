using System;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// A class that holds weber test data
    /// </summary>
    public class WeberPoint : ICloneable, IComparable
    {
        /// <summary>
        /// Defaults of int.MinValue (intensity holds it as a double) and Undefined stay until a
        /// constructor argument or a setter replaces them.
        /// </summary>
        protected int frequency = int.MinValue;
        protected double intensity = int.MinValue;
        protected ThresholdStatus status = ThresholdStatus.Undefined;
        protected InputTypes input;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="frequency"></param>
        /// <param name="intensity"></param>
        /// <param name="status"></param>
        /// <param name="input"></param>
        public WeberPoint(int frequency, double intensity, ThresholdStatus status, InputTypes input) : base() 
        {
            this.frequency = frequency;
            this.intensity = intensity;
            this.status = status;
            this.input = input;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public WeberPoint()
        {
        }

        /// <summary>
        /// Get/Set input property
        /// </summary>
        public InputTypes Input
        {
            get { return input; }
            set { input = value; }
        }

        /// <summary>
        /// Get/Set intensity property
        /// </summary>
        public double Intensity
        {
            get { return intensity; }
            set { intensity = value; }
        }

        /// <summary>
        /// Get/Set status property
        /// </summary>
        public ThresholdStatus Status
        {
            get { return status; }
            set { status = value; }
        }

        /// <summary>
        /// Get/Set frequency
        /// </summary>
        public int Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }


        /// <summary>
        /// Compare two elements
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(Object obj)
        {
            // Orders by frequency alone, so points at the same frequency compare equal whatever
            // their intensity or status. The argument must be a non-null WeberPoint; any other
            // object throws on the cast or the field access.
            if (this.frequency > ((WeberPoint)obj).frequency)
                return 1;
            if (this.frequency < ((WeberPoint)obj).frequency)
                return -1;
            else
                return 0;

        }

        #region ICloneable Members
        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // MemberwiseClone gives a shallow copy of all four fields.
            return this.MemberwiseClone() as WeberPoint;
        }
        #endregion
    }
}
