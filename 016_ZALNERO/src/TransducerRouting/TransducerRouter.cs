/*
 * Drives output routing for two channels by remembering each channel's transducer and building a
 * six-byte mask: port A and port B bits to clear and to set, a channel index and a routing mode.
 * Each mask goes to the port and mode shadow fields through SetBuffers and then to the device as
 * command 0x500. SetTransducer first sends a mute mask for the channel's old transducer, then the
 * routing for the new one; SendRoutedSetup resends the routing for what is stored.
 */
using System;
using ZenveNo.StandardCommunication;
using ZenveNo.HardwareControl.Hardware;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using System.Collections.Generic;

namespace TransducerRouting
{
	/// <summary>
	/// I.O Board
	/// </summary>
	internal partial class TransducerRouter
	{
		// Our Standard Communication Object.
		private readonly IStandardCommunication m_StandardCommunication;
		/// <summary>
		/// Indexed by channel 0 or 1; any other index throws when a slot is read. A slot keeps the
		/// enum's zero value until SetTransducer writes it.
		/// </summary>
		private readonly OutputTransducer[] m_Channels = new OutputTransducer[2];
		/// <summary>
		/// True while either channel holds the bone transducer; SendRoutedSetup reuses the value
		/// from the last SetTransducer.
		/// </summary>
		private bool m_BoneBufferEnabled;
		/// <summary>
		/// Shadow of the port pins, changed only by SetBuffers clearing and then setting bits from
		/// each mask.
		/// </summary>
		private PortAPins m_PortA;
		private PortBPins m_PortB;
		private RoutingMode m_Channel0Mode;
		private RoutingMode m_Channel1Mode;

		public TransducerRouter(HardwareControl control)
		{
			m_StandardCommunication = control.Communication;
		}

		/// <param name="transducer"></param>
		/// <param name="channel"></param>
		public void SetTransducer(OutputTransducer transducer, int channel)
		{
			// Runs while m_Channels[channel] still holds the previous transducer, so that
			// transducer's pins are cleared before the new routing is sent.
			SendStaticSetup(channel);

			m_Channels[channel] = transducer;

			// Checks both slots, so replacing the bone transducer on one channel keeps the flag
			// set while the other channel still has it.
			m_BoneBufferEnabled = m_Channels[0] == OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_BONE_LEFT
				|| m_Channels[1] == OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_BONE_LEFT;

			Parameters parameters = new Parameters();

			// CalculateBitMasks reads m_Channels rather than its argument, so the assignment above
			// must come first.
			IEnumerable<byte> masks = CalculateBitMasks(transducer, channel, m_BoneBufferEnabled);

			SetBuffers(masks);

			foreach (var b in masks)
			{
				parameters.Write<byte>(b);
			}
			m_StandardCommunication.SendCommand(0x500, ref parameters);
		}

        /// <summary>
        /// Mutes the channel's stored transducer: the mask carries only clear bytes, so SetBuffers
        /// and the device get bits to clear and none to set.
        /// </summary>
        public void SendStaticSetup(int channel)
        {
            Parameters parameters = new Parameters();

            IEnumerable<byte> masks = MuteChannelBitMask(m_Channels[channel], channel);
            SetBuffers(masks);

            foreach (var b in masks)
            {
                parameters.Write<byte>(b);
            }
            m_StandardCommunication.SendCommand(0x500, ref parameters);

        }

        /// <summary>
        /// Recomputes routing from both stored transducers and the stored bone flag without muting
        /// first, so after SendStaticSetup on an unchanged channel it sends the same mask
        /// SetTransducer did.
        /// </summary>
        public void SendRoutedSetup(int channel)
        {
            Parameters parameters = new Parameters();

            IEnumerable<byte> masks = CalculateBitMasks(m_Channels[channel], channel, m_BoneBufferEnabled);

            SetBuffers(masks);

            foreach (var b in masks)
            {
                parameters.Write<byte>(b);
            }
            m_StandardCommunication.SendCommand(0x500, ref parameters);
        }

        /// <summary>
        /// Sorts transducers into LEFT, RIGHT or NONE so CalculateBitMasks can tell whether both
        /// channels are on the same side; None, the bone transducer and any unlisted value,
        /// including FREE_FIELD_LEFT_INSERT and FREE_FIELD_RIGHT_INSERT, fall into NONE.
        /// </summary>
        private ChannelGroup GetTransducerType(OutputTransducer transducer)
        {
            switch (transducer)
            {
                case OutputTransducer.None:
                    return ChannelGroup.NONE;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_LEFT_INSERT:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_LEFT_INSERT_INSITU:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_LEFT_EARPHONE_INSITU:
                    return ChannelGroup.LEFT;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_INSERT:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_INSERT_INSITU:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_EARPHONE_INSITU:
                    return ChannelGroup.RIGHT;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_BONE_LEFT:
                    return ChannelGroup.NONE;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_RIGHT_FREE_FIELD:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_RIGHT_INSERT:
                    return ChannelGroup.RIGHT;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_LEFT_FREE_FIELD:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_LEFT_INSERT:
                    return ChannelGroup.LEFT;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_LEFT:
                    return ChannelGroup.LEFT;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_RIGHT:
                    return ChannelGroup.RIGHT;

                default:
                    return ChannelGroup.NONE;
            }
        }

