/*
 * Turns interleaved 16-bit stereo blocks, pulled through the RequestSound delegate, into double
 * arrays and fans each block out to per-key queues. Each key registers for the first or second
 * channel. GetData serves a key's queue, and when that queue is empty it first appends one new
 * block to every queue. The module and traffic keys are created at construction, capped at ten
 * blocks and used by SyncData as the copy source. A semaphore guards the dictionary, and
 * lock(this) serializes GetData, SyncData, Start and Stop.
 */
using System;
using System.Collections.Generic;
using ZenveNo.HardwareControl.Hardware;
using System.Threading;
using ZenveNo;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

namespace App.Hardware.WaveFile
{
    class WaveSampleBuffer : wJSPqcfJGUCovV0GNOw.IWaveFileControl
    {
        RequestSoundDelegate rq;
        /// <summary>
        /// Block length in frames. aux holds samples × 4 bytes, two Int16 values per frame.
        /// </summary>
        static readonly int samples = SignalGenerator.BufferSize;
        private readonly byte[] aux;
        private readonly System.IO.MemoryStream ms;
        #region IWaveFileControl Members

        private double gain = 1;
        /// <summary>
        /// Scales a raw Int16 to a double: at gain 1, -32768 maps to -1.0 and 16384 maps to 0.5.
        /// </summary>
        private double fator1 = (1/32768.0);
        private double fator2 = (1/32768.0);

        /// <summary>
        /// The struct holds a reference to its queue, so copies taken from the dictionary still
        /// enqueue into the same queue.
        /// </summary>
        struct Registration
        {
            public readonly bool isLeft;
            public readonly Queue<double[]> samples;
            public Registration(bool c1)
            {
                isLeft = c1;
                samples = new Queue<double[]>();
            }
        }
        Dictionary<Guid, Registration> buffers;
        private readonly Guid module, traffic;
        private readonly Semaphore semBuffers;
        public WaveSampleBuffer()
        {
            aux = new byte[samples * 4];
            buffers = new Dictionary<Guid, Registration>();
            semBuffers = new Semaphore(1, 1);
            // The stream wraps aux directly, so bytes the delegate writes into aux are read back
            // without copying.
            ms = new System.IO.MemoryStream(aux);
            // module takes the first channel and traffic the second. GetData and GetBufferPosition
            // index these keys directly.
            module = Registre(true);
            traffic = Registre(false);
        }
        public Guid Registre(bool channel1)
        {
            Guid aux = Guid.NewGuid();
            semBuffers.WaitOne();
            buffers.Add(aux, new Registration(channel1));
            semBuffers.Release();
            return aux;
        }
        public void Unregistre(Guid g)
        {
            semBuffers.WaitOne();
            buffers.Remove(g);
            semBuffers.Release();
        }
        private bool started;
        public double[] GetData(Guid g)
        {
            lock (this)
            {
                semBuffers.WaitOne();
                // An unknown key gets a block of zeros, and no queue is touched.
                if (!buffers.ContainsKey(g))
                {
                    semBuffers.Release();
                    return new double[samples];
                }
                Queue<double[]> vals = buffers[g].samples;
                if (vals.Count == 0)
                {
                    double[] ch1 = new double[samples];
                    double[] ch2 = new double[samples];
                    // Without a delegate, or before Start, ch1 and ch2 stay all zeros and the
                    // zeros are queued.
                    if (rq != null && started)
                    {
                        rq(aux);
                        ms.Position = 0;
                        // Each frame holds the first-channel Int16 and then the second-channel
                        // Int16, read little-endian.
                        System.IO.BinaryReader br = new System.IO.BinaryReader(ms);
                        for (int i = 0; i < samples; i++)
                        {
                            ch1[i] = fator1 * br.ReadInt16();
                            ch2[i] = fator2 * br.ReadInt16();
                        }
                    }
                    // Every registration gets its own clone of the block, including registrations
                    // whose queues were not empty, so queues other than the caller's grow.
                    foreach (Registration bi in buffers.Values)
                    {
                        if (bi.isLeft)
                            bi.samples.Enqueue((double[])ch1.Clone());
                        else
                            bi.samples.Enqueue((double[])ch2.Clone());
                    }
                    // Only the module and traffic queues are trimmed; each drops its oldest block
                    // once it holds more than ten.
                    if (buffers[module].samples.Count > 10)
                        buffers[module].samples.Dequeue();
                    if (buffers[traffic].samples.Count > 10)
                        buffers[traffic].samples.Dequeue();
                }
                semBuffers.Release();
                // When stopped, the front block is still removed so the queue advances, but the
                // caller gets fresh zeros.
                if (started)
                    return vals.Dequeue();
                else
                {
                    vals.Dequeue();
                    return new double[samples];
                }
            }
        }
        /// <summary>
        /// Walks the module queue for the first channel, or the traffic queue otherwise, and
        /// returns its i-th block. It returns zeros when i is past the end.
        /// </summary>
        private double[] GetBufferPosition(bool channel1, int i)
        {
            if (channel1)
            {
                int j = 0;
                foreach (double[] da in buffers[module].samples)
                {
                    if (j == i) return da;
                    j++;
                }
            }
            else
            {
                int j = 0;
                foreach (double[] da in buffers[traffic].samples)
                {
                    if (j == i) return da;
                    j++;
                }
            }
            return new double[samples];
        }
        public double Gain
        {
            get
            {
                return this.gain;
            }
            set
            {
                gain = value;
                // Sets both channel factors: gain 2 gives 2/32768, so a raw 16384 becomes 1.0.
                fator1 = gain / (1.0 * 0x8000);
                fator2 = gain / (1.0 * 0x8000);
            }
        }

        public void SetIndividualGain(double g1, double g2)
        {
            // Overrides each factor separately without changing Gain; a later Gain assignment
            // replaces both.
            fator1 = g1 / (1.0 * 0x8000);
            fator2 = g2 / (1.0 * 0x8000);
        }

        public void Start()
        {
            lock (this)
            {
                started = true;
            }
        }
        public void Stop()
        {
            lock (this)
            {
                started = false;
            }
        }
        public void Pause()
        {
            Stop();
        }

        public RequestSoundDelegate RequestSound
        {
            set { rq = value; }
        }

        public void WaitForEnd()
        {
            // Only waits 100 ms and checks no state.
            Thread.Sleep(100);
        }

        #endregion

        public int GetDataCount(Guid g)
        {
            // Throws KeyNotFoundException for an unregistered key.
            return buffers[g].samples.Count;
        }
        public void SyncData(Guid from, Guid to)
        {
            lock (this)
            {
                semBuffers.WaitOne();
                try
                {
                    // The target is rebuilt with as many blocks as from holds, taken from module
                    // or traffic according to the target's side and not from from itself. The
                    // blocks are shared, not cloned. When from equals to, the clear leaves the
                    // queue empty.
                    buffers[to].samples.Clear();
                    for(int i=0;i<buffers[from].samples.Count;i++)
                        buffers[to].samples.Enqueue(GetBufferPosition(buffers[to].isLeft,i));
                }
                finally
                {
                    semBuffers.Release();
                }
            }
        }
    }
}
