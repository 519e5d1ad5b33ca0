/*
 * Picks the command id that sets a presentation mode on one channel. It returns
 * CommandIds.Undefined wherever no command exists for that mode and channel.
 */
using ZALNERO.AUD.AUDCommon.Properties;
using ZenveNo.GeneralHardware.Auxiliary;

namespace ZALNERO.AUD.AUDCommon.Enums
{
    public static class PresentationStateExtensions
    {
        public static CommandIds GetAsCommandId(this PresentationState presentationState, Channel channel)
        {
            switch (presentationState)
            {
                case PresentationState.Manual:
                    // Any channel other than Ch1 gets the channel-2 command; e.g. Manual with Ch2
                    // gives PresentationStateChannel2Manual.
                    return channel == Channel.Ch1 ? CommandIds.PresentationStateChannel1Manual : CommandIds.PresentationStateChannel2Manual;
                case PresentationState.Reverse:
                    return channel == Channel.Ch1 ? CommandIds.PresentationStateChannel1Reverse : CommandIds.PresentationStateChannel2Reverse;
                case PresentationState.Simultanious:
                    // Simultanious and Alternate have a command only on the channel-2 side, so
                    // asking for Ch1 yields Undefined.
                    return channel == Channel.Ch1 ? CommandIds.Undefined : CommandIds.PresentationStateChannel2Simultanus;
                case PresentationState.Alternate:
                    return channel == Channel.Ch1 ? CommandIds.Undefined : CommandIds.PresentationStateChannel2Alternating;
                default:
                    return CommandIds.Undefined;
            }

        }            
    }
}
