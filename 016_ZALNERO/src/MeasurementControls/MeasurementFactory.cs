/*
 * Creates measurement objects for requested interface types and maps microphone input requests
 * onto four DSP input channels. CreateMeasurement picks a concrete class by exact interface type
 * and hands it the shared HardwareControl. AssignInputs treats each channel as one bit of a
 * four-bit pool. GetInputMask turns a request into the bits it may use, and a first pass claims
 * single-bit requests. A second pass gives each remaining request the lowest free bit, and
 * ReCheckIndexBinary converts the chosen bit into a channel index from 0 to 3.
 */
using System;
using AttackReleaseMeasurement;
using FftMeasurements;
using FftMeasurements2;
using FrequencyMeasurement;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.StandardCommunication;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using SimpleMeasurements;
using SingleFrequencyMeasurements;
using SweepOctaveMeasurements;
using TimeDelayMeasurements;
using IFftMeasurement = ZenveNo.HardwareControl.HitRem.IFftMeasurement;
using IInputOutputMeasurement = ZenveNo.HardwareControl.HitRem.IInputOutputMeasurement;
using ISingleFrequencyMeasurement = ZenveNo.HardwareControl.HitRem.ISingleFrequencyMeasurement;
using IFftMultiInputsMeasurement = ZenveNo.HardwareControl.HitRem.IFftMultiInputsMeasurement;
using IAttackReleaseMeasurement = ZenveNo.HardwareControl.HitRem.IAttackReleaseMeasurement;
using ITripleFrequencyMeasurement = ZenveNo.HardwareControl.HitRem.ITripleFrequencyMeasurement;
using IRmsMeasurement = ZenveNo.HardwareControl.HitRem.IRmsMeasurement;

namespace MeasurementControls
{
    internal class MeasurementFactory : IMeasurementControl
    {
        private readonly HardwareControl _hardwareControl;

        public MeasurementFactory(HardwareControl hardwareControl)
        {
            _hardwareControl = hardwareControl;
        }

        /// <summary>
        /// Compares typeof(T) for equality, so only the listed interfaces match and types derived
        /// from them do not. A new instance is built on every call. The cast goes through object
        /// because C# does not allow converting the concrete class straight to a generic T.
        /// </summary>
        public T CreateMeasurement<T>() where T : IMeasurement
        {
            var requestedType = typeof(T);
            if (requestedType == typeof(IFftMeasurement))
            {
                return (T)(object)new FftMeasurementControl(_hardwareControl);
            }

            if (requestedType == typeof(IInputOutputMeasurement))
            {
                return (T)(object)new LevelSweepMeasurement(_hardwareControl);
            }

            if (requestedType == typeof(ISingleFrequencyMeasurement))
            {
                return (T)(object)new SingleFrequencyMeasurement(_hardwareControl);
            }

            if (requestedType == typeof(ISweepOctaveMeasurement))
            {
                return (T)(object)new SweepOctaveMeasurement(_hardwareControl);
            }

            if (requestedType == typeof(IRawSampleMeasurement))
            {
                return (T)(object)new TimeDelayMeasurement(_hardwareControl);
            }

            if (requestedType == typeof(IFftMultiInputsMeasurement))
            {
                return (T)(object)new FftMeasurement(_hardwareControl);
            }

            if (requestedType == typeof(IAttackReleaseMeasurement))
            {
                return (T)(object)new AttackReleaseAnalyzer(_hardwareControl);
            }
            // Both interfaces are served by the same class.
            if (requestedType == typeof(ITripleFrequencyMeasurement) || requestedType == typeof(IRmsMeasurement))
            {
                return (T)(object)new TripleFrequencyMeasurement(_hardwareControl);
            }

            // Any interface not matched above ends here, with its type name in the message.
            throw new NotSupportedException("Requested measurement type ( " + requestedType.Name +
                " ) not supported");
        }

        public double LinearizationFrequencyStep
        {
            get { return 43; }
        }

        /// <summary>
        /// Throws on every call.
        /// </summary>
        public void SetBatteryHardwareCalibration(int frequency, double magnitude, int phaseFrequency, double phase)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Matches the 144 offset that PowerToLevel adds.
        /// </summary>
        public double GeneralReferenceLevel
        {
           get { return 144; }
        }

