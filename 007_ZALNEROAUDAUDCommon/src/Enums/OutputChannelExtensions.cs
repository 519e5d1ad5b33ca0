using System;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.Logic.Tools;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZALNERO.AUD.AUDCommon.Properties;
using ZenveNo.GeneralSuiteAndModuleInterface;
using System.Runtime.CompilerServices;

namespace ZALNERO.AUD.AUDCommon.Enums
{
	/// <summary>
	/// Used to get extended properties and functions to OutputChannel enumeration
	/// </summary>
	public static class OutputChannelExtensions
	{
		/// <summary>
		/// Runs once, before the first use of any member of this class, so
		/// EnumWrapper&lt;OutputChannel&gt; text is looked up in this assembly's resources. If
		/// other code uses EnumWrapper&lt;OutputChannel&gt; before touching this class, this
		/// registration has not happened yet.
		/// </summary>
		static OutputChannelExtensions()
		{
			EnumWrapper<OutputChannel>.SetResourceManager(Resources.ResourceManager);
		}
		
		/// <summary>
		/// Gets the ear side to wich the output channel is refferred.
		/// </summary>
		/// <param name="outputChannel">The output channel.</param>
		/// <returns></returns>
		public static EarSide GetEarSide(this OutputChannel outputChannel)
		{
			// Every side-specific channel maps to its own ear. Insert_Mask, Both and InsertBoth
			// map to RightLeft. Off, Bone, FF, AudiometricHeadPhones and HF_HLS_Sockets map to
			// Undefined rather than throwing.
			switch (outputChannel)
			{
				case OutputChannel.Undefined:
					return EarSide.Undefined;

				case OutputChannel.Right:
					return EarSide.Right;

				case OutputChannel.Left:
					return EarSide.Left;

				case OutputChannel.Bone_Right:
					return EarSide.Right;

				case OutputChannel.Bone_Left:
					return EarSide.Left;

				// FF1 counts as the right side, while FF1L and FF2 count as the left side.
				case OutputChannel.FF1:
					return EarSide.Right;

				case OutputChannel.FF1L:
					return EarSide.Left;

				case OutputChannel.FF2:
					return EarSide.Left;

				case OutputChannel.InsertRight:
					return EarSide.Right;

				case OutputChannel.InsertLeft:
					return EarSide.Left;

				case OutputChannel.Insert_Mask:
					return EarSide.Both;

				case OutputChannel.Off:
					return EarSide.Undefined;

				case OutputChannel.Both:
					return EarSide.Both;

				case OutputChannel.Bone:
					return EarSide.Undefined;

				case OutputChannel.InsertBoth:
					return EarSide.Both;

				case OutputChannel.AudiometricHeadPhones:
					return EarSide.Undefined;

				case OutputChannel.HF_HLS_Sockets:
					return EarSide.Undefined;

				case OutputChannel.FF:
					return EarSide.Undefined;

				case OutputChannel.HfHlsRight:
					return EarSide.Right;

				case OutputChannel.HfHlsLeft:
					return EarSide.Left;

				case OutputChannel.HfRight:
					return EarSide.Right;

                case OutputChannel.HfLeft:
					return EarSide.Left;

				// Any enum value not listed above throws here, so a new OutputChannel member must
				// be added to this switch.
				default:
					throw new ArgumentOutOfRangeException(Resources.ArgumentExceptionMessage);
			}
		}

		/// <summary>
		/// Gets a value indicating whether [is free field] based upon the selected output channel.
		/// </summary>
		/// <param name="outputChannel">The output channel.</param>
		public static bool IsFreeField(this OutputChannel outputChannel)
		{
			// Only these three values count; FF1L is not included here.
			return ((outputChannel == OutputChannel.FF) || (outputChannel == OutputChannel.FF1) || (outputChannel == OutputChannel.FF2));
		}
		
		/// <summary>
		/// Gets a value indicating whether the given output channel is a bone channel
		/// </summary>
		/// <param name="outputChannel">The output channel.</param>
		public static bool IsBone(this OutputChannel outputChannel)
		{
			// Includes the side-neutral Bone as well as both sided bone channels.
			return ((outputChannel == OutputChannel.Bone) || (outputChannel == OutputChannel.Bone_Left) || (outputChannel == OutputChannel.Bone_Right));
		}

