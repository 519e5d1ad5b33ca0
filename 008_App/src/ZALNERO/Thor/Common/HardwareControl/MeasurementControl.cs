/*
 * Creates the measurement object for a requested interface and spreads microphone requests over
 * the four hardware inputs. CreateMeasurement matches typeof(T) exactly against seven interfaces
 * and builds a new object around the shared DacController on each call. AssignInputs works on a
 * four-bit mask of free inputs in two passes: fixed numbers first, then the rest. The battery
 * calibration goes out through the DacController's command bus.
 */
using System;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.StandardCommunication;
using Hardware.DacControl;
using IRawSampleMeasurement = ZenveNo.HardwareControl.HitRem.IRawSampleMeasurement;
using IComplexFftMeasurement = ZenveNo.HardwareControl.HitRem.IComplexFftMeasurement;

namespace ZALNERO.Thor.Common.HardwareControl
{
    /// <summary>
    /// Maps the requested measurement interfaces to the Thor measurements and assigns microphones
    /// to the four inputs.
    /// </summary>
    internal class MeasurementControl : IMeasurementControl
    {
        private readonly DacController hardware;

        public MeasurementControl(DacController hardware)
        {
            this.hardware = hardware;
        }

        public T CreateMeasurement<T>() where T : IMeasurement
        {
            // Only the exact interface type matches, not a type derived from it; anything else
            // throws NotSupportedException naming the type. The cast through object lets the
            // concrete class be returned as T.
            Type requestedType = typeof(T);
            if (requestedType == typeof(IRmsMeasurement))
                return (T)(object)new global::Measurement.Rms.RmsMeasurement(hardware);
            if (requestedType == typeof(ISingleFrequencyMeasurement))
                return (T)(object)new global::Measurement.SingleFrequency.SingleFrequencyMeasurement(hardware);
            if (requestedType == typeof(IFftMeasurement))
                return (T)(object)new global::App.FftMeasurement.FftMeasurement2(hardware);
            if (requestedType == typeof(IComplexFftMeasurement))
                return (T)(object)new global::App.ComplexFftMeasurement.ComplexFftMeasurement2(hardware);
            if (requestedType == typeof(IFftMultiInputsMeasurement))
                return (T)(object)new global::HitRemMeasurements.FftMultiInputMeasurement(hardware);
            if (requestedType == typeof(IRawSampleMeasurement))
                return (T)(object)new global::RawSampling.RawSampleMeasurement(hardware);
            if (requestedType == typeof(IAttackReleaseMeasurement))
                return (T)(object)new global::App.Measurement.AttackReleaseMeasurement(hardware);
            throw new NotSupportedException("Requested measurement type ( " + requestedType.Name + " ) not supported");
        }

        /// <summary>
        /// Microphone One to Four take the input of their number; any other request takes the
        /// lowest input still free. Returns the input index per request, in request order.
        /// </summary>
        public int[] AssignInputs(params MicrophoneInput[] microphoneInputs)
        {
            // Bits 0 to 3 stand for inputs 0 to 3; a set bit means the input is free.
            int free = 0xF;
            int[] assigned = new int[microphoneInputs.Length];
            // The first pass reserves fixed inputs, so a fixed request keeps its input even when a
            // free-choice request stands before it. A second request for the same number finds its
            // bit already clear and throws.
            for (int i = 0; i < microphoneInputs.Length; i++)
            {
                int fixedIndex = FixedInput(microphoneInputs[i]);
                assigned[i] = fixedIndex;
                if (fixedIndex < 0)
                    continue;
                if ((free & (1 << fixedIndex)) == 0)
                    throw new OutOfHardwareResourcesException("Failed to assign microphone inputs. Too few or contradicting assignment requests");
                free &= ~(1 << fixedIndex);
            }
            // Example: requests (other, Two, other) leave assigned at [-1, 1, -1] and free at 0xD
            // after the first pass. Here the first request gets input 0 (free becomes 0xC) and the
            // third gets input 2 (free becomes 0x8), giving [0, 1, 2]. A fifth request finds free
            // at 0 and throws. An empty array returns an empty array.
            for (int i = 0; i < microphoneInputs.Length; i++)
            {
                if (assigned[i] >= 0)
                    continue;
                if (free == 0)
                    throw new OutOfHardwareResourcesException("Failed to assign microphone inputs. Too few or contradicting assignment requests");
                int index = 0;
                while ((free & (1 << index)) == 0)
                    index++;
                free &= ~(1 << index);
                assigned[i] = index;
            }
            return assigned;
        }

        /// <summary>
        /// Fixed values returned as they stand, not read from the device.
        /// </summary>
        public double LinearizationFrequencyStep
        {
            get { return 43; }
        }

        public double GeneralReferenceLevel
        {
            get { return 124; }
        }

        /// <summary>
        /// Sends the battery simulator's calibration: voltage offset and gain, current offset and
        /// gain.
        /// </summary>
        public void SetBatteryHardwareCalibration(int frequency, double magnitude, int phaseFrequency, double phase)
        {
            // The order and widths form the wire layout: 16-bit frequency, 32-bit float magnitude,
            // 16-bit phase frequency, then 32-bit float phase. The reply status is not checked
            // here; ControlHost keeps it for GetLastStatus.
            Parameters parameters = new Parameters();
            parameters.Write((short)frequency);
            parameters.Write((float)magnitude);
            parameters.Write((short)phaseFrequency);
            parameters.Write((float)phase);
            hardware.CommandBus.SendCommand(CommandCode.BatteryCal_KEY, ref parameters);
        }

        private static int FixedInput(MicrophoneInput input)
        {
            switch (input)
            {
                case MicrophoneInput.One:
                    return 0;
                case MicrophoneInput.Two:
                    return 1;
                case MicrophoneInput.Three:
                    return 2;
                case MicrophoneInput.Four:
                    return 3;
                default:
                    // -1 marks a request that AssignInputs fills from the free inputs in its
                    // second pass.
                    return -1;
            }
        }
    }
}
