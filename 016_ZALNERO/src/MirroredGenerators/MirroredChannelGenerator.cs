/*
 * Feeds a second output channel from a master channel instead of computing samples itself. Setting
 * MasterChannel to 0 or 1 subscribes to that channel's buffer events. Each generated master block
 * is copied, negated if invert is set, into the pending queue of the other channel's buffer, and
 * clearing the master's queue resets the carrier's pending data. Generate therefore returns null.
 * Dispose, like each new MasterChannel value, first unsubscribes from the current master.
 */
using System;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace MirroredGenerators
{
    class MirroredChannelGenerator : SignalGenerator, IDisposable
    {
        private readonly HardwareControl hardwareControl;
        private BufferedSignalSource masterBuffer;
        private BufferedSignalSource carrierBuffer;
        private readonly bool invert;
        #region Constructor
        public MirroredChannelGenerator(HardwareControl o, bool invert)
        {
            this.hardwareControl = o;
            this.invert = invert;
        }
        #endregion
        #region MasterChannel setter
        public override int MasterChannel
        {
            set
            {
                // Remove event from old buffer
                ClearEvents();

                // Master channels are 0 and 1.
                if (value != -1)
                {
                    // ~value & 0x1 picks the opposite channel: value 0 gives ~0 = -1, whose low
                    // bit is 1, and value 1 gives ~1 = -2, whose low bit is 0.
                    carrierBuffer = hardwareControl.SignalBufferController.GetBuffers()[~value & 0x1];
                    masterBuffer = hardwareControl.SignalBufferController.GetBuffers()[value];
                    masterBuffer.BufferGenerated += OnMasterData;
                    masterBuffer.QueueCleared += OnMasterStop;
                }
            }
        }
        #endregion
        #region EventHandlers
        internal void OnMasterData(double[] array)
        {
            // The block is cloned so that negation never alters the master's own array.
            double[] clone = (double[])array.Clone();

            if (invert)
            {
                for (int i = 0; i < clone.Length; i++)
                {
                    clone[i] *= -1;
                }
            }

            carrierBuffer.EnqueuePending(clone);
        }

        internal void OnMasterStop()
        {
            carrierBuffer.ResetPending();
        }
        #endregion

        #region Generate
        public override double[] Generate() => null;
        #endregion

        #region Events
        private void ClearEvents()
        {
            if (masterBuffer != null)
            {
                masterBuffer.BufferGenerated -= OnMasterData;
                masterBuffer.QueueCleared -= OnMasterStop;
            }
        }
        #endregion

        #region Dispose
        public void Dispose()
        {
            ClearEvents();
        }
        #endregion
    }
}