        /// <summary>
        /// Gets a value indicating whether the given output channel is OFF
        /// </summary>
        /// <param name="outputChannel">The output channel.</param>
        public static bool IsOff(this OutputChannel outputChannel)
        {
            return (outputChannel == OutputChannel.Off);
        }

		/// <summary>
		/// Gets the outputChannel reffer Phone (Phone, Insert, Bone, etc)
		/// </summary>
		/// <param name="outputChannel">The output channel.</param>
		/// <returns></returns>
		public static ConductionTypes GetConductionType(this OutputChannel outputChannel)
		{
			// Several channels share one conduction type. Off and HF_HLS_Sockets give Undefined,
			// while the sided HfHls channels give AC.
			switch (outputChannel)
			{
				case OutputChannel.Undefined:
					return ConductionTypes.Undefined;

				case OutputChannel.Right:
				case OutputChannel.Left:
					return ConductionTypes.Air;

				case OutputChannel.Bone_Right:
				case OutputChannel.Bone_Left:
					return ConductionTypes.Bone;

				case OutputChannel.FF1:
				case OutputChannel.FF1L:
				case OutputChannel.FF2:
					return ConductionTypes.FreeField;

				case OutputChannel.InsertRight:
				case OutputChannel.InsertLeft:
				case OutputChannel.Insert_Mask:
				case OutputChannel.InsertBoth:
					// Insert_Mask is grouped with the sided inserts under ZALNERO.
					return ConductionTypes.IA;

				case OutputChannel.Off:
					return ConductionTypes.Undefined;

				case OutputChannel.Both:
					return ConductionTypes.Air;

				case OutputChannel.Bone:
					return ConductionTypes.Bone;

				case OutputChannel.AudiometricHeadPhones:
					return ConductionTypes.Air;

				case OutputChannel.HF_HLS_Sockets:
					return ConductionTypes.Undefined;

				case OutputChannel.FF:
					return ConductionTypes.FreeField;

				case OutputChannel.HfHlsRight:
				case OutputChannel.HfHlsLeft:
					return ConductionTypes.Air;

				case OutputChannel.HfRight:
				case OutputChannel.HfLeft:
					return ConductionTypes.Air;

				default:
					throw new ArgumentOutOfRangeException(Resources.ArgumentExceptionMessage);
			}
		}

		/// <summary>
		/// Gets the oppesite output channel.
		/// </summary>
		/// <param name="outputChannel">The output channel.</param>
		public static OutputChannel GetOppesiteOutputChannel(this OutputChannel outputChannel)
		{
			// The mapping is not symmetric for free field. FF1L goes to FF1, then FF1 goes to FF2,
			// so applying this twice to FF1L gives FF2.
			switch (outputChannel)
			{
				case OutputChannel.Right:
					return OutputChannel.Left;

				case OutputChannel.Left:
					return OutputChannel.Right;

				case OutputChannel.Bone_Right:
					return OutputChannel.Bone_Left;

				case OutputChannel.Bone_Left:
					return OutputChannel.Bone_Right;

				case OutputChannel.FF1:
					return OutputChannel.FF2;

				case OutputChannel.FF1L:
				case OutputChannel.FF2:
					return OutputChannel.FF1;

				case OutputChannel.InsertRight:
					return OutputChannel.InsertLeft;

				case OutputChannel.InsertLeft:
					return OutputChannel.InsertRight;

				// Bone has no sided counterpart and gives Off instead of throwing.
				case OutputChannel.Bone:
					return OutputChannel.Off;

				case OutputChannel.HfHlsRight:
					return OutputChannel.HfHlsLeft;

				case OutputChannel.HfHlsLeft:
					return OutputChannel.HfHlsRight;

				case OutputChannel.HfRight:
					return OutputChannel.HfLeft;

				case OutputChannel.HfLeft:
					return OutputChannel.HfRight;

				// Undefined, Off, Both, InsertBoth, FF, Insert_Mask, AudiometricHeadPhones and
				// HF_HLS_Sockets have no opposite and throw.
				default:
					throw new ArgumentOutOfRangeException(Resources.ArgumentExceptionMessage);
			}
		}

