/*
 * Exposes a mix of two channel sources and a reference queue as a readable stream of 16-bit stereo
 * PCM bytes. Read pulls new blocks from each source when the current ones run out, averages left
 * and right, adds the reference, clamps, and writes each sample to both channels. Seeking, writing
 * and length changes have no effect.
 */
using System;
using System.IO;
using Filters;
using SignalBuffering;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

internal class SampleStream : Stream
{
    bool[] transmissionStatus = new bool[2] { false, false };
    IFilter2 l;
    IFilter2 r;
    SignalQueue refFilter;

    public SignalQueue GetSampleProvider()
    {
        return refFilter;
    }

    public void SetSampleProvider(SignalQueue value)
    {
        refFilter = value;
    }

    public bool IsSourceEnabled(int channelNr)
    {
        return transmissionStatus[channelNr];
    }

    public void SetRunningChannel(int channelNr, bool status)
    {
        lock (this)
        {
            transmissionStatus[channelNr] = status;
        }
    }
    internal SampleStream(IFilter2 left, IFilter2 right, SignalQueue reffilter)
    {
        l = left;
        r = right;
        refFilter = reffilter;
        transmissionStatus[0] = false;
        transmissionStatus[1] = false;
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
        if (refFilter != null)
            refFilter.DrainQueue();
    }

    public override long Length
    {
        get { return 8192; }
    }

    public override long Position
    {
        get { return 0; }
        set { }
    }
    double[] tmpl = new double[1] ,tmpr=new double[1],tmpref=new double[1] ;
    /// <summary>
    /// Starts equal to tmpl's length so the first Read fetches fresh blocks.
    /// </summary>
    int bufferindex = 1;
    readonly static double[] defaut = new double[SignalGenerator.BufferSize];

    public override int Read(byte[] buffer, int offset, int count)
    {
        int i=0;
        BinaryWriter ss = new BinaryWriter(new MemoryStream(buffer,offset,count));
        // Each pass writes one 4-byte frame, the same 16-bit sample twice, little-endian via
        // BinaryWriter.
        for (i = 0; i < count / 4; i++)
        {
            if (bufferindex == tmpl.Length)
            {
                if (transmissionStatus[0])
                    tmpl = l.Coefficients();
                else
                    tmpl = defaut;

                if (transmissionStatus[1])
                    tmpr = r.Coefficients();
                else
                    tmpr = defaut;

                if (refFilter == null)
                    tmpref = defaut;
                else
                    tmpref = refFilter.TakeNextBlock();
                // All three blocks are indexed up to tmpl's length, so they are expected to match
                // it.
                bufferindex = 0;
            }

            // E.g. left 0.8, right 0.4 and reference 0.5 give 0.6 + 0.5 = 1.1, clamped to 1 and
            // written as 32767.
            double tmp = (tmpl[bufferindex] + tmpr[bufferindex]) / 2 + tmpref[bufferindex];

            if (tmp > 1)
                tmp = 1;
            if (tmp < -1)
                tmp = -1;

            Int16 a = Convert.ToInt16(tmp * short.MaxValue);
            
            ss.Write(a);
            ss.Write(a);
            bufferindex++;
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
}