        /// <summary>
        /// Picks one transducer for two channels in the same group: a None side yields the other,
        /// and when both are set the lower enum value wins; bone with None gives bone.
        /// </summary>
        private OutputTransducer CollideChannels(OutputTransducer transducer, OutputTransducer other)
        {
            if (transducer == OutputTransducer.None)
            {
                return other;
            }
            else if (other == OutputTransducer.None)
            {
                return transducer;
            }
            else
            {
                if (transducer > other)
                {
                    return other;
                }
                return transducer;
            }
        }

        /// <summary>
        /// Mask layout: [0] port A clear, [1] port A set, [2] port B clear, [3] port B set, [4]
        /// channel, [5] routing mode. The transducer argument only appears in the exception text.
        /// </summary>
        private IEnumerable<byte> CalculateBitMasks(OutputTransducer transducer, int channel, bool boneBufferEnabled)
		{
			byte[] retVal = new byte[6];
			retVal[4] = (byte)channel;

			PortAPins[] aTemp;
			PortBPins[] bTemp;

            OutputTransducer[] transducers;

            // Equal groups, such as left insert on both channels or bone with None, collapse to
            // one transducer placed in both slots.
            if( GetTransducerType( m_Channels[0] ) == GetTransducerType(m_Channels[1]) )
            {
                var collided = CollideChannels(m_Channels[0], m_Channels[1]);

                transducers = new OutputTransducer[] { collided, collided };
            }
            else
            {
                // Otherwise the other channel is handled first and this one last; channel 1 with
                // left insert on 0 and right insert on 1 clears L_FF and R_FF, sets L_AC and R_AC,
                // clears both in-situ bits and ends with mode 1.
                transducers = new OutputTransducer[] { m_Channels[1 - channel], m_Channels[channel] };
            }

			aTemp = new PortAPins[2];
			bTemp = new PortBPins[2];

            // Both slots OR their pin bits together, while retVal[5] keeps only the mode written
            // by the second slot.
            for (int i = 0; i < 2; i++ )
            {
                switch ( transducers[i] )
                {
                    // None
                    case OutputTransducer.None:
                        retVal[5] = 4;
                        break;

                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_LEFT_EARPHONE_INSITU:
                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_LEFT_INSERT_INSITU:
                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_LEFT_INSERT:
                        aTemp[0] |= PortAPins.L_FF_ENABLE;
                        aTemp[1] |= PortAPins.L_AC_ENABLE;
                        bTemp[0] |= PortBPins.L_INSITU_ENABLE;
                        retVal[5] = 0;
                        break;

                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_EARPHONE_INSITU:
                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_INSERT_INSITU:
                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_INSERT:
                        aTemp[0] |= PortAPins.R_FF_ENABLE;
                        aTemp[1] |= PortAPins.R_AC_ENABLE;
                        bTemp[0] |= PortBPins.R_INSITU_ENABLE;
                        retVal[5] = 1;
                        break;

                    // Bone
                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_BONE_LEFT:
                        // This case assigns rather than ORs, so it replaces any port B set bits
                        // gathered from the first slot.
                        bTemp[1] = PortBPins.BONE_AMP_ON;
                        retVal[5] = 2;
                        break;

                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_RIGHT_FREE_FIELD:
                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_RIGHT_INSERT:
                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_RIGHT_INSERT:
                        aTemp[0] |= PortAPins.R_AC_ENABLE;
                        aTemp[1] |= PortAPins.R_FF_ENABLE;
                        bTemp[0] |= PortBPins.R_INSITU_ENABLE;
                        retVal[5] = 1;
                        break;

                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_LEFT_FREE_FIELD:
                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_LEFT_INSERT:
                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_LEFT_INSERT:
                        aTemp[0] |= PortAPins.L_AC_ENABLE;
                        aTemp[1] |= PortAPins.L_FF_ENABLE;
                        bTemp[0] |= PortBPins.L_INSITU_ENABLE;
                        retVal[5] = 0;
                        break;

                    // Free field left
                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_LEFT:
                        // Unlike the insert cases, both left enables go into the clear byte,
                        // BONE_AMP_ON is cleared and the in-situ bit is set.
                        aTemp[0] |= PortAPins.L_AC_ENABLE | PortAPins.L_FF_ENABLE;
                        bTemp[0] |= PortBPins.BONE_AMP_ON;
                        bTemp[1] |= PortBPins.L_INSITU_ENABLE;
                        retVal[5] = 0;
                        break;

                    // Free field right
                    case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_RIGHT:
                        aTemp[0] |= PortAPins.R_AC_ENABLE | PortAPins.R_FF_ENABLE;
                        bTemp[0] |= PortBPins.BONE_AMP_ON;
                        bTemp[1] |= PortBPins.R_INSITU_ENABLE;
                        retVal[5] = 1;
                        break;

                    default:
                        throw new NotSupportedException(string.Format("Unknown transducer type {0}.", transducer));
                }
            }

			retVal[0] = (byte)aTemp[0];
			retVal[1] = (byte)aTemp[1];
			// Port B bit value 4 follows the bone flag: it is cleared through byte 2 when no
			// channel uses bone and set through byte 3 when one does.
			retVal[2] = (byte)((int)bTemp[0] | (boneBufferEnabled ? 0 : 4));
            retVal[3] = (byte)((int)bTemp[1] | (boneBufferEnabled ? 4 : 0));
            return retVal;
        }

