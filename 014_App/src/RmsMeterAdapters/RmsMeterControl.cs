using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.HardwareControl.Hardware;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenveNo.HitRemCore;

namespace RmsMeterAdapters
{
    /// <summary>
    /// Class that keeps control of the measure loop.
    /// </summary>
    class RmsMeterControl : IRmsMeter
    {
        #region [ Variables ]

        private MainHitRemLogic hitRemLogic;

        /// <summary>
        /// MeasureLoop object.
        /// </summary>
        private IRmsMeterControl measureLoop;

        /// <summary>
        /// List of InOutMicrophones.
        /// </summary>
        private IList<InputTransducer> transducersList = new List<InputTransducer>();

        /// <summary>
        /// A list of the indices of the used frequencies that we must return.
        /// </summary>
        private IList<int> frequencyIndices = new List<int>();

        /// <summary>
        /// Response array.
        /// </summary>
        private double[] response = new double[0];

        /// <summary>
        /// RmsMeter measurement.
        /// </summary>
        private RmsMeterMeasurementDelegate iRmsMeterMeasurement;
        #endregion

        #region [ Construction ]

        /// <summary>
        /// Constructor for a RmsMeterControl.
        /// </summary>
        /// <param name="hitRemLogic"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RmsMeterControl(MainHitRemLogic hitRemLogic)
        {
            this.hitRemLogic = hitRemLogic;
            this.transducersList = new List<InputTransducer>();
            // The handler is registered on the measure loop taken from the mode control, so
            // measurements are forwarded from construction on.
            this.measureLoop = hitRemLogic.GetHardware().GetControlInterface<IRmsMeterControl>();

            this.measureLoop.RmsMeterMeasurement = MeasureLoopMeasurement;
        }
        #endregion

        #region [ IRmsMeter ]

        /// <summary>
        /// Gets list of transducers that are measurement capable.
        /// </summary>
        public IList<InputTransducer> MeasuringTransducers
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return transducersList; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { transducersList = value; }
        }

        public event RmsMeterMeasurementDelegate RmsMeterMeasurement
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { iRmsMeterMeasurement += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { iRmsMeterMeasurement -= value; }
        }

        /// <summary>
        /// Sets the indices of the frequencies to report.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMeasuredChannels(IList<int> value)
        {
            this.frequencyIndices = value;
            // response is resized only here. Each index must be valid in the measurement arrays
            // delivered later, or the copy throws.
            this.response = new double[this.frequencyIndices.Count];
        }

        /// <summary>
        /// Is used by measurement objects to implement IMeasureInput interface.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IMeasureInputControl ConnectInput(IInput hardwareInput)
        {
            // Each call replaces the input on the single shared MeasureInputControl and returns
            // that same object.
            measureLoop.MeasureInputControl.Input = hardwareInput;

            return measureLoop.MeasureInputControl;
        }
        #endregion

        #region [ Helpers ]

        /// <summary>
        /// Processes measurement.
        /// </summary>
        /// <param name="measurement"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void MeasureLoopMeasurement(double[] measurement)
        {
            // Nothing is copied while no listener is attached.
            if (iRmsMeterMeasurement != null)
            {
                int index = 0;

                foreach (int i in frequencyIndices)
                {
                    response[index++] = measurement[i];
                }

                // The same response array is passed on every measurement and overwritten by the
                // next, so listeners must copy any values they keep. Values appear in the order of
                // frequencyIndices.
                iRmsMeterMeasurement(response);
            }
        }
        #endregion
    }
}
