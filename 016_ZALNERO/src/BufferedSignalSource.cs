/*
 * Turns generator blocks into processed output blocks for one channel, using a queue of raw
 * generated blocks and a short queue of processed ones. FillPendingBuffers tops up the raw queue.
 * PullBuffer takes the oldest raw block and applies the optional filter, a one-shot ramp, the
 * level and a gain or gain curve, then queues the result for Coefficients to hand out. Queue
 * changes run under lock(this), and the longer steps also hold a separate busy flag through
 * AcquireBusy and ReleaseBusy.
 */
using System;
using System.Collections.Generic;
using SilenceSignals;
using System.Threading;
using RegisteredDataGenerators;
using SignalBuffering;
using System.Runtime.InteropServices;
using Filters;
using ZenveNo.FilterTools;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

[Guid("D119048B-4473-46E1-AD4F-BC4EC19C52AF")]
internal class BufferedSignalSource : IFilter2
{
    SignalGenerator generator;
    readonly Queue<double[]> generated,toChannel;
    double gain = 0;
    /// <summary>
    /// Per-sample gain curve for the next pulled block; afterwards its last entry becomes the
    /// steady gain.
    /// </summary>
    volatile double[] desiredgain = null;
    double powerLevel = 0;
    /// <summary>
    /// One-shot per-sample ramp: the next pulled block uses only its first BufferSize entries, then
    /// the ramp is dropped.
    /// </summary>
    double[] intooutback;
    double[] fromoutback;
    IFilter filter;
    bool threadLock = false;

    public IFilter Filter
    {
        get { return filter; }
        set { filter = value; }
    }

    public BufferedSignalSource()
    {
        generated = new Queue<double[]>();
        toChannel = new Queue<double[]>();
        fromoutback = new double[SignalGenerator.BufferSize];
    }

    public SignalGenerator GetGenerator()
    {
        return generator;
    }
    public void SetGenerator(SignalGenerator value)
    {
        generator = value;
        ResetPending();
    }
    public double[] Coefficients()
    {
        lock (this)
        {

            // With nothing queued, the previous block (a silent one at first) is returned again
            // instead of blocking.
            if (toChannel.Count != 0)
            {
                fromoutback = toChannel.Dequeue();
            }

            return fromoutback;
        }

    }

    public double[] GetGainCurve()
    {
        return desiredgain;
    }
    public void SetGainCurve(double[] value)
    {
        lock (this)
        {
            desiredgain = value;
            // Gain is reset to 1 so that, once PullBuffer applies the curve, the curve alone sets
            // the gain.
            Gain = 1;
        }
    }

    public double[] GetRampBuffer()
    {
        return intooutback;
    }
    public void AppendRamp(double[] value)
    {
        lock (this)
        {
            if (intooutback != null)
            {
                // A new ramp that ends where the pending one starts cancels it, and the level
                // jumps to that end value; e.g. a pending ramp from 1 down plus a new ramp ending
                // at 1 leaves level 1.
                if (value[value.Length - 1] == intooutback[0])
                {
                    intooutback = null;
                    SetLevel(value[value.Length - 1]);
                    return;
                }
                double[] tmp = new double[intooutback.Length + value.Length];
                intooutback.CopyTo(tmp, 0);
                value.CopyTo(tmp, intooutback.Length);
                intooutback = tmp;

            }
            else
            {
                intooutback = value;
                // Level is forced to 1 so PullBuffer does not treat the block as silent and skip
                // the ramp.
                SetLevel(1);
            }
        }
    }


    public double Gain
    {
        set
        {
            gain = value;
        }
    }
    /// <summary>
    /// Fills the queue of generated samples up to the maximum number of packages of the generator.
    /// </summary>
    public void FillPendingBuffers()
    {

        lock (this)
        {
            AcquireBusy();
            try
            {
            int maxpacks = 10;
            if (generator != null)
                maxpacks = generator.MaxNumberOfPackages;

            while (generated.Count < maxpacks)
            {

                double[] newtmp = generator == null ? new double[SignalGenerator.BufferSize] : generator.Generate();
                // A null block from the generator stops filling early, leaving the queue short.
                if (newtmp == null)
                    break;
                generated.Enqueue(newtmp);
                if(BufferGenerated!=null)
                BufferGenerated(newtmp);
            }
            }
            finally
            {
                ReleaseBusy();
            }

        }

    }



