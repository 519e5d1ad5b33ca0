/*
 * Exposes two buffered sources, called mic and ref here, as a read-only stream of interleaved
 * 16-bit samples. Read writes the ref sample and then the mic sample for each frame, and pulls
 * fresh buffers from both sources when the current pair runs out. Samples outside ±1 are counted
 * and reported through ClippingDetected. In parallel, the DataRead event forwards each delivered
 * buffer pair together with its source's signal type. The mic buffer is cached when it arrives and
 * is sent out only when the ref buffer follows. Seeking, writing and length are fixed values or
 * empty methods.
 */
using System;
using System.IO;
using System.Diagnostics;
using App.Hardware.SignalControl;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalPath;

namespace SignalStreaming
{
    class SignalDataStream : Stream
    {
        private readonly BufferedSignalSource bufferMic;
        private readonly BufferedSignalSource bufferRef;

        /// <summary>
        /// Length 1 with index 1 makes the first Read pull real buffers at once.
        /// </summary>
        private double[] bufferLMic = new double[1];
        private double[] bufferLRef = new double[1];

        private int index = 1;
        private double[] _dbRef;

        public SignalDataStream(SignalBufferController controller)
        {
            bufferMic = controller.GetBuffers()[0];
            bufferRef = controller.GetBuffers()[1];
        }


        /// <summary>
        /// The first subscriber hooks both sources' BufferReady events, and removing the last
        /// subscriber unhooks them, so buffers are forwarded only while someone listens.
        /// </summary>
        public event DataReadDelegate DataRead
        {
            add
            {
                if (_dataReadThroughEvent == null)
                {
                    bufferMic.BufferReady += BufferMic_DataReady;
                    bufferRef.BufferReady += BufferRef_DataReady;
                }
                _dataReadThroughEvent += value;
            }
            remove
            {
                _dataReadThroughEvent -= value;
                if (_dataReadThroughEvent == null)
                {
                    bufferMic.BufferReady -= BufferMic_DataReady;
                    bufferRef.BufferReady -= BufferRef_DataReady;
                }
            }
        }

        private void BufferMic_DataReady(double[] data)
        {
            // Copies the mic buffer, so later changes the source makes to its array do not reach
            // the data passed on when the ref buffer arrives.
            _dbRef = (double[])data.Clone();
        }

        /// <summary>
        /// Raises DataRead twice per ref buffer: once with the cached mic copy and once with a copy
        /// of the ref data. Each call is skipped when that source reports no signal control. Any
        /// NullReferenceException in these calls is logged through Trace and goes no further.
        /// </summary>
        private void BufferRef_DataReady(double[] data)
        {
            try
            {
                if (_dataReadThroughEvent != null)
                {
                    MagnumSignalControl signalControl = bufferMic.GetGenerator().GetSource();
                    if (signalControl != null)
                    {
                        _dataReadThroughEvent(signalControl.SignalType, _dbRef);
                    }
                    signalControl = bufferRef.GetGenerator().GetSource();
                    if (signalControl != null)
                    {
                        _dataReadThroughEvent(signalControl.SignalType, (double[])data.Clone());
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                Trace.WriteLine("SplitStream error " + ex.Message);
            }
        }


        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get { return false; }
        }

        public override void Flush()
        {
            return;
        }

        public override long Length
        {
            get { return 8192; }
        }

        public override long Position
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Each loop pass writes two shorts, which is 4 bytes. A count of 4096 gives 1024 frames.
        /// Any remainder of count modulo 4 is left unwritten but is still included in the returned
        /// count. maxim holds the number of clipped samples, not a peak value.
        /// </summary>
        public override int Read(byte[] buffer, int offset, int count)
        {
            int i = 0;
            double maxim = 0;
            BinaryWriter bw = new BinaryWriter(new MemoryStream(buffer, offset, count));
            for (; i < count / 4; i++)
            {
                // Both sources are pulled together, so the mic and ref positions stay aligned.
                // This relies on the two buffers having equal length.
                if (index == bufferLMic.Length)
                {
                    bufferLMic = bufferMic.PullBuffer();
                    bufferLRef = bufferRef.PullBuffer();
                    index = 0;
                }
                bw.Write(DoubleToShort(bufferLRef[index], ref maxim));
                bw.Write(DoubleToShort(bufferLMic[index], ref maxim));
                index++;
            }
            if (maxim != 0 && ClippingDetected != null)
            {
                ClippingDetected(maxim);
            }
            return count;
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return 0;
        }

        public override void SetLength(long value)
        {
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
        }

        private event DataReadDelegate _dataReadThroughEvent;

        public event ClippingDelegate ClippingDetected;

        /// <summary>
        /// Values above 1 or below -1 are clamped to Int16.MaxValue or Int16.MinValue and increase
        /// the counter. Values in range are multiplied by 32767 and rounded by Convert.ToInt16. For
        /// example, 0.5 gives 16383.5, which rounds to 16384, and -1 gives -32767.
        /// </summary>
        private static short DoubleToShort(double value, ref double counterMax)
        {
            if (value > 1)
            {
                counterMax = counterMax + 1;
                return Int16.MaxValue;
            }
            if (value < -1)
            {
                counterMax = counterMax + 1;
                return Int16.MinValue;
            }
            return Convert.ToInt16((value) * Int16.MaxValue);
        }
    }

}