		/// <summary>
		/// Gets the type of the phone as command id.
		/// </summary>
		/// <param name="outputChannel">The phone.</param>
		/// <param name="channel">The channel.</param>
		/// <returns></returns>
		public static CommandIds GetAsCommandId(this OutputChannel outputChannel, Channel channel)
		{
            // Any channel other than Ch1 gets the second-channel code. Outputs not listed,
            // such as FF1L, Bone, HfRight and HfLeft, return CommandIds.Undefined rather than
            // throwing.
            switch (outputChannel) 
			{
				case OutputChannel.Right:
                    if (channel == Channel.Ch1)
					    return CommandIds.OutputChannel1Right;
                else
                    return CommandIds.OutputChannel2Right;

				case OutputChannel.Left:
                    if (channel == Channel.Ch1)
					    return CommandIds.OutputChannel1Left;
                else
					    return CommandIds.OutputChannel2Left;

				case OutputChannel.Bone_Right:
                    if (channel == Channel.Ch1)
					   return CommandIds.OutputChannel1BoneRight;
                    else
					   return CommandIds.OutputChannel2BoneRight;

				case OutputChannel.Bone_Left:
                    if (channel == Channel.Ch1)
    					return CommandIds.OutputChannel1BoneLeft;
                    else
					    return CommandIds.OutputChannel2BoneLeft;

				case OutputChannel.FF1:
                    if (channel == Channel.Ch1)
    					return CommandIds.OutputChannel1FF1;
                    else
					    return CommandIds.OutputChannel2FF1;

				case OutputChannel.FF2:
                    if (channel == Channel.Ch1)
					    return CommandIds.OutputChannel1FF2;
                    else
                        return CommandIds.OutputChannel2FF2;

				case OutputChannel.InsertRight:
                    if (channel == Channel.Ch1)
    					return CommandIds.OutputChannel1InsertRight;
                    else
					    return CommandIds.OutputChannel2InsertRight;

				case OutputChannel.InsertLeft:
                    if (channel == Channel.Ch1)
    					return CommandIds.OutputChannel1InsertLeft;
                    else
					    return CommandIds.OutputChannel2InsertLeft;

				// Insert_Mask and Off have a code only for the second channel; on Ch1 they
				// give Undefined.
				case OutputChannel.Insert_Mask:
                    if (channel == Channel.Ch1)
					    return CommandIds.Undefined;
                    else
                        return CommandIds.OutputChannel2InsertMask;
				case OutputChannel.Off:
                    if (channel == Channel.Ch1)
    					return CommandIds.Undefined;
                    else
					    return CommandIds.OutputChannel2Off;

				case OutputChannel.Both:
                    // So válido e tratado para o Canal 1
                    if (channel == Channel.Ch1)
                        return CommandIds.OutputChannel1Both;
                    else
                        return CommandIds.Undefined;

				case OutputChannel.FF:
                    // So válido e tratado para o Canal 1
                    if (channel == Channel.Ch1)
        				return CommandIds.OutputChannel1FF;
                    else
                        return CommandIds.Undefined;

				case OutputChannel.HfHlsRight:
                    if (channel == Channel.Ch1)
    					return CommandIds.OutputChannel1HfHlsRight;
                    else
					    return CommandIds.OutputChannel2HfHlsRight;

				case OutputChannel.HfHlsLeft:
                    if (channel == Channel.Ch1)
					    return CommandIds.OutputChannel1HfHlsLeft;
                    else
					    return CommandIds.OutputChannel2HfHlsLeft;

				default:
					return CommandIds.Undefined;
			}
		}

		/// <summary>
		/// Returns the enum description
		/// </summary>
		/// <param name="outputChannel">The output channel.</param>
		public static string EnumString(this OutputChannel outputChannel)
		{
			// Returns a group label, not a per-side name. For example, Right, HfLeft and Both all
			// return textPhone.
			switch (outputChannel)
			{
				case OutputChannel.Right:
				case OutputChannel.Left:
                case OutputChannel.HfHlsRight:
                case OutputChannel.HfHlsLeft:
                case OutputChannel.HfRight:
                case OutputChannel.HfLeft:
                case OutputChannel.Both:
					return Resources.textPhone;

				case OutputChannel.Bone_Right:
				case OutputChannel.Bone_Left:
				case OutputChannel.Bone:
					return Resources.textBone;

				case OutputChannel.FF1:
				case OutputChannel.FF1L:
				case OutputChannel.FF2:
				case OutputChannel.FF:
					return Resources.textFF;

				case OutputChannel.InsertRight:
				case OutputChannel.InsertLeft:
				case OutputChannel.Insert_Mask:
				case OutputChannel.InsertBoth:
					return Resources.textInserts;

				case OutputChannel.Off:
					return String.Empty;

				// Undefined, AudiometricHeadPhones and HF_HLS_Sockets also end here with an empty
				// string.
				default:
					return String.Empty;
			}
		}

