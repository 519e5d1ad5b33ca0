/*
 * Plays no file itself. A background thread repeatedly calls the RequestSound delegate with a
 * 4096-byte buffer, about every 20 ms, until it is stopped. Start, Stop and Pause manage that
 * single thread through the volatile playEnd flag. The buffer-registration members return fixed
 * values.
 */
using System;
using System.Linq;
using Microsoft.DirectX.DirectSound;
using System.Threading;
using System.Windows.Forms;
using ZenveNo.HardwareControl.Hardware;




namespace WaveFileDevice
{
    class WaveFilePlayer : wJSPqcfJGUCovV0GNOw.StandardDuplex, wJSPqcfJGUCovV0GNOw.IWaveFileControl
    {
        Thread playThread;
        volatile bool playEnd;
        double soundSimulateGain;
        public double Gain
        {
            get { return soundSimulateGain; } 
            set { soundSimulateGain = value; }
        }
        public void SetIndividualGain(double p1, double p2)
        {
           
        }
        public void Start()
        {
            // Stopping first joins any running thread, so at most one PlayToMic thread exists.
            // playEnd is cleared only after that join completes.
            Stop();
             
                playThread = new Thread(PlayToMic);
                playEnd = false;
            
            playThread.Start();
        }

        public void Stop()
        {
            playEnd = true;
            if (playThread != null)
            {
                // Blocks until the current RequestSound call and its 20 ms sleep finish.
                playThread.Join();
                playThread = null;
            }

        }

        public void Pause()
        {
            Stop();
        }

        RequestSoundDelegate requestSound;
        public RequestSoundDelegate RequestSound
        {
            private get { return requestSound; }
            set { requestSound = value; }
        }

        /// <summary>
        /// Waits a fixed 200 ms and checks no playback state.
        /// </summary>
        public void WaitForEnd()
        {
            Thread.Sleep(200);
        }


        void PlayToMic()
        {
            try
            {
                byte[] bufferOut = new byte[4096];

                // The volatile playEnd flag lets Stop, running on another thread, end this loop.
                while (!playEnd)
                {
                    if (RequestSound != null)
                    {
                        // The same buffer is reused for every request, so the delegate fills it in
                        // place each time.
                        RequestSound(bufferOut);
                        Thread.Sleep(20);
                    }
                }


            }
            catch (Exception)
            {
            }
        }


        #region Implementation of IDoubleBufferControl

        /// <summary>
        /// Always returns a single zero sample, whatever the guid.
        /// </summary>
        public double[] GetData(Guid guid)
        {
            return new[] { 0.0 };
        }

        public void Unregistre(Guid guid)
        {
            
        }

        /// <summary>
        /// Returns a new Guid each time and keeps no record of it, so Unregistre and SyncData have
        /// nothing to act on.
        /// </summary>
        public Guid Registre(bool isFft)
        {
            return Guid.NewGuid();
        }

        public int GetDataCount(Guid guid)
        {
            return 0;
        }

        public void SyncData(Guid g1, Guid g2)
        {
            
        }

        #endregion

        public WaveFilePlayer()
            : base()
        {
            // Starts in the stopped state, so Stop before any Start only sets the flag.
            playEnd = true;
        }
    }
}
