/*
 * Turns head-up display clicks, keyboard keys and speech-logic events into speech-test actions,
 * and mirrors score, word count and VU levels back onto the view. The constructor loads cycling
 * lists for each channel's inputs, outputs and presentation states and for the pulse types.
 * Activate and Deactivate attach and detach every handler as one set, so the controller reacts
 * only while active. Most key presses read the current value from the logic, pick a new one and
 * write it back, so the logic's own state is the source of truth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZALNERO.ABControlPanel.Extensions;
using ZALNERO.ABControlPanel.Keyboard;
using ZALNERO.ABControlPanel.Utilities;
using ZALNERO.ABControlPanel.Views;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;
using Keys = ZALNERO.ABControlPanel.Keyboard.Keys;
using KeyEventArgs = ZALNERO.ABControlPanel.Keyboard.KeyEventArgs;

namespace ZALNERO.ABControlPanel.Controllers.Speech
{
	internal class SpeechHudController : IController
	{
		/// <summary>
		/// The view, keyboard source and logic are injected and shared with other code, so this
		/// class only attaches and detaches handlers on them.
		/// </summary>
		private readonly ZALNERO.ABControlPanel.Views.ISpeechHudView headUpDisplayView;
		private readonly ZALNERO.ABControlPanel.Keyboard.IKeyboardListener keyboardListener;
		private readonly ZALNERO.AUD.AUDLogic.TestLogic.SpeechLogic speechLogic;
		/// <summary>
		/// Guards Activate and Deactivate so that handlers are attached at most once and detached
		/// only when attached.
		/// </summary>
		private bool active;
		/// <summary>
		/// Cycling lists: the key handler passes the current logic value to GetNext to choose the
		/// one that follows it.
		/// </summary>
		private readonly ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.InputChannel> availableInputsChannel1 = new ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.InputChannel>();
		private readonly ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.InputChannel> availableInputsChannel2 = new ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.InputChannel>();
		private readonly ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.OutputChannel> availableOutputsChannel1 = new ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.OutputChannel>();
		private readonly ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.OutputChannel> availableOutputsChannel2 = new ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.OutputChannel>();
		/// <summary>
		/// The two presentation lists are not readonly because each cycling key press replaces them
		/// with a freshly filled list.
		/// </summary>
		private ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.PresentationState> availablePresentationsChannel1 = new ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.PresentationState>();
		private ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.PresentationState> availablePresentationsChannel2 = new ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.PresentationState>();
		private readonly ZALNERO.ABControlPanel.Utilities.Iterator<ZenveNo.AudiogramSuiteAndModuleInterface.PulseType> availablePulses = new ZALNERO.ABControlPanel.Utilities.Iterator<ZenveNo.AudiogramSuiteAndModuleInterface.PulseType>();

		public SpeechHudController(ZALNERO.AUD.AUDLogic.TestLogic.SpeechLogic speechLogic, ZALNERO.ABControlPanel.Views.ISpeechHudView headUpDisplayView, ZALNERO.ABControlPanel.Keyboard.IKeyboardListener keyboardListener)
		{
			this.speechLogic = speechLogic;
			this.headUpDisplayView = headUpDisplayView;
			this.keyboardListener = keyboardListener;
			// The input lists start from the logic's current signals and are rebuilt later from
			// the AvailebelInputsCanged events.
			this.availableInputsChannel1.AddRange((IEnumerable<ZALNERO.AUD.AUDCommon.Enums.InputChannel>)this.speechLogic.AvailebelSignals(ZALNERO.AUD.AUDCommon.Enums.Channel.Ch1));
			this.availableInputsChannel2.AddRange((IEnumerable<ZALNERO.AUD.AUDCommon.Enums.InputChannel>)this.speechLogic.AvailebelSignals(ZALNERO.AUD.AUDCommon.Enums.Channel.Ch2));
			this.availableOutputsChannel1.AddRange((IEnumerable<ZALNERO.AUD.AUDCommon.Enums.OutputChannel>)speechLogic.AvailebelOutputs(Channel.Ch1));
			// Removing FF and FF1L means the output-cycling keys skip these two outputs on both
			// channels. The lists are not refilled afterwards.
			this.availableOutputsChannel1.Remove(OutputChannel.FF);
			this.availableOutputsChannel1.Remove(OutputChannel.FF1L);
			this.availableOutputsChannel2.AddRange((IEnumerable<ZALNERO.AUD.AUDCommon.Enums.OutputChannel>)speechLogic.AvailebelOutputs(Channel.Ch2));
			this.availableOutputsChannel2.Remove(OutputChannel.FF);
			this.availableOutputsChannel2.Remove(OutputChannel.FF1L);
			this.availablePresentationsChannel1.AddRange((IEnumerable<ZALNERO.AUD.AUDCommon.Enums.PresentationState>)this.speechLogic.AvailebelPresentationStates(ZALNERO.AUD.AUDCommon.Enums.Channel.Ch1));
			this.availablePresentationsChannel2.AddRange((IEnumerable<ZALNERO.AUD.AUDCommon.Enums.PresentationState>)this.speechLogic.AvailebelPresentationStates(ZALNERO.AUD.AUDCommon.Enums.Channel.Ch2));
			this.availablePulses.AddRange((IEnumerable<ZenveNo.AudiogramSuiteAndModuleInterface.PulseType>)this.speechLogic.AvailebelPulseTypes);
			// The view gets the same logic instance so it can read state that this controller does
			// not push.
			this.headUpDisplayView.Initialize(speechLogic);
			this.active = false;
		}

		public void Activate()
		{
			if (this.active)
				return;
			// The flag is set only after subscribing, so a repeated Activate cannot add a second
			// copy of each handler.
			this.SubscribeToEvents();
			this.active = true;
		}

		public void Deactivate()
		{
			if (!this.active)
				return;
			this.UnsubscribeToEvents();
			this.active = false;
		}

		private void SubscribeToEvents()
		{
			this.headUpDisplayView.CenterButton.ButtonLeftClick += new MouseEventHandler(this.AddWordScoreCorrect);
			this.headUpDisplayView.CenterButton.ButtonRightClick += new MouseEventHandler(this.AddWordScoreIncorrect);
			this.headUpDisplayView.StoreButton.Click += new EventHandler(this.StorePoint);
			this.speechLogic.ScoreChanged += new ScoreChangedDelegate(this.UpdateViewScore);
			this.speechLogic.WordcountChagned += new WordcountChangedDelegate(this.UpdateViewWordCount);
			this.speechLogic.VuMeterDataChanel1 += new VuMeterDataChangedDelegate(this.UpdateViewVuMeterLeftLevel);
			this.speechLogic.VuMeterDataChanel2 += new VuMeterDataChangedDelegate(this.UpdateViewVuMeterRightLevel);
			this.speechLogic.AvailebelInputsCangedChannel1 += new AvailebelInputsChangedDelegate(this.RefreshAvailableInputsChannel1);
			this.speechLogic.AvailebelInputsCangedChannel2 += new AvailebelInputsChangedDelegate(this.RefreshAvailableInputsChannel2);
			this.keyboardListener.KeyEvent += new EventHandler<KeyEventArgs>(this.KeyboardListenerOnKeyEvent);
		}

		private void UnsubscribeToEvents()
		{
			// Removal with a new delegate instance still works because delegates on the same
			// target and method compare equal. This list has to match SubscribeToEvents entry for
			// entry, or a handler stays attached after Deactivate.
			this.headUpDisplayView.CenterButton.ButtonLeftClick -= new MouseEventHandler(this.AddWordScoreCorrect);
			this.headUpDisplayView.CenterButton.ButtonRightClick -= new MouseEventHandler(this.AddWordScoreIncorrect);
			this.headUpDisplayView.StoreButton.Click -= new EventHandler(this.StorePoint);
			this.speechLogic.ScoreChanged -= new ScoreChangedDelegate(this.UpdateViewScore);
			this.speechLogic.WordcountChagned -= new WordcountChangedDelegate(this.UpdateViewWordCount);
			this.speechLogic.VuMeterDataChanel1 -= new VuMeterDataChangedDelegate(this.UpdateViewVuMeterLeftLevel);
			this.speechLogic.VuMeterDataChanel2 -= new VuMeterDataChangedDelegate(this.UpdateViewVuMeterRightLevel);
			this.speechLogic.AvailebelInputsCangedChannel1 -= new AvailebelInputsChangedDelegate(this.RefreshAvailableInputsChannel1);
			this.speechLogic.AvailebelInputsCangedChannel2 -= new AvailebelInputsChangedDelegate(this.RefreshAvailableInputsChannel2);
			this.keyboardListener.KeyEvent -= new EventHandler<KeyEventArgs>(this.KeyboardListenerOnKeyEvent);
		}

		private void RefreshAvailableInputsChannel1(IEnumerable<ZALNERO.AUD.AUDCommon.Enums.InputChannel> inputChannels)
		{
			// Clearing before adding replaces the list rather than appending to it, so inputs that
			// are no longer offered stop appearing when cycling with the channel-1 input key.
			this.availableInputsChannel1.Clear();
			this.availableInputsChannel1.AddRange(inputChannels);
		}

		private void RefreshAvailableInputsChannel2(IEnumerable<ZALNERO.AUD.AUDCommon.Enums.InputChannel> inputChannels)
		{
			this.availableInputsChannel2.Clear();
			this.availableInputsChannel2.AddRange(inputChannels);
		}

		private void UpdateViewVuMeterRightLevel(double level)
		{
			this.headUpDisplayView.VuMeterRightLevel = level;
		}

		private void UpdateViewVuMeterLeftLevel(double level)
		{
			this.headUpDisplayView.VuMeterLeftLevel = level;
		}

		private void UpdateViewWordCount(int wordcount)
		{
			this.headUpDisplayView.WordCount = wordcount;
		}

		private void UpdateViewScore(int score)
		{
			this.headUpDisplayView.Score = score;
		}

		private void StorePoint(object sender, EventArgs eventArgs)
		{
			// The Store button and the Store key both make this same call with a Heard status.
			this.speechLogic.Store(true, ThresholdStatus.Heard);
		}

		private void AddWordScoreIncorrect(object sender, MouseEventArgs mouseEventArgs)
		{
			// A right mouse click counts an incorrect word and a left click counts a correct one.
			// The Left and Right keys further down follow the same mapping.
			this.speechLogic.AddWordScore(VirtualScoreModifiers.WordsIncorrectIncreseLeft);
		}

		private void AddWordScoreCorrect(object sender, MouseEventArgs mouseEventArgs)
		{
			this.speechLogic.AddWordScore(VirtualScoreModifiers.WordsCorrectIncreseRight);
		}

		private void KeyboardListenerOnKeyEvent(object sender, ZALNERO.ABControlPanel.Keyboard.KeyEventArgs keyEventArgs)
		{
			// Keys that match no case, including every key outside this list, fall through to
			// default and are ignored.
			switch (keyEventArgs.Key)
			{
				case Keys.ToneSwitchChannel1Activated:
					this.speechLogic.ToneSwitchChannel1 = true;
					break;
				case Keys.ToneSwitchChannel1Deactivated:
					this.speechLogic.ToneSwitchChannel1 = false;
					break;
				case Keys.ToneSwitchChannel2Activated:
					this.speechLogic.ToneSwitchChannel2 = true;
					break;
				case Keys.ToneSwitchChannel2Deactivated:
					this.speechLogic.ToneSwitchChannel2 = false;
					break;
				case Keys.Left:
					// Keys.Left adds an incorrect word and Keys.Right adds a correct word,
					// matching the right and left mouse clicks on the centre button.
					this.speechLogic.AddWordScore(VirtualScoreModifiers.WordsIncorrectIncreseLeft);
					break;
				case Keys.Right:
					this.speechLogic.AddWordScore(VirtualScoreModifiers.WordsCorrectIncreseRight);
					break;
				case Keys.Store:
					this.speechLogic.Store(true, ThresholdStatus.Heard);
					break;
				case Keys.IncreaseChannel1Intensity:
					this.speechLogic.IncreaseIntensityChannel1();
					break;
				case Keys.IncreaseChannel2Intensity:
					this.speechLogic.IncreaseIntensityChannel2();
					break;
				case Keys.DecreaseChannel1Intensity:
					this.speechLogic.DecreaseIntensityChannel1();
					break;
				case Keys.DecreaseChannel2Intensity:
					this.speechLogic.DecreaseIntensityChannel2();
					break;
				case Keys.IterateChannel1Input:
					this.speechLogic.InputChannel1 = this.availableInputsChannel1.GetNext(this.speechLogic.InputChannel1);
					break;
				case Keys.IterateChannel2Input:
					this.speechLogic.InputChannel2 = this.availableInputsChannel2.GetNext(this.speechLogic.InputChannel2);
					break;
				case Keys.IterateChannel1Output:
					this.speechLogic.OutputChannel1 = this.availableOutputsChannel1.GetNext(this.speechLogic.OutputChannel1);
					break;
				case Keys.IterateChannel2Output:
					this.speechLogic.OutputChannel2 = this.availableOutputsChannel2.GetNext(this.speechLogic.OutputChannel2);
					break;
				case Keys.IterateChannel1PresentationState:
					// The list is rebuilt on each press because the logic's available presentation
					// states can change, and unlike inputs no event refreshes them.
					this.availablePresentationsChannel1 = new ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.PresentationState>();
					this.availablePresentationsChannel1.AddRange((IEnumerable<ZALNERO.AUD.AUDCommon.Enums.PresentationState>)this.speechLogic.AvailebelPresentationStates(ZALNERO.AUD.AUDCommon.Enums.Channel.Ch1));
					this.speechLogic.PresentationStateChannel1 = this.availablePresentationsChannel1.GetNext(this.speechLogic.PresentationStateChannel1);
					break;
				case Keys.IterateChannel2PresentationState:
					this.availablePresentationsChannel2 = new ZALNERO.ABControlPanel.Utilities.Iterator<ZALNERO.AUD.AUDCommon.Enums.PresentationState>();
					this.availablePresentationsChannel2.AddRange((IEnumerable<ZALNERO.AUD.AUDCommon.Enums.PresentationState>)this.speechLogic.AvailebelPresentationStates(ZALNERO.AUD.AUDCommon.Enums.Channel.Ch2));
					this.speechLogic.PresentationStateChannel2 = this.availablePresentationsChannel2.GetNext(this.speechLogic.PresentationStateChannel2);
					break;
				case Keys.IteratePulseState:
					this.speechLogic.PulseType = this.availablePulses.GetNext(this.speechLogic.PulseType);
					break;
				case Keys.ChangeToLeft:
					this.SelectLeft();
					break;
				case Keys.ChangeToRight:
					this.SelectRight();
					break;
				case Keys.ChangeToBone:
					this.SelectBone();
					break;
				case Keys.DAK_F3:
				// DAK_F3 and deleteSpeechScore are aliases that reset the score.
				case Keys.deleteSpeechScore:
					this.speechLogic.ResetScore();
					break;
				case Keys.DAK_F4:
				case Keys.Channel2ManRev:
					// Any state other than Manual goes to Manual, and Manual goes to Reverse. For
					// example, Reverse becomes Manual and the next press makes it Reverse again.
					this.speechLogic.PresentationStateChannel2 = this.speechLogic.PresentationStateChannel2 != PresentationState.Manual ? PresentationState.Manual : PresentationState.Reverse;
					break;
				case Keys.F5:
				case Keys.DAK_F2:
					// Cycles the store type SRT, UCL, WR1, WR2 and back to SRT; any other value is
					// left unchanged.
					if (this.speechLogic.SpeechStoreType == ProtocolExtensions.SpeechStoreType.SRT)
					{
						this.speechLogic.SpeechStoreType = ProtocolExtensions.SpeechStoreType.UCL;
						break;
					}
					if (this.speechLogic.SpeechStoreType == ProtocolExtensions.SpeechStoreType.UCL)
					{
						this.speechLogic.SpeechStoreType = ProtocolExtensions.SpeechStoreType.WR1;
						break;
					}
					if (this.speechLogic.SpeechStoreType == ProtocolExtensions.SpeechStoreType.WR1)
					{
						this.speechLogic.SpeechStoreType = ProtocolExtensions.SpeechStoreType.WR2;
						break;
					}
					// This guard is what leaves store types outside the four-step cycle unchanged.
					if (this.speechLogic.SpeechStoreType != ProtocolExtensions.SpeechStoreType.WR2)
					{
						break;
					}
					this.speechLogic.SpeechStoreType = ProtocolExtensions.SpeechStoreType.SRT;
					break;
				case Keys.function:
					// The opposite output is checked against the logic's full channel-1 output
					// set, not the filtered cycling list, so FF and FF1L are not excluded here. If
					// the opposite is not offered, nothing changes.
					if (!this.speechLogic.AvailebelOutputs(ZALNERO.AUD.AUDCommon.Enums.Channel.Ch1).Contains<ZALNERO.AUD.AUDCommon.Enums.OutputChannel>(this.speechLogic.OutputChannel1.GetOppesiteOutputChannel()))
						break;
					this.speechLogic.OutputChannel1 = this.speechLogic.OutputChannel1.GetOppesiteOutputChannel();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Switches channel 1 to its opposite output only when that output is on the left ear;
		/// otherwise it does nothing.
		/// </summary>
		private void SelectLeft()
		{
			OutputChannel outputChannel = this.speechLogic.OutputChannel1.GetOppesiteOutputChannel();
			if (outputChannel.GetEarSide() != EarSide.Left)
				return;
			this.speechLogic.OutputChannel1 = outputChannel;
			// Channel 2 follows only when it is defined and uses the same conduction type as the
			// new channel-1 output. In that case it is set to the opposite of the new channel-1
			// output. For example, if both channels share a conduction type, channel 2 moves
			// whenever channel 1 moves, and if they differ it stays put.
			if (this.speechLogic.OutputChannel2 == OutputChannel.Undefined || this.speechLogic.OutputChannel1.GetConductionType() != this.speechLogic.OutputChannel2.GetConductionType())
				return;
			this.speechLogic.OutputChannel2 = this.speechLogic.OutputChannel1.GetOppesiteOutputChannel();
		}

		/// <summary>
		/// Mirrors SelectLeft, with the opposite output required to be on the right ear.
		/// </summary>
		private void SelectRight()
		{
			OutputChannel outputChannel = this.speechLogic.OutputChannel1.GetOppesiteOutputChannel();
			if (outputChannel.GetEarSide() != EarSide.Right)
				return;
			this.speechLogic.OutputChannel1 = outputChannel;
			if (this.speechLogic.OutputChannel2 == OutputChannel.Undefined || this.speechLogic.OutputChannel1.GetConductionType() != this.speechLogic.OutputChannel2.GetConductionType())
				return;
			this.speechLogic.OutputChannel2 = this.speechLogic.OutputChannel1.GetOppesiteOutputChannel();
		}

		private void SelectBone()
		{
			// Acts as a toggle. From a bone output it returns to DevOutputChannel, unless that is
			// Off, in which case nothing changes. From any other output it goes to Bone_Right.
			if (this.speechLogic.OutputChannel1.IsBone())
			{
				if (this.speechLogic.DevOutputChannel == OutputChannel.Off)
					return;
				this.speechLogic.OutputChannel1 = this.speechLogic.DevOutputChannel;
			}
			else
				this.speechLogic.OutputChannel1 = OutputChannel.Bone_Right;
		}
	}
}