		/// <summary>
		/// Returns true if the param it's an HF output channel
		/// </summary>
		/// <param name="value">The value.</param>
		public static bool isHF(this OutputChannel value)
		{
			// Covers only the four sided HF channels; HF_HLS_Sockets is not counted.
			return ((value == OutputChannel.HfHlsLeft) || (value == OutputChannel.HfHlsRight) || (value == OutputChannel.HfLeft) || (value == OutputChannel.HfRight));
		}

		/// <summary>
		/// Returns true if the param it's a normal phone output channel
		/// </summary>
		/// <param name="value">The value.</param>
		public static bool isNormalPhone(this OutputChannel value)
		{
			// Both and AudiometricHeadPhones are not counted as normal phones.
			return ((value == OutputChannel.Left) || (value == OutputChannel.Right));
		}

		/// <summary>
		/// Returns the value description.
		/// </summary>
		/// <param name="outputChannel">The output channel.</param>
		public static string EnumWrapperString(this OutputChannel outputChannel)
		{
			// A new wrapper is built on every call; its text depends on the resource manager
			// registered in the static constructor.
			return new EnumWrapper<OutputChannel>(outputChannel).ToString();
		}

		/// <summary>
		/// Gets the enum value description as EnumWrapper.
		/// </summary>
		/// <param name="outputChannel">The output channel.</param>
		public static EnumWrapper<OutputChannel> GetEnumWrapper(this OutputChannel outputChannel)
		{
			return new EnumWrapper<OutputChannel>(outputChannel);
		}

		/// <summary>
		/// Converts the OutputChannel to OutputTransducer
		/// </summary>
		/// <param name="outputChannel">The output channel.</param>
		public static OutputTransducer GetAsOutputTransducer(this OutputChannel outputChannel)
		{
			// Uses RightLeft and an Off alternative. With these, Right gives TDH39_Right, and
			// AudiometricHeadPhones also gives TDH39_Right because the side is not Left.
			return outputChannel.GetAsOutputTransducer(EarSide.Both);
		}

        /// <summary>
        /// Converts the OutputChannel to OutputTransducer
        /// </summary>
        /// <param name="outputChannel">The output channel.</param>
        public static OutputTransducer GetAsOutputTransducer(this OutputChannel outputChannel, OutputTransducer alternativeTransducer)
        {
            // The side defaults to RightLeft, so socket channels resolve to their right-hand
            // transducer.
            return outputChannel.GetAsOutputTransducer(EarSide.Both, alternativeTransducer);
        }

        /// <summary>
        /// Converts the OutputChannel to OutputTransducer
        /// </summary>
        /// <param name="outputChannel">The output channel.</param>
        public static OutputTransducer GetAsOutputTransducer(this OutputChannel outputChannel, EarSide earSide)
        {
            // An Off alternative selects the TDH39 transducers for the Right and Left channels.
            return outputChannel.GetAsOutputTransducer(earSide, OutputTransducer.Off);
        }

		/// <summary>
		/// Gets a value indicating whether the output channel is valid for the second channel.
		/// </summary>
		/// <param name="outputChannel">The output channel.</param>
		public static bool IsValidOutputFor2Channel(this OutputChannel outputChannel)
		{
			// Returns true only for the values in the first group; every other value, listed or
			// not, returns false.
			switch (outputChannel)
			{
				case OutputChannel.Right:
				case OutputChannel.Left:
				case OutputChannel.FF1:
				case OutputChannel.FF2:
				case OutputChannel.InsertRight:
				case OutputChannel.InsertLeft:
				case OutputChannel.HfRight:
                case OutputChannel.HfLeft:
					return true;

				case OutputChannel.Undefined:
				case OutputChannel.Bone_Right:
				case OutputChannel.Bone_Left:
				case OutputChannel.FF1L:
				case OutputChannel.Insert_Mask:
				case OutputChannel.HfHlsLeft:
				case OutputChannel.Off:
				case OutputChannel.Bone:
				case OutputChannel.AudiometricHeadPhones:
				case OutputChannel.HF_HLS_Sockets:
				default:
					return false;
			}
		}

