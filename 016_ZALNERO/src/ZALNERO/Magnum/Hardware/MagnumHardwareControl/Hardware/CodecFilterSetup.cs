/*
 * Keeps the current filter banks for two channels in each direction. Whenever one bank changes, it
 * regenerates register writes for both channels of that direction and sends them to the hardware.
 * SetFilters flattens the per-filter setups into one list, appends a closing two-entry block, and
 * transmits the list in packets of up to 14 register/value pairs. Each packet is resent until the
 * reply's first byte is zero. Because the banks persist across calls, a change to one channel
 * reuses the filters last set on the other.
 */
using CodecFilters;
using ZenveNo.GeneralHardware;
using ZenveNo.HardwareControl;
using ZenveNo.StandardCommunication;
using System;
using System.Threading;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl.Hardware
{
    /// <summary>
    /// encapsulates functionality for managing codec filters stored inside harwdare
    /// </summary>
    public class CodecFilterSetup : CommunicationUser
    {
        /// <summary>
        /// This command code is passed to SendCommand for every packet.
        /// </summary>
        private const ushort SendCodecFilterCommand = 1792;

        /// <summary>
        /// array of input filters
        /// </summary>
        private ICodecFilter[][] inputFilterBanks;
        /// <summary>
        /// array of output filters
        /// </summary>
        private ICodecFilter[][] outputFilterBanks;

        /// <summary>
        /// create instance of codec filter setup control
        /// </summary>
        /// <param name="communicationControl">communication contorl</param>
        public CodecFilterSetup(ICommunicationControl communicationControl)
            : base(communicationControl)
        {
            // Every bank starts with one BiquadCodecFilter built from the same four values, so the
            // first SetFilters call has a bank for the other channel to regenerate.
            inputFilterBanks = new ICodecFilter[2][];
            inputFilterBanks[0] = new ICodecFilter[1];
            inputFilterBanks[0][0] = new BiquadCodecFilter(new double[] { 0, 0, 1, 0 });
            inputFilterBanks[1] = new ICodecFilter[1];
            inputFilterBanks[1][0] = new BiquadCodecFilter(new double[] { 0, 0, 1, 0 });

            outputFilterBanks = new ICodecFilter[2][];
            outputFilterBanks[0] = new ICodecFilter[1];
            outputFilterBanks[0][0] = new BiquadCodecFilter(new double[] { 0, 0, 1, 0 });
            outputFilterBanks[1] = new ICodecFilter[1];
            outputFilterBanks[1][0] = new BiquadCodecFilter(new double[] { 0, 0, 1, 0 });
        }

        /// <summary>
        /// sets filters to inputs or outputs
        /// </summary>
        /// <param name="channel">channel index</param>
        /// <param name="filters">filters list</param>
        /// <param name="isInput">determines if filters applied to input</param>
        public void SetFilters(int channel, ICodecFilter[] filters, bool isInput)
        {
            // Returns at once, storing nothing, when the hardware type id contains "HIT-Rem".
            if (Comm.HardwareTypeId.Contains("HIT-Rem")) return;

            // Locking Comm keeps the bank update and the whole packet sequence from interleaving
            // with any other code that locks the same object.
            lock (Comm)
            {
                int dataLengthInBytes = 0;

                if (channel > 1)
                {
                    throw new ArgumentOutOfRangeException("Channel number can only be 0 (low frequency channel) or 1 (high frequency channel)");
                }
                CodecSetupBlock[][] codecSetupAll;
                if (isInput)
                {
                    // Input channels are swapped: caller channel 0 is stored in bank 1 and
                    // generated as codec channel 1, and the reverse.
                    channel = 1 - channel;
                    inputFilterBanks[channel] = filters;

                 // There is one slot per filter in both banks, plus one for the closing block.
                 codecSetupAll = new CodecSetupBlock[inputFilterBanks[0].Length + inputFilterBanks[1].Length + 1][];
                    int allIndex = 0;
                    int channelIndex = 0;
                    foreach (ICodecFilter[] filterBank in inputFilterBanks)
                    {
                        // BiquadCodecFilter and BiquadFilter entries are numbered by separate
                        // counters, so each type's hardware index starts at 0 within a bank.
                        int filterIndex = 0;
                        int hwFilterIndex = 0;
                        foreach (ICodecFilter filter in filterBank)
                        {
                            if (filter is BiquadCodecFilter)
                            {
                                codecSetupAll[allIndex] = filter.GenerateSetup(filterIndex++, channelIndex, true);
                                dataLengthInBytes += codecSetupAll[allIndex++].Length;
                            }
                            else if (filter is BiquadFilter)
                            {
                                codecSetupAll[allIndex] = filter.GenerateSetup(hwFilterIndex++, channelIndex, true);
                                dataLengthInBytes += codecSetupAll[allIndex++].Length;
                            }
                        }
                        channelIndex++;
                    }

                                    // The closing block writes 8 to register 0, which is the page
                                    // BiquadFilter.GenerateSetup uses for input channel 0, and
                                    // then writes 5 to register 1.
                                    codecSetupAll[allIndex] = new CodecSetupBlock[2];
                               codecSetupAll[allIndex][0] = new CodecSetupBlock(0, 8);
                    codecSetupAll[allIndex][1] = new CodecSetupBlock(1, 5);

                                }
                else
                {
                    outputFilterBanks[channel] = filters;
                    codecSetupAll = new CodecSetupBlock[outputFilterBanks[0].Length + outputFilterBanks[1].Length + 1][];
                    int allIndex = 0;
                    int channelIndex = 0;
                    foreach (ICodecFilter[] filterBank in outputFilterBanks)
                    {
                        int filterIndex = 0;
                        int hwFilterIndex = 0;
                        foreach (ICodecFilter filter in filterBank)
                        {
                            // This is an exact type test: only BiquadFilter itself uses the first
                            // counter, and any other filter type is numbered by the second.
                            if (filter.GetType() == typeof(BiquadFilter))
                            {
                                codecSetupAll[allIndex] = filter.GenerateSetup(filterIndex++, channelIndex, false);
                                dataLengthInBytes += codecSetupAll[allIndex++].Length;
                            }
                            else
                            {
                                codecSetupAll[allIndex] = filter.GenerateSetup(hwFilterIndex++, channelIndex, false);
                                dataLengthInBytes += codecSetupAll[allIndex++].Length;
                            }
                        }
                        channelIndex++;
                    }

                 // This is the same closing block, with page 44, the output channel 0 page.
                 codecSetupAll[allIndex] = new CodecSetupBlock[2];
                 codecSetupAll[allIndex][0] = new CodecSetupBlock(0, 44);
                 codecSetupAll[allIndex][1] = new CodecSetupBlock(1, 5);

            }
                // dataLengthInBytes counts entries rather than bytes, and the 2 adds the closing
                // block.
                CodecSetupBlock[] codecSetupCompleteList = new CodecSetupBlock[dataLengthInBytes + 2];
                int i = 0;
                foreach (CodecSetupBlock[] codecSetup in codecSetupAll)
                {
                   codecSetup.CopyTo(codecSetupCompleteList, i);
                    i += codecSetup.Length;
                }

                Parameters parameters = new Parameters();
                // Each packet starts with a short giving the byte count of its pairs, 2 per entry.
                // For 40 entries, the packets carry 14, 14 and 12 pairs with counts 28, 28 and 24.
                // When exactly 14 entries remain, the else branch runs and still sends 28.
                for (i = 0; i < codecSetupCompleteList.Length; i += 14)
                {
                    parameters.Position = 0;
                    if (codecSetupCompleteList.Length - i > 14)
                    {
                        parameters.Write<short>((short)28);
                        for (int j = i; j < i + 14; j++)
                        {
                            parameters.Write<byte>(codecSetupCompleteList[j].Reg);
                            parameters.Write<byte>(codecSetupCompleteList[j].Value);

                        }
                    }
                    else
                    {
                        parameters.Write<short>((short)((codecSetupCompleteList.Length - i) * 2));
                        for (int j = i; j < codecSetupCompleteList.Length; j++)
                        {
                            parameters.Write<byte>(codecSetupCompleteList[j].Reg);
                            parameters.Write<byte>(codecSetupCompleteList[j].Value);
                        }
                    }

                    bool responseOk = false;
                    // Thirty bytes hold a full packet: the length short plus 14 pairs. The copy is
                    // needed because the reply is read back from the same parameters object.
                    byte[] parametersToSend = new byte[30];
                    parameters.CopyTo(parametersToSend, 0);
                    int trialCount = 0;
                    // Repeats until the reply's first byte is zero, restoring the request from the
                    // copy and waiting 2 ms before each resend.
                    while (!responseOk)
                    {
                        Comm.SendCommand(SendCodecFilterCommand, ref parameters);
                        parameters.Position = 0;
                        if (parameters.ReadByte() == 0)
                        {
                            responseOk = true;
                        }
                        else
                        {
                            parameters.CopyFrom(parametersToSend, 0);
                            Thread.Sleep(2);
                        }
                        trialCount++;
                    }
                }
            }
        }
    }
}
