/*
 * Turns pairs of raw byte frames from the measurement's DataReady event into blocks of doubles and
 * keeps up to ten of them in a first-in, first-out queue for a consumer. Calls arrive in
 * alternating pairs: the first fills the front half of a new block, and the second fills the back
 * half and enqueues it. Consumers take blocks with TakeNextBlock or DrainQueue. Both record the
 * block they take as the current block that GetCurrentBlock returns. Queue access inside them is
 * guarded by locking the queue object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Measurement;

namespace SignalBuffering
{
    class SignalQueue
    {
        private readonly Queue<double[]> queue;
        private double gain = 1.0;
        private double[] data;

        private double[] indata;
        private bool isMic;

        public SignalQueue(IMeasurement2 measurement)
        {
            queue = new Queue<double[]>();
            gain = 1.0;
            isMic = true;
            measurement.DataReady += AddAII;
            // Starts as 2048 zeros, so TakeNextBlock returns this silent block rather than null
            // before the first block is queued.
            data = new double[2048];
        }

        /// <summary>
        /// Reads the Int16 at byte offsets 0, 4, 8 and so on, and scales it by 1/32767 and by gain.
        /// For example, a 4096-byte frame gives an indata of 2048 entries: this call fills indexes
        /// 0 to 1023, and the next call fills 1024 to 2047. A raw 16384 with gain 1 becomes about
        /// 0.5.
        /// </summary>
        private void AddAII(byte[] tab, bool flag)
        {
            if (isMic)
            {
                // A fresh array for each pair keeps blocks that are already queued from being
                // overwritten by later frames.
                indata = new double[tab.Length / 2];
                double max = 0;
                for (int i = 0; i < tab.Length; i += 4) 
                {
                    double value = BitConverter.ToInt16(tab, i);
                    if (value>max)
                    {
                        max=value;
                    }
                    indata[i / 4] = ((value / Int16.MaxValue) * gain);
                    
                    if (double.IsNaN(indata[i / 4]))
                    {
                        value = 0;
                    }
                }

                isMic = false;
            }
            else
            {
                // The second frame must be no longer than the first, or i / 4 + half runs past the
                // end of indata.
                var half = indata.Length / 2;
                for (int i = 0; i < tab.Length; i += 4)
                {
                    double value = BitConverter.ToInt16(tab, i);
                    indata[(i / 4) + half] = ((value / Int16.MaxValue) * gain);
                }

                // A completed block is dropped when ten blocks are already waiting.
                if (queue.Count < 10)
                    EnqueueBlock(indata);
                isMic = true;
            }
            if (queue.Count > 10)
            {
                lock (queue)
                {
                    queue.Dequeue();
                }
            }
        }

        public double Gain
        {
            get { return gain; }
            set { gain = value; }
        }


        /// <summary>
        /// When nothing is queued, the last block taken is returned again, so a consumer keeps
        /// receiving the same data until a new block arrives.
        /// </summary>
        public double[] TakeNextBlock()
        {
            if (queue.Count == 0)
            {
                if (data == null)
                {
                    return null;
                }
                return data;
            }
            lock (queue)
            {
                data = queue.Dequeue();
            }
            return data;
        }

        /// <summary>
        /// Leaves the oldest waiting block as the current block and discards the rest, then raises
        /// QueueEmptied while still holding the lock.
        /// </summary>
        internal void DrainQueue()
        {
            lock (queue)
            {
                // When at least one block is queued, the first queued block becomes the current
                // one.
                if (queue.Count > 0)
                    data = queue.Dequeue();
                queue.Clear();
                if (QueueEmptied != null)
                {
                   QueueEmptied();
                }
            }
            return;
        }

        internal event BlockProcessedDelegate BlockProcessed;

        internal event QueueClearedHandler QueueEmptied;

        internal void EnqueueBlock(double[] TapeData)
        {
            lock (queue)
            {
                queue.Enqueue(TapeData);
            }
        }

        /// <summary>
        /// Locks this instance rather than the queue, so this call does not wait on queue
        /// operations.
        /// </summary>
        internal double[] GetCurrentBlock()
        {
            lock (this)
            {
                return data;
            }
        }

    }
}
