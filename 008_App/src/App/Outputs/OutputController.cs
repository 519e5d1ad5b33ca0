/*
 * Builds the device's five output channels and exposes them through the output-control interface.
 * Each channel is created with its index and the shared transducer controller, and its signal
 * object is cached as a SignalControl in a parallel array. Connect resets the outputs, sends a
 * bias command and then connects each channel in order.
 */
using System.Collections.Generic;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl;
using Hardware.Outputs;
using SignalControls;

namespace App.Outputs
{
    class OutputController : ControlBase, IOutputControl
    {
        /// <summary>
        /// Static list of transducers returned unchanged by SupportedOutputs. It is shared across
        /// every instance.
        /// </summary>
        internal static readonly OutputTransducer[] supportedOutputs = 
            new OutputTransducer[] {
                OutputTransducer.Right, OutputTransducer.Left,
                OutputTransducer.Center, OutputTransducer.SubWoofer,
                OutputTransducer.SL, OutputTransducer.SR,
                OutputTransducer.BL, OutputTransducer.BR,
                OutputTransducer.FrontRight, OutputTransducer.FrontLeft,
                OutputTransducer.FC, OutputTransducer.LF,
                OutputTransducer.RF, OutputTransducer.EarRight,
                OutputTransducer.EarLeft, OutputTransducer.InsertEarRight,
                OutputTransducer.InsertEarLeft,
                OutputTransducer.BoneVibratorRight, OutputTransducer.BoneVibratorLeft,
                OutputTransducer.IEMRight, OutputTransducer.IEMLeft,
                OutputTransducer.BCMRight1, OutputTransducer.BCMLeft1,
                OutputTransducer.BCMRight2, OutputTransducer.BCMLeft2,
                OutputTransducer.NOctaveRight1 , OutputTransducer.NOctaveLeft1 ,
                OutputTransducer.NOctaveRight2 , OutputTransducer.NOctaveLeft2 ,
                              };

        private readonly OutputChannel[] outputChannels;
        /// <summary>
        /// Runs parallel to outputChannels, so index i holds channel i's signal cast to
        /// SignalControl. The cast throws if a channel's Signal is of another type.
        /// </summary>
        private readonly SignalControl[] signalControls;
      
        /// <summary>
        /// Five outputs, each with its own signal generator.
        /// </summary>
        public OutputController(ControlHost host, OutputTransducerController transducers) : base(host)
        {
            outputChannels = new OutputChannel[5];
            signalControls = new SignalControl[outputChannels.Length];
            for (int i = 0; i < outputChannels.Length; i++)
            {
                outputChannels[i] = new OutputChannel(host, this, i, transducers);
                signalControls[i] = (SignalControl)outputChannels[i].Signal;
            }
        }

        #region IOutputControl Interface

        /// <summary>
        /// Plain array access, so a channel outside 0–4 throws IndexOutOfRangeException.
        /// </summary>
        public IOutput this[int channel] 
        {
            get { return outputChannels[channel]; }
        }

        public IEnumerable<IOutput> Outputs
        {
            get { return outputChannels; }
        }

        public OutputTransducer[] SupportedOutputs
        {
            get { return supportedOutputs; }
        }

        public int NumberOfOutputChannels 
        {
            // Fixed at 5 to match the array built in the constructor.
            get { return 5; }
        }

        public IWaveFileControl WaveFile
        {
            // No wave-file control is offered through this controller.
            get { return null; }
        }

        public IDictionary<OutputTransducer, int> FixedChannelMapping
        {
            // Returns a new, empty dictionary on each call, so changes to it have no effect.
            get { return new Dictionary<OutputTransducer, int>(); }
        }
        #endregion

        public override void Connect()
        {
            // Outputs are reset and the bias is set before any channel connects. Channels then
            // connect in index order 0 to 4.
            SignalControl.ResetOutputs(CommandBus);
            CommandBus.SendCommand(CommandCode.SetBias, (short)31, 0, 12000, 12000, 12000, 12000, 12000);

 			foreach (OutputChannel channel in outputChannels)
                channel.Connect();
        }

        internal OutputChannel[] GetOutputChannels()
        {
            // Returns the internal array itself, so a caller's writes change this controller's
            // channels.
            return outputChannels;
        }

        internal SignalControl[] GetChannelConnectors()
        {
            return signalControls;
        }
   }
}
