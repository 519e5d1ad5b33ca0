using System.Collections.Generic;
using System.Linq;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDData;
using ZALNERO.AUD.AUDData.DataSets;
using ZALNERO.AUD.AUDLogic.Properties;
using ZALNERO.AUD.SettingsData;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware;
using AuditBaseCommunication;

namespace ZALNERO.AUD.AUDLogic.TestLogic
{
    /// <summary>
    /// Tone logic in which only channel 1 plays a tone. Channel 2 is pinned off and unmasked, and
    /// its setters ignore any value written to them.
    /// </summary>
    public class WeberLogic : ToneLogic
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WeberLogic" /> class.
        /// </summary>
        /// <param name="mainLogic">The main logic.</param>
        /// <param name="hardware">The hardware.</param>
        /// <param name="messageBoard">The message board.</param>
        public WeberLogic(MainLogic mainLogic, IGeneralHardware hardware, IMessageBoard messageBoard)
            : base(mainLogic, hardware, messageBoard)
        {
            // Fixed routing: channel 1 uses Bone with Tone, and channel 2 uses Off with no input. This matches what AvailebelOutputs and AvailebelSignals
            // return.
            OutputChannel1 = OutputChannel.Bone;
            OutputChannel2 = OutputChannel.Off;
            InputChannel1 = InputChannel.Tone;
            InputChannel2 = InputChannel.Undefined;

            // An empty list leaves the right channel with no presentation states to choose from.
            availebelPresnetationStates[Channel.Ch2] = new List<PresentationState>();
        }

        #region Overided properties

        /// <summary>
        /// Gets a value indicating whther channel 2 can be modified to masking noise.
        /// </summary>
        public override bool Channel2NonMaskingCapebility
        {
            get { return false; }
        }


        /// <summary>
        /// Gets the test type to handle.
        /// </summary>
        public override TestType TestType
        {
            get { return TestType.Weber; }
        }

        /// <summary>
        /// Gets a value indicating if channel 2 is in masking configuration.
        /// </summary>
        public override bool IsChannel2Masking
        {
            get { return false; }

            // Writes are ignored, so channel 2 can never be switched to masking.
            set { }
        }

        /// <summary>
        /// Gets or sets the presentation state of channel 2.
        /// </summary>
        /// <value>
        /// The state of the presentation.
        /// </value>
        public override PresentationState PresentationStateChannel2
        {
            get { return PresentationState.Off; }

            // Writes are ignored, so channel 2 always reads as Off.
            set { }
        }

        #endregion Overided properties

        /// <summary>
        /// Handles changes in current protocol.
        /// </summary>
        /// <param name="protocol">The current protocol.</param>
        protected override void ProtocolManagerCurrentProtocolChanged( Protocol protocol )
        {
            // Frequencies are refreshed first because the jump strategy below is built from them.
            UpdateAvailebelFrequncies();

            // Outputs are determined only once; later protocol changes keep the existing list.
            if ( availebelOutputs.Count == 0 )
                DeterminAvailebelOutputs();

            jumpStrategy = JumpStrategyFactory.CreateJumpStrategy(
                protocol.ToneSettings.JumpStrategy, AvailebelFrequencies );
            jumpStrategy.HighFrequencyState = JumpStrategyBase.HighFrequencyState.Normal;

            // Reset returns the start frequency, so every protocol change goes back to it.
            Frequency = jumpStrategy.Reset();
            IntensityChannel1 = protocol.CommonSettings.DefaultIntensityWhenChangingOutput.AsInt();
            IntensityChannel2 = protocol.CommonSettings.Ch2StartIntensity.AsInt();

            // Without an audiometer, the monitor, event and talk-back setup below is skipped. The
            // frequency and intensities above are still applied.
            if ( audiometer == null )
                return;

            // MonitorLogic may be null; the Weber monitor settings are applied only when it is
            // present.
            if (MonitorLogic != null)
            {
                MonitorLogic.Channel1Enabled = protocol.WeberSettings.MonitorChannel1;
                MonitorLogic.Channel2Enabled = protocol.WeberSettings.MonitorChannel2;
            }

            SoundChangedChannel2 += ToneLogicSoundChangedChannel2;

            if (TalkBackLogic != null)
                TalkBackLogic.Enabled = protocol.WeberSettings.TalkBack;
        }

//////////////////////////////////////////////////////////////////////////
//                  VIRTUAL METHODS
//////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Returns a list of availebel outputs for a give channel.
        /// </summary>
        /// <param name="channel">The channel to retrieve availebel outputs from.</param>
        /// <returns>
        /// Returns list of availebel outputs for a give channel.
        /// </returns>
        public override IEnumerable<OutputChannel> AvailebelOutputs( Channel channel )
        {
            // Every channel other than Ch1 gets Off.
            if ( channel == Channel.Ch1 )
                yield return OutputChannel.Bone;
            else
                yield return OutputChannel.Off;
        }

        /// <summary>
        /// Returns a list of availebel signals for a give channel.
        /// </summary>
        /// <param name="channel">The channel to retrieve availebel signals from.</param>
        /// <returns>
        /// Returns list of availebel signals for a give channel.
        /// </returns>
        public override IEnumerable<InputChannel> AvailebelSignals( Channel channel )
        {
            // Only Ch1 yields a signal. Any other channel gets an empty sequence, so channel 2
            // has no selectable input.
            if ( channel == Channel.Ch1 )
                yield return InputChannel.Tone;
        }

        /// <summary>
        /// Increases the intensity for channel 2.
        /// </summary>
        public override void IncreaseIntensityChannel2() {}
        
        /// <summary>
        /// Stores current frequency in results, if 'jump' is false - current frequency stays.
        /// </summary>
        /// <param name="jump">A value indicating whether current frequency stays ot is changed after store.</param>
        public void Store( bool jump )
        {
            // The point goes into the session's Weber curve, which is created on the first store.
            // It is stored at the frequency it was heard at, before the jump.
            WeberDataSet weberDataSet = mainLogic.SessionManager.CurrentSession.TestDataSet.WeberDataSet;
            WeberData weberData = weberDataSet.FirstOrDefault();
            if ( weberData == null )
            {
                weberData = new WeberData( false );
                weberDataSet.Add( weberData );
            }
            weberData.AddThreshold( new WeberPoint( (int)Frequency, IntensityChannel1, ThresholdStatus.Heard, InputChannel1.GetAsInputType() ) );

            if ( jump )
                Frequency = jumpStrategy.GetStoreFrequency( frequency );
        }
    }
}