        /// <summary>
        /// Calculates the bitmask for muting the given channel based on its transducer.
        /// </summary>
        private static IEnumerable<byte> MuteChannelBitMask(OutputTransducer transducer, int channel)
        {
            // Only bytes 0 and 2, the clear masks, are filled, so SetBuffers never sets a pin from
            // this mask; byte 5 still carries the muted transducer's routing mode.
            var bytes = new byte[6];

            bytes[4] = (byte)channel;

            switch (transducer)
            {
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_LEFT_INSERT:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_LEFT_INSERT_INSITU:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_LEFT_EARPHONE_INSITU:
                    bytes[0] = 0x01;
                    bytes[5] = 0;
                    break;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_INSERT:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_INSERT_INSITU:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_RIGHT_EARPHONE_INSITU:
                    bytes[0] = 0x02;
                    bytes[5] = 1;
                    break;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_BONE_LEFT:
                    bytes[2] = 0x04;
                    bytes[5] = 2;
                    break;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_RIGHT_FREE_FIELD:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_RIGHT_INSERT:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_RIGHT_INSERT:
                    bytes[0] = (byte)PortAPins.R_FF_ENABLE;
                    bytes[5] = 1;
                    break;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_LEFT_FREE_FIELD:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_NEAR_LEFT_INSERT:
                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_LEFT_INSERT:
                    bytes[0] = (byte)PortAPins.L_FF_ENABLE;
                    bytes[5] = 0;
                    break;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_LEFT:
                    bytes[2] = 0x01;
                    bytes[5] = 0;
                    break;

                case OutputTransducer.MAGNUM_INDIVISUAL_OUTPUT_LIGHT_FREE_FIELD_RIGHT:
                    bytes[2] = 0x01;
                    bytes[5] = 1;
                    break;

                default:
                    throw new NotSupportedException(string.Format("Unknown transducer type {0}.", transducer));

                // None leaves every byte but the channel at zero, so nothing is cleared and mode 0
                // is sent.
                case OutputTransducer.None:
                    break;
            }

            return bytes;
        }

        /// <summary>
        /// Reads the mask bytes strictly in order and needs at least six. Port A is cleared by byte
        /// 0 before byte 1 sets bits, and port B likewise with bytes 2 and 3, so a bit in both the
        /// clear and set byte ends up set.
        /// </summary>
        private void SetBuffers(IEnumerable<byte> masks)
        {
            var enumerator = masks.GetEnumerator();

            enumerator.MoveNext();
            m_PortA &= (PortAPins)~enumerator.Current;

            enumerator.MoveNext();
            m_PortA |= (PortAPins)enumerator.Current;

            enumerator.MoveNext();
            m_PortB &= (PortBPins)~enumerator.Current;

            enumerator.MoveNext();
            m_PortB |= (PortBPins)enumerator.Current;

            enumerator.MoveNext();
            // Byte 4 chooses the field: 0 updates channel 0, any other value channel 1, and byte 5
            // becomes that channel's mode.
            if (enumerator.Current == 0)
            {
                enumerator.MoveNext();
                m_Channel0Mode = (RoutingMode)enumerator.Current;
            }
            else
            {
                enumerator.MoveNext();
                m_Channel1Mode = (RoutingMode)enumerator.Current;
            }

        }
	}
}
