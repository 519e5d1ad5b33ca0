using ZenveNo.HardwareControl.Hardware;
using ZenveNo.GeneralHardware.HitRem;
using System.Runtime.CompilerServices;
using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;
using OutputTransducer = ZenveNo.GeneralHardware.HitRem.OutputTransducer;

namespace ZenveNo.HitRemCore
{
    /// <summary>
    /// Struct that describes a pre-recorded sound sample.
    /// </summary>
    public struct PreRecordedKey
    {
        /// <summary>
        /// Histogram level.
        /// </summary>
        public readonly int Level;
        /// <summary>
        /// Calibration level.
        /// </summary>
        public readonly int CalibrationLevel;
        /// <summary>
        /// Signal type.
        /// </summary>
        public readonly SignalType Signal;
        /// <summary>
        /// Input transducer.
        /// </summary>
        public readonly InputTransducer Input;
        /// <summary>
        /// Output transducer.
        /// </summary>
        public readonly OutputTransducer Output;
        /// <summary>
        /// In-situ version (0=diffuse)
        /// </summary>
        public readonly int InsituVersion;

        /// <summary>
        /// Constructor for a PreRecordedKey struct.
        /// </summary>
        /// <param name="level"></param>
        /// <param name="calibrationLevel"></param>
        /// <param name="signal"></param>
        /// <param name="input"></param>
        /// <param name="output"></param>
        /// <param name="insituVersion"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreRecordedKey(int level, int calibrationLevel, SignalType signal, InputTransducer input, OutputTransducer output, int insituVersion)
        {
            // All six fields are set only here. The struct has no Equals override, so two keys
            // compare equal only when every field matches.
            Level = level;
            CalibrationLevel = calibrationLevel;
            Signal = signal;
            Input = input;
            Output = output;
            InsituVersion = insituVersion;
        }
    }
}
