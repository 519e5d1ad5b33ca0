/*
 * Keeps four queues of 1024-sample blocks in step and hands one block per queue to the measurement
 * inputs. EnqueueInterleavedSamples splits a stereo byte buffer into a pair of queues.
 * CollectSamples waits until every queue holds a block, then takes one from each. A countdown,
 * reset to the hardware's primary delay whenever an input rejects a block, decides whether
 * collected blocks are passed on or dropped. Methods that change the queues or the countdown lock
 * on the queue array.
 */
using System;
using System.Collections.Generic;
using ZenveNo.HardwareControl.HitRem;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using MeasureInputControls;
using SampleQueues;

namespace SignalAcquisition
{
    class ChannelSynchronizer
    {
        readonly SampleQueue[] queues;
        readonly int primaryDelay;
        /// <summary>
        /// Falls by 1024 on each full collection; zero or below means the delay has elapsed.
        /// </summary>
        int delayCounter;

        public ChannelSynchronizer(HardwareControl hardwareControl)
        {
            queues = new[]
            {
                new SampleQueue(),
                new SampleQueue(),
                new SampleQueue(),
                new SampleQueue()
            };
            primaryDelay = hardwareControl.GetPrimaryDelay();
        }

        internal static int DefaultLevel()
        {
            return 87;
        }

        /// <summary>
        /// Returns null, with overflow false, when any queue is empty or while the delay is still
        /// counting down.
        /// </summary>
        internal double[][] CollectSamples(IMeasureInputControl[] inputs, out bool overflow)
        {
            lock (queues)
            {
                var samples = new double[inputs.Length][];
                overflow = false;

                foreach (var queue in queues)
                {
                    if (queue.Count == 0)
                    {
                        return null;
                    }
                }

                // Decided before the loop, so a reset caused by a rejected block still lets this
                // set be returned and only affects later calls.
                var delayElapsed = delayCounter <= 0;
                var unusedQueues = new List<int>(new[] {0, 1, 2, 3});

                for (var i = 0; i < inputs.Length; i++)
                {
                    var control = (MeasureInputControl) inputs[i];
                    var index = control.Input.Index;
                    // Each input reads the queue chosen by its input index. Overflow is raised by
                    // a flagged or backed-up queue and is then passed on to ProcessSamples.
                    samples[i] = queues[index].DequeueSamples(ref overflow);

                    if (delayElapsed && !control.ProcessSamples(samples[i], ref overflow))
                    {
                        ResetDelay();
                    }

                    unusedQueues.Remove(index);
                }

                // Queues that no input reads still lose one block so all four stay aligned. Their
                // overflow flags go to a throwaway variable.
                var discarded = true;
                foreach (var queueIndex in unusedQueues)
                {
                    queues[queueIndex].DequeueSamples(ref discarded);
                }

                delayCounter -= 1024;

                if (delayElapsed)
                {
                    return samples;
                }

                // While the delay is still running, complete sets that are still queued are
                // discarded as well.
                DrainQueues();
                return null;
            }
        }

        /// <summary>
        /// Removes one block from every queue per round until any queue runs empty, so queues
        /// holding extra blocks keep the surplus.
        /// </summary>
        internal void DrainQueues()
        {
            lock (queues)
            {
                var allHaveData = AllQueuesHaveData();
                while (allHaveData)
                {
                    allHaveData = true;
                    foreach (var queue in queues)
                    {
                        queue.Dequeue();
                        if (queue.Count == 0)
                        {
                            allHaveData = false;
                        }
                    }
                }
            }
        }

        internal void ClearQueues()
        {
            lock (queues)
            {
                foreach (var queue in queues)
                {
                    queue.Clear();
                }
            }
        }

        internal bool IsBudgetExhausted()
        {
            // Starting from zero, the 87th collection brings the counter to -89088, the first
            // value below this bound.
            return delayCounter < -88200;
        }

        /// <summary>
        /// Gives the capture a moment between two passes of a measurement loop, so the loop does
        /// not spin while no new block has arrived.
        /// </summary>
        internal void DelayToLessenCPU()
        {
            System.Threading.Thread.Sleep(5);
        }

        internal void ResetDelay()
        {
            lock (queues)
            {
                delayCounter = primaryDelay;
            }
        }

        internal bool AllQueuesHaveData()
        {
            lock (queues)
            {
                foreach (var queue in queues)
                {
                    if (queue.Count == 0)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Each 4-byte frame holds two 16-bit samples in machine byte order. The first pair of
        /// bytes goes to the right block and the second to the left, and each is divided by 32767
        /// to give roughly -1 to 1. Blocks are fixed at 1024 samples, so a buffer over 4096 bytes
        /// throws and a shorter one leaves trailing zeros.
        /// </summary>
        internal void EnqueueInterleavedSamples(byte[] buffer, int leftQueue, int rightQueue, bool overflow, bool useLeft, bool useRight)
        {
            lock (queues)
            {
                var left = new double[1024];
                var right = new double[1024];

                if (useLeft && useRight)
                {
                    for (var i = 0; i < buffer.Length; i += 4)
                    {
                        left[i >> 2] = BitConverter.ToInt16(buffer, i + 2)/32767.0;
                        right[i >> 2] = BitConverter.ToInt16(buffer, i)/32767.0;
                    }
                }
                else if (useLeft)
                {
                    for (var i = 0; i < buffer.Length; i += 4)
                    {
                        left[i >> 2] = BitConverter.ToInt16(buffer, i + 2)/32767.0;
                    }
                }
                else if (useRight)
                {
                    for (var i = 0; i < buffer.Length; i += 4)
                    {
                        right[i >> 2] = BitConverter.ToInt16(buffer, i)/32767.0;
                    }
                }

                // Both blocks are enqueued even when a side is unused, as all zeros, so the pair
                // of queues stays in step.
                queues[leftQueue].EnqueueSamples(left, overflow);
                queues[rightQueue].EnqueueSamples(right, overflow);
            }
        }

        internal bool HasDataOnBoth(int first, int second)
        {
            lock (queues)
            {
                return queues[first].Count > 0 &&
                       queues[second].Count > 0;
            }
        }
    }
}