    public double[] PullBuffer()
    {
        // Filling happens before AcquireBusy, because FillPendingBuffers takes the busy flag
        // itself and would spin forever if this thread already held it.
        if (generated.Count == 0)
        {
            FillPendingBuffers();
        }
        lock (this)
        {
            AcquireBusy();
            try
            {

            double[] t;
            if (generated.Count == 0)
            {
                t =new double[SignalGenerator.BufferSize];
            }
            else
            {
                t = generated.Dequeue();
            }



            // BufferReady sees the raw block; the scaling loops below then modify that same array.
            if (BufferReady != null)
                BufferReady(t);
            // A zero level or zero gain yields silence and skips the filter, ramp and curve, which
            // stay pending for a later block.
            if (GetLevel() == 0 || gain==0)
                t = new double[SignalGenerator.BufferSize];
            else
            {
                if (filter != null)
                {
                    if (filter is IFilter)
                    {
                        ((IFilter)filter).MultipleSamples(t);
                    }

                }

                if (intooutback != null)
                {
                    
                    // A ramp starting at 0 while a curve is pending makes the curve's last entry
                    // the steady gain and drops the curve, so the ramp alone shapes this block.
                    if (intooutback[0] == 0 && desiredgain != null)
                    {
                        Gain = desiredgain[desiredgain.Length - 1];
                        desiredgain = null;
                    }
                    for (int i = 0; i < SignalGenerator.BufferSize; i++)
                        t[i] *= intooutback[i];
                    // The level becomes the ramp's last applied value; e.g. a ramp rising to 1
                    // leaves level 1, so later blocks skip the level loop.
                    SetLevel(intooutback[SignalGenerator.BufferSize - 1]);
                    intooutback = null;
                   
                }
                else 
                    if (GetLevel() != 1)
                    {
                        for (int i = 0; i < SignalGenerator.BufferSize; i++)
                            t[i] *= GetLevel();
                    }

             

                // E.g. a curve ending in 0.5 scales this block sample by sample, then leaves gain
                // at 0.5 for following blocks.
                if (desiredgain != null)
                {
                    for (int i = 0; i < SignalGenerator.BufferSize; i++)
                        t[i] *= desiredgain[i];
                    Gain = desiredgain[SignalGenerator.BufferSize - 1];
                    desiredgain = null;
                }
                else
                {
                    if (gain != 1)
                    {
                        for (int i = 0; i < SignalGenerator.BufferSize; i++)
                            t[i] *= gain;
                    }
                }

            }
            toChannel.Enqueue(t);
            // toChannel holds at most 5 blocks; any excess oldest block is moved into fromoutback.
            if (toChannel.Count > 5)
                fromoutback = toChannel.Dequeue();
            return t;
            }
            finally
            {
                ReleaseBusy();
            }

        }
    }
    internal void EnqueuePending(double[] t)
    {
        lock (this)
        {
            generated.Enqueue(t);
        }
    }
    /// <summary>
    /// Raises QueueCleared, then BufferGenerated for each pending block in queue order, so a
    /// listener can rebuild its view.
    /// </summary>
    internal void ReplayPending()
    {
        lock (this)
        {
            if (QueueCleared!=null)
            QueueCleared();
            if (BufferGenerated!=null)
                foreach (double[] d in generated)
                {
                    BufferGenerated(d);
                }
        }
    }

    internal int BufferedSeconds()
    {
        // Pending blocks × BufferSize ÷ 44.1, rounded; e.g. 4 blocks of 1024 samples give 4096 ÷
        // 44.1 ≈ 92.9, so 93.
        return Convert.ToInt32(generated.Count * SignalGenerator.BufferSize / 44.1);
    }

    internal event BufferReadyHandler BufferReady;
    internal event BlockProcessedDelegate BufferGenerated;
    internal event QueueClearedHandler QueueCleared;

    internal void ResetPending()
    {
        lock (this)
        {
            AcquireBusy();
            // A microphone generator keeps its pending blocks while enabled.
            if (generator is PcMicGenerator)
            {
                if (!((PcMicGenerator)generator).IsEnabled())
                {
                    generated.Clear();
                    if (QueueCleared != null)
                        QueueCleared();
                }
            }
            else
            {
                if (generator != null)
                    generator.AdvanceBuffers(generated.Count);
                generated.Clear();
                if (QueueCleared != null)
                    QueueCleared();
            }
            ReleaseBusy();
            FillPendingBuffers();
        }


    }

    internal int GetPendingCount()
    {
        return generated.Count;
    }

    /// <summary>
    /// Uninterruptible locking method
    /// </summary>
    public void AcquireBusy()
    {
        // Spins, yielding with Thread.Sleep(0), until the flag is free; the flag is not tied to a
        // thread, so a holder that calls this again waits forever.
        bool aquiered = false;
        while (!aquiered)
        {
            lock (this)
            {
                if (!threadLock == true)
                {
                    threadLock = true;
                   aquiered = true;
                }
            }
            Thread.Sleep(0);
        }
    }
    /// <summary>
    /// Unlocking method
    /// </summary>
    public void ReleaseBusy()
    {
        threadLock = false;
    }
    /// <summary>
    /// Locks and copy
    /// </summary>
    /// <param name="obj"></param>
    internal void CopyStateFrom(BufferedSignalSource obj)
    {
        lock (this)
        {
            AcquireBusy();
            obj.AcquireBusy();
            if (generator is RegisteredDataGenerator)
            {
                ((RegisteredDataGenerator)generator).SetEnabled(false);
                generated.Clear();

                // Only array references are copied, so both queues share the same block arrays.
                double[][] tmp = obj.generated.ToArray();
                for (int i = 0; i < obj.generated.Count; i++)
                {
                    generated.Enqueue(tmp[i]);
                }

                ((RegisteredDataGenerator)generator).SetEnabled(true);
                ((RegisteredDataGenerator)generator).SyncFrom((RegisteredDataGenerator)obj.generator);
                
            }
            else
            {
                // Other generators only match the count: surplus blocks are dropped from the
                // front, missing ones are filled with silence.
                while (generated.Count > obj.generated.Count)
                {
                    generated.Dequeue();
                }
                while (generated.Count < obj.generated.Count)
                {
                    generated.Enqueue(new double[SignalGenerator.BufferSize]);
                }
                if (generator is PcMicGenerator)
                    ((PcMicGenerator)generator).SetEnabled(true);
            }


            
            obj.ReleaseBusy();
            ReleaseBusy();
        }

    }
    /// <summary>
    /// Get the current level of signal gain
    /// </summary>
    /// <returns></returns>
    public double GetLevel()
    {
        return powerLevel;
    }
    /// <summary>
    /// Sets the signal level; for a silence generator its source is updated as well
    /// </summary>
    /// <param name="value"></param>
    public void SetLevel(double value)
    {
        powerLevel = value;
        // For a silence generator, level 0 sends the source its mode configuration and any other
        // level its configuration.
        if (generator is SilenceGenerator)
            if (powerLevel == 0)
                generator.GetSource().SendModeConfiguration();
            else
                generator.GetSource().SendConfiguration();
    }

}
