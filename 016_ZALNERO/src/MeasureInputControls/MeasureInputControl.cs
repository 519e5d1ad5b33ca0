/*
 * Filters one microphone channel's sample blocks and, for switchable channels, decides from recent
 * peak levels whether the channel should be enabled. ProcessSamples runs each block through one of
 * two high-pass filters, chosen by the channel's Active flag. It records the block peak in a
 * sliding window and compares the window maximum with two thresholds that form a hysteresis band.
 * ResetSampleWindow shares that window with ProcessSamples under a lock. Whichever of
 * SendCalibration or AverageMethod runs last, the averager receives a clone of the stored
 * sensitivity correction.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Averaging;
using ZenveNo.FilterTools;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HitRemCore;
using InputDevices;
using SignalAcquisition;

namespace MeasureInputControls
{
    internal class MeasureInputControl : IMeasureInputControl
    {
        private static readonly OctaveFrequencies octaveFrequencies = OctaveFrequencies.Instance;
        private readonly DoubleSimpleIirFilter highPassFilter;
        private readonly DoubleSimpleIirFilter highPassFilterAdditionalGain;
        protected MicrophoneChannel InputChannel;
        protected IAverager Averager;
        private CorrectionCurve _sensitivityCorrection = CorrectionCurve.NoCorrection;
        private int _stateMachineMicCount = -1;
        /// <summary>
        /// Lower edge of the hysteresis band, about 0.00316; a window maximum below it asks for the
        /// channel to be enabled.
        /// </summary>
        private static readonly double RelativeInputSignalPeakThreshold = Math.Pow(10, -2.5);
        /// <summary>
        /// Upper edge of the band, about 0.0316; a window maximum above it asks for the channel to
        /// be disabled. The same factor scales calibration curves for Ai0, Ai2 and Ai3.
        /// </summary>
        private static readonly double RelativeInputSignalClippingThreshold = Math.Pow(10, -1.5);
        private readonly ChannelSynchronizer _hardwareControl;

        /// <summary>
        /// Holds the peaks of the last ChannelSynchronizer.DefaultLevel() blocks. It is pre-filled
        /// with that many zeros, so one Dequeue per Enqueue keeps its length fixed.
        /// </summary>
        private Queue<double> sampleMaxBuffer;
        private MaxLevels _maxLevel;

        public MeasureInputControl(ChannelSynchronizer hardwareControl)
        {
            _hardwareControl = hardwareControl;
            sampleMaxBuffer = new Queue<double>();
            ApplyMaxLevel(MaxLevels.Default);

            // high pass filter
            highPassFilter = new DoubleSimpleIirFilter(
                FilterConvert.ConvertFromDspFormat(-0.9869231235693794, 1.986872707173245, 1.0, -2.0),
                FilterConvert.ConvertFromDspFormat(-0.9945625543136515, 1.994511944073799, 1.0, -2.0),
                0.99073547563836012
                );

            // Uses the same filter sections as highPassFilter, with the overall gain scaled by
            // 10^-1.5; ProcessSamples uses this filter when the channel is Active.
            var relativeAdditionalGain = Math.Pow(10, -1.5);
            highPassFilterAdditionalGain = new DoubleSimpleIirFilter(
                FilterConvert.ConvertFromDspFormat(-0.9869231235693794, 1.986872707173245, 1.0, -2.0),
                FilterConvert.ConvertFromDspFormat(-0.9945625543136515, 1.994511944073799, 1.0, -2.0),
                0.99073547563836012 *relativeAdditionalGain
                );

            for (int i = 0; i < ChannelSynchronizer.DefaultLevel(); i++)
                sampleMaxBuffer.Enqueue(0);
        }

        public virtual IAverager AverageMethod
        {
            set
            {
                Averager = value;
                if (Averager != null)
                    Averager.Correction(_sensitivityCorrection.Clone());
            }
        }

        public IInput Input
        {
            get { return InputChannel; }
            set
            {
                // A value that is not a MicrophoneChannel makes this cast throw before the index
                // is stored.
                InputChannel = (MicrophoneChannel)value;
                _stateMachineMicCount = InputChannel.Index;
            }
        }

        /// <summary>
        /// Curves for Ai0, Ai2 and Ai3 are scaled by 10^-1.5 before they are stored; Ai1 and any
        /// other input keep the curve as given. The averager, if set, receives a clone of the
        /// stored curve.
        /// </summary>
        public virtual void SendCalibration(CorrectionCurve cc)
        {
            switch ((MicrophoneInput)Input.Input)
            {
                case MicrophoneInput.Ai0:
                case MicrophoneInput.Ai2:
                case MicrophoneInput.Ai3:
                    _sensitivityCorrection = RelativeInputSignalClippingThreshold * cc;
                    break;
                case MicrophoneInput.Ai1:
                default:
                    _sensitivityCorrection = cc;
                    break;
            }
            if (Averager != null)
                Averager.Correction(_sensitivityCorrection.Clone());
        }

        public void SetMaxLevel(MaxLevels newMaxLevel)
        {
            ApplyMaxLevel(newMaxLevel);
        }

        internal MaxLevels GetMaxLevel()
        {
            return _maxLevel;
        }

        internal void ApplyMaxLevel(MaxLevels newMaxLevel)
        {
            _maxLevel = newMaxLevel;
        }

        internal CorrectionCurve GetCorrectionCurve()
        {
            return _sensitivityCorrection;
        }

        /// <summary>
        /// Returns false only when this call changed InputChannel.Enabled; otherwise it returns
        /// true, including for channels that cannot switch.
        /// </summary>
        internal bool ProcessSamples(double[] sampleData, ref bool clippingDetected)
        {
            if (InputChannel.Active)
                highPassFilterAdditionalGain.MultipleSamples(sampleData);
            else
                highPassFilter.MultipleSamples(sampleData);

            if (InputChannel.CanSwitch)
            {
                bool newState = InputChannel.Enabled;
                var inputMax = GetMaxOfCurrentWindow(sampleData);

                // The lock keeps ResetSampleWindow from replacing the window contents in the
                // middle of this dequeue, enqueue and scan.
                Monitor.Enter(sampleMaxBuffer);
                try
                {
                    sampleMaxBuffer.Dequeue();
                    sampleMaxBuffer.Enqueue(inputMax);
                    inputMax = GetMaxOfCurrentWindow(sampleMaxBuffer);
                }
                finally { Monitor.Exit(sampleMaxBuffer); }

                bool newValue = newState;
                // Example: a window maximum of 0.05 is above 0.0316, so newValue becomes false;
                // 0.001 is below 0.00316, so it becomes true; any value between the two keeps the
                // current Enabled state.
                if (inputMax > RelativeInputSignalClippingThreshold)
                {
                    newValue = false;
                }
                if (inputMax < RelativeInputSignalPeakThreshold)
                {
                    newValue = true;
                }

                bool stateChanged = newValue != newState;

                // A switch to enabled is dropped unless the synchronizer reports its budget
                // exhausted; a switch to disabled always goes through.
                if (newValue && !_hardwareControl.IsBudgetExhausted())
                    stateChanged = false;

                if (stateChanged)
                {
                    InputChannel.Enabled = newValue;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Empties the window and refills it with zeros, so peaks from before the reset no longer
        /// count toward the maximum.
        /// </summary>
        internal void ResetSampleWindow()
        {
            Monitor.Enter(sampleMaxBuffer);
            try
            {
                sampleMaxBuffer.Clear();
                for (int i = 0; i < ChannelSynchronizer.DefaultLevel(); i++)
                    sampleMaxBuffer.Enqueue(0);
            }
            finally { Monitor.Exit(sampleMaxBuffer); }
        }

        /// <summary>
        /// Returns the largest absolute value, or double.MinValue for an empty sequence, which
        /// falls below both thresholds.
        /// </summary>
        private static double GetMaxOfCurrentWindow(IEnumerable<double> input)
        {
            double result = double.MinValue;
            foreach (var item in input)
            {
                result = Math.Max(result, Math.Abs(item));
            }
            return result;
        }
    }
}