		/// <summary>
		/// Converts the OutputChannel to OutputTransducer.
		/// </summary>
		/// <param name="outputChannel">The output channel.</param>
        /// <param name="earSide">Left/Right/RightLeft channel used as selector for several enum values.</param>
        /// <param name="alternativeOutputTransducer">Alernative output phone used as selector for the phone channels.</param>
		public static OutputTransducer GetAsOutputTransducer(this OutputChannel outputChannel, EarSide earSide, OutputTransducer alternativeOutputTransducer)
		{
			// earSide matters only for AudiometricHeadPhones and HF_HLS_Sockets.
			// alternativeOutputTransducer matters only for Right and Left.
			switch (outputChannel)
			{
				case OutputChannel.Undefined:
					return OutputTransducer.Off;

				case OutputChannel.Right:
					// Off selects TDH39 and HDA300 selects HDA300. Any other alternative,
					// including the Keele values, selects KeeleHfRight.
					switch (alternativeOutputTransducer)
					{
						case OutputTransducer.Off:
							return OutputTransducer.TDH39_Right;

						case OutputTransducer.HDA300:
							return OutputTransducer.HDA300;

						default:
							return OutputTransducer.KeeleHfRight;
					}

				case OutputChannel.Left:
                    switch (alternativeOutputTransducer)
					{
						case OutputTransducer.Off:
							return OutputTransducer.TDH39_Left;

						// The HDA300 alternative is passed on side-adjusted: Left with HDA300
						// gives HDA300Left.
						case OutputTransducer.HDA300:
							return OutputTransducer.HDA300Left;

						default:
							return OutputTransducer.KeeleHfLeft;
					}

                // Both sided bone channels and the side-neutral Bone share the same B71
                // transducer.
                case OutputChannel.Bone_Right:
					return OutputTransducer.B71;

                case OutputChannel.Bone_Left:
					return OutputTransducer.B71;

                // FF1L shares the FF transducer with FF1, while FF2 has its own.
                case OutputChannel.FF1:
                case OutputChannel.FF1L:
					return OutputTransducer.FF;

                case OutputChannel.FF2:
					return OutputTransducer.FF2;

				case OutputChannel.InsertRight:
					return OutputTransducer.IP30_3AFr;

				case OutputChannel.InsertLeft:
					return OutputTransducer.IP30_3AFl;

				case OutputChannel.Insert_Mask:
					return OutputTransducer.IP30_MASK_3B;

				case OutputChannel.Off:
					return OutputTransducer.Off;

				// Both has no single transducer and gives Off, the same as Off and Undefined.
				case OutputChannel.Both:
					return OutputTransducer.Off;

				case OutputChannel.Bone:
					return OutputTransducer.B71;

				case OutputChannel.AudiometricHeadPhones:
					// Only EarSide.Left picks the left transducer; Right, RightLeft and Undefined
					// all pick the right one.
					return (earSide == EarSide.Left) ? OutputTransducer.TDH39_Left : OutputTransducer.TDH39_Right;

				case OutputChannel.HF_HLS_Sockets:
					return (earSide == EarSide.Left) ? OutputTransducer.HDA300Left : OutputTransducer.HDA300;

				case OutputChannel.HfHlsRight:
					return OutputTransducer.HDA300;

                case OutputChannel.HfHlsLeft:
					return OutputTransducer.HDA300Left;

				case OutputChannel.HfLeft:
					return OutputTransducer.KeeleHfLeft;

                case OutputChannel.HfRight:
					return OutputTransducer.KeeleHfRight;

				// Values not listed above throw.
				default:
					throw new ArgumentOutOfRangeException(Resources.ArgumentExceptionMessage);
			}
		}
	}
}
