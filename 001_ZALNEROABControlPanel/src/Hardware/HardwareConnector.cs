/*
 * Connects a hardware object on a BackgroundWorker so the caller is not blocked. ConnectAsync
 * stores the target and starts the worker. The worker tries once; if that fails, it raises
 * WaitingForHardware and polls every 100 ms until the hardware reports connected or cancellation
 * is requested. Connected is raised from the completed handler only when the worker ended without
 * an exception and without cancellation.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Common = ZenveNo;

namespace ZALNERO.ABControlPanel.Hardware
{
    class HardwareConnector : IHardwareConnector
    {
        private Common.GeneralHardware.IGeneralHardware hardware;
        private readonly BackgroundWorker backgroundWorker = new BackgroundWorker();

        public HardwareConnector()
        {
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += BackgroundWorkerOnDoWork;
            backgroundWorker.RunWorkerCompleted += BackgroundWorkerOnRunWorkerCompleted;
        }

        public event EventHandler Connected;
        public event EventHandler WaitingForHardware;

        public void ConnectAsync(Common.GeneralHardware.IGeneralHardware target)
        {
            // A request made while the worker runs is ignored and does not replace the stored
            // target.
            if (backgroundWorker.IsBusy) return;
            this.hardware = target;
            backgroundWorker.RunWorkerAsync();
        }

        public void CancelAsync()
        {
            if (backgroundWorker.IsBusy)
            {
                backgroundWorker.CancelAsync();
            }
        }

        /// <summary>
        /// When the worker was started from a Windows Forms UI thread, BackgroundWorker raises this
        /// handler on that thread, so Connected handlers run there.
        /// </summary>
        void BackgroundWorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs runWorkerCompletedEventArgs)
        {
            if (runWorkerCompletedEventArgs.Error == null)
            {
                if (!runWorkerCompletedEventArgs.Cancelled)
                {
                    if (Connected != null)
                    {
                        Connected(this, new EventArgs());
                    }
                }
            }
        }

        void BackgroundWorkerOnDoWork(object sender, DoWorkEventArgs doWorkEventArgs)
        {
            if (!TryConnect())
            {
                if (WaitingForHardware != null)
                {
                    // This event is raised on the worker thread, not on the caller's thread.
                    WaitingForHardware(this, new EventArgs());
                }
                // Hardware.Connected is read on every pass. An exception from it ends the worker
                // with Error set, so Connected is not raised.
                while (!hardware.Connected)
                {
                    Thread.Sleep(100);
                    if (backgroundWorker.CancellationPending)
                    {
                        doWorkEventArgs.Cancel = true;
                        break;
                    }
                    TryConnect();
                }
            }
        }

        /// <summary>
        /// A connect that throws (no device answering) counts as not connected, so the worker keeps
        /// waiting for the hardware instead of ending without either event.
        /// </summary>
        bool TryConnect()
        {
            try
            {
                return hardware.Connect(0);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