        /// <summary>
        /// Example with [InputNone, Ai1]: in pass one, InputNone's mask 0b1111 stays multi-bit and
        /// is deferred, while Ai1 claims 0b0010 and leaves 0b1101. In pass two, InputNone takes the
        /// lowest free bit 0b0001 and leaves 0b1100. The result is [0, 1]. An empty array returns
        /// an empty array, and more than four requests run the pool dry and throw.
        /// </summary>
        public int[] AssignInputs(params MicrophoneInput[] microphoneInputs)
        {
            // this field is used for lazy resource allocation
            var remainingInputInstances = 0b1111;
            var microphoneCount = microphoneInputs.Length;
            var allocatedInputs = new int[microphoneCount];

            // try to allocate non mixed first, then mixed and inputs after
            for (int i = 0; i < microphoneCount; i++)
            {
                var inputNumber = GetInputMask(microphoneInputs[i]);

                // Don't touch fixed assignment
                var newAssignment = remainingInputInstances & inputNumber;

                switch (newAssignment)
                {
                    // Zero means every bit the request could use is already claimed, for example
                    // when Ai0 is requested twice.
                    case 0:
                        // requested Input has no free resources left
                        throw new OutOfHardwareResourcesException(
                            "Failed to assign microphone inputs. Too few or contradicting assignment requests");
                    case 1:
                    case 2:
                    case 4:
                    case 8:
                        // This is a fixed non mixed assignment, so delete it from pool
                        remainingInputInstances &= ~newAssignment;
                        break;
                }

                // delete all bits that do not belong to fixed assignments
                allocatedInputs[i] = newAssignment;
            }

            // Second pass: only multi-bit entries reach the allocation below, and they take the
            // lowest free bit of the whole pool, not only a bit from their own mask.
            for (int i = 0; i < microphoneCount; i++)
            {
                switch (allocatedInputs[i])
                {
                    case 1:
                    case 2:
                    case 4:
                    case 8:
                        // This is a fixed non mixed assignment, so there is nothing more to do here
                        continue;
                    case 3:
                        // This is a mixed assignment, so it must be dynamically decided
                        break;
                    default:
                        // This is an external input. Allocate free mixed channel
                        break;
                }

                if (remainingInputInstances == 0)
                {
                    throw new OutOfHardwareResourcesException(
                        "Failed to assign microphone inputs. Too few or contradicting assignment requests");
                }

                allocatedInputs[i] = 0;

                for (int j = 1; j <= 8; j <<= 1)
                {
                    if ((remainingInputInstances & j) == 0)
                        continue;

                    allocatedInputs[i] = j;
                    remainingInputInstances &= ~j;
                    break;
                }

                if (allocatedInputs[i] == 0)
                {
                    throw new OutOfHardwareResourcesException(
                        "Failed to assign microphone inputs. Too few or contradicting assignment requests");
                }
            }

            // Translate correct assignment of inputs to DSP Channel indices
            for (int i = 0; i < microphoneCount; i++)
                allocatedInputs[i] = ReCheckIndexBinary(allocatedInputs[i]);

            return allocatedInputs;
        }

        /// <summary>
        /// Ai0 and Ai0Mix share one bit, as do Ai1 and Ai1Mix. InputNone may use any of the four
        /// bits, and every value not listed may use the first two.
        /// </summary>
        public int GetInputMask(MicrophoneInput microphoneInput)
        {
            switch (microphoneInput)
            {
                case MicrophoneInput.Ai0:
                case MicrophoneInput.Ai0Mix:
                    return 0b0001;
                case MicrophoneInput.Ai1:
                case MicrophoneInput.Ai1Mix:
                    return 0b0010;
                case MicrophoneInput.Ai2:
                    return 0b0100;
                case MicrophoneInput.Ai3:
                    return 0b1000;
                case MicrophoneInput.InputNone:
                    return 0b1111;
                default:
                    return 0b0011;
            } 
        }

        /// <summary>
        /// Only the single-bit values 1, 2, 4 and 8 map to an index; any other value throws the
        /// same resource exception as AssignInputs.
        /// </summary>
        private static int ReCheckIndexBinary(int value)
        {
            switch (value)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 4:
                    return 2;
                case 8:
                    return 3;
            }
            throw new OutOfHardwareResourcesException(
                "Failed to assign microphone inputs. Too few or contradicting assignment requests");
        }

        /// <summary>
        /// Example: a value of 1 gives 144 and 0.01 gives 124. Zero gives negative infinity and
        /// negative values give NaN, because Math.Log10 returns those.
        /// </summary>
        public static double PowerToLevel(double value)
        {
            return 10*Math.Log10(value) + 144;
        }

    }
}
