/*
 * Shows the channel 1 input and output channels as clickable tags in two flow panels, marks the
 * current one of each in orange, and writes a clicked tag's channel back to the test logic.
 * Initialize must run once after construction: it subscribes to the test logic's events, then
 * replays the current state by calling each handler directly. Handlers raised by the test logic
 * re-post themselves to the UI thread with BeginInvoke. The shared flags labelsVisible and
 * onlyShowOnMouseOver decide whether unselected tags get black or transparent text, so tags can
 * appear only while the pointer is over the control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic;
using ZALNERO.AUD.AUDLogic.FeatureStrategies;
using ZALNERO.AUD.AUDLogic.TestLogic;

using ZALNERO.AUD.SettingsData;
using Common = ZenveNo;

namespace ZALNERO.AUD.AUDHUD.InputOutputControl
{
    public partial class InputOutputControlCh1 : UserControl
    {
        #region Variables

        /// <summary>
        /// Maps each available input channel to its tag; OnAvailableInputsChanged rebuilds it
        /// whole, and OnInputChannelChanged looks up the tags to recolour in it.
        /// </summary>
        private readonly Dictionary<InputChannel, Common.UI.Label>
            inputLabels;

        private readonly Dictionary<OutputChannel, Common.UI.Label>
            outputLabels;

        /// <summary>
        /// True while unselected tags have black text; ShowLabels and HideLabels return early when
        /// it already matches, so repeated mouse events cost nothing.
        /// </summary>
        private bool labelsVisible;

        /// <summary>
        /// Copied from the protocol's common settings; while false, HideLabels does nothing and
        /// every tag stays readable.
        /// </summary>
        private bool onlyShowOnMouseOver;

        /// <summary>
        /// Holds the unchecked cast of -1 until the first selection, and OnInputChannelChanged
        /// reads that as "no tag highlighted yet".
        /// </summary>
        private InputChannel currentInputChannel;

        /// <summary>
        /// Compared against OutputChannel.Undefined before the previously selected tag is cleared.
        /// </summary>
        private OutputChannel currentOutputChannel;

        /// <summary>
        /// Set by Initialize and read by the handlers and click handlers, so none of them may run
        /// before Initialize.
        /// </summary>
        private TestLogicBase testLogic;

        #endregion Variables

        #region Constructors

        public InputOutputControlCh1()
        {
            this.inputLabels = new Dictionary<InputChannel, Common.UI.Label>();
            outputLabels = new Dictionary<OutputChannel, Common.UI.Label>();
            labelsVisible = true;
            onlyShowOnMouseOver = true;
            currentInputChannel = unchecked((InputChannel)(-1));
            // Transparent back colours are used on the control and on the tags, and double
            // buffering cuts flicker when many tags are recoloured at once.
            this.SetStyle(
                ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer,
                true);
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        public void Initialize(TestLogicBase testLogicBase)
        {
            this.testLogic = testLogicBase;
            // The event names are used as the test logic declares them.
            this.testLogic.AvailebelOutputsChangedChannel1 += OnAvailableOutputsChanged;
            this.testLogic.AvailebelInputsCangedChannel1 += OnAvailableInputsChanged;
            this.testLogic.OutputChannel1Changed += this.OnOutputChannelChanged;
            this.testLogic.InputChannel1Changed += OnInputChannelChanged;
            this.testLogic.CurrentProtocolChanged += this.OnCurrentProtocolChanged;
            // The tags are built first because the selection handlers below return early while the
            // dictionaries are empty.
            this.OnAvailableOutputsChanged(this.testLogic.AvailebelOutputs(ZALNERO.AUD.AUDCommon.Enums.Channel.Ch1));
            this.OnAvailableInputsChanged(this.testLogic.AvailebelSignals(ZALNERO.AUD.AUDCommon.Enums.Channel.Ch1));
            // The rebuild already coloured the current tags orange; these calls record them in
            // currentOutputChannel and currentInputChannel so the next change can clear the old
            // highlight.
            this.OnOutputChannelChanged(this.testLogic.OutputChannel1);
            this.OnInputChannelChanged(this.testLogic.InputChannel1);
            // Applies the mouse-over setting, which hides the unselected tags at once when it is
            // on.
            this.OnCurrentProtocolChanged(this.testLogic.Protocol);
            // The whole control is disabled when the AUD feature is not supported.
            this.Enabled = testLogic.FeatureAvailability.FeatureSupported(FeatureType.AUD);
            // Enter and leave are hooked on the control and on both panels, because the control's
            // own MouseEnter does not fire while the pointer is over a child.
            this.MouseEnter += this.OnControlMouseEnter;
            this.inputPanel.MouseEnter += OnControlMouseEnter;
            this.outputPanel.MouseEnter += OnControlMouseEnter;
            this.MouseLeave += this.OnControlMouseLeave;
            this.inputPanel.MouseLeave += OnControlMouseLeave;
            this.outputPanel.MouseLeave += OnControlMouseLeave;
        }

        private void OnCurrentProtocolChanged(Protocol protocol)
        {
            if (this.InvokeRequired)
            {
                // Events may come from another thread, and BeginInvoke queues the same call on the
                // UI thread without blocking the caller.
                this.BeginInvoke((MethodInvoker)delegate { OnCurrentProtocolChanged(protocol); });
                return;
            }

            onlyShowOnMouseOver = protocol.CommonSettings.OnlyShowInputOutputOnMouseOver;
            if (onlyShowOnMouseOver)
            {
                HideLabels();
            }
            else
            {
                ShowLabels();
            }
        }

        private void OnControlMouseLeave(object sender, EventArgs e)
        {
            // MouseLeave also fires when the pointer moves onto a child panel or tag, so the
            // labels are hidden only when the cursor lies outside the whole client area.
            if (!this.ClientRectangle.Contains(PointToClient(Cursor.Position)))
            {
                HideLabels();
            }
        }

        private void OnControlMouseEnter(object sender, EventArgs e)
        {
            ShowLabels();
        }

        private void OnInputChannelChanged(InputChannel inputChannel)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)delegate { OnInputChannelChanged(inputChannel); });
                return;
            }

            // Before the first input list arrives there are no tags to mark, so the change is
            // dropped.
            if (inputLabels.Count == 0) return;

            // A channel without a tag in the current list throws ArgumentException.
            if (!inputLabels.ContainsKey(inputChannel))
            {
                throw new ArgumentException(inputChannel + "is not available inputChannel");
            }
            // The old tag goes back to a transparent background, with text that follows the
            // current visibility; ContainsKey covers an old channel that dropped out in a rebuild.
            if (currentInputChannel != unchecked((InputChannel)(-1)) && inputLabels.ContainsKey(currentInputChannel))
            {
                inputLabels[currentInputChannel].BackColor = Color.Transparent;
                inputLabels[currentInputChannel].ForeColor = labelsVisible
                    ? Color.Black
                    : Color.Transparent;
            }

            // The selected tag always gets black text on orange, and HideLabels skips it because
            // its background is not transparent.
            inputLabels[inputChannel].BackColor = Color.Orange;
            inputLabels[inputChannel].ForeColor = Color.Black;

            currentInputChannel = inputChannel;
        }

        private void OnOutputChannelChanged(OutputChannel outputChannel)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)delegate { OnOutputChannelChanged(outputChannel); });
                return;
            }

            // Until the output tags exist, an output change is ignored as an input change is.
            if (outputLabels.Count == 0) return;

            if (!outputLabels.ContainsKey(outputChannel))
            {
                throw new ArgumentException(outputChannel + "is not available outputChannel");
            }
            if (this.currentOutputChannel != OutputChannel.Undefined &&
                outputLabels.ContainsKey(this.currentOutputChannel))
            {
                outputLabels[this.currentOutputChannel].BackColor = Color.Transparent;
                outputLabels[this.currentOutputChannel].ForeColor = labelsVisible
                    ? Color.Black
                    : Color.Transparent;
            }

            outputLabels[outputChannel].BackColor = Color.Orange;
            outputLabels[outputChannel].ForeColor = Color.Black;

            this.currentOutputChannel = outputChannel;
            // Forces a repaint so the moved highlight shows at once.
            this.Invalidate();
        }

        private void OnAvailableOutputsChanged(IEnumerable<OutputChannel> outputChannels)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)delegate { OnAvailableOutputsChanged(outputChannels); });
                return;
            }
            // The old tags are unhooked and removed from the panel before the map is cleared, so
            // the old tags raise no more hover or click events here.
            foreach (var label in outputLabels.Values)
            {
                label.MouseEnter -= OnLabelMouseEnter;
                label.MouseClick -= OnOutputLabelMouseClick;
                label.MouseLeave -= OnLabelMouseLeave;
                outputPanel.Controls.Remove(label);
            }
            outputLabels.Clear();

            // Sorting by enum value fixes the tag order; for example, an incoming {B, A} is placed
            // as A then B when A's value is lower.
            foreach (var outputChannel in outputChannels.OrderBy(n => n))
            {
                Common.UI.Label label = new Common.UI.Label();
                label.AutoSize = false;
                label.Size = new Size(74, 20);
                label.RoundCorners = Common.UI.Corners.All;
                label.Margin = new Padding(3, 1, 3, 0);
                label.PaintType = Common.UI.Label.PaintTypes.FillRectangle;
                label.Text = outputChannel.EnumWrapperString();
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.Tag = outputChannel;
                // The channel that the test logic currently reports is drawn orange, and its text
                // stays black even when the labels are hidden.
                label.BackColor = outputChannel == testLogic.OutputChannel1
                    ? Color.Orange
                    : Color.Transparent;
                label.ForeColor = (labelsVisible || outputChannel == testLogic.OutputChannel1)
                    ? Color.Black
                    : Color.Transparent;
                label.MouseClick += OnOutputLabelMouseClick;
                label.MouseEnter += OnLabelMouseEnter;
                label.MouseLeave += OnLabelMouseLeave;
                outputPanel.Controls.Add(label);

                outputLabels.Add(outputChannel, label);
            }
        }

        private void OnAvailableInputsChanged(IEnumerable<InputChannel> inputChannels)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke((MethodInvoker)delegate { OnAvailableInputsChanged(inputChannels); }
                );
                return;
            }

            // The old input tags lose their hover handlers and leave the panel before the map is
            // cleared.
            foreach (var label in inputLabels.Values)
            {
                label.MouseEnter -= OnLabelMouseEnter;
                label.MouseLeave -= OnLabelMouseLeave;
                inputPanel.Controls.Remove(label);
            }
            inputLabels.Clear();

            foreach (var inputChannel in inputChannels.OrderBy(n => n))
            {
                Common.UI.Label label = new Common.UI.Label();
                label.AutoSize = false;
                label.Size = new Size(59, 20);
                label.RoundCorners = Common.UI.Corners.All;
                label.Margin = new Padding(3, 1, 3, 0);
                label.PaintType = Common.UI.Label.PaintTypes.FillRectangle;
                label.Text = inputChannel.EnumWrapperString();
                label.TextAlign = ContentAlignment.MiddleCenter;
                label.Tag = inputChannel;
                label.MouseClick += OnInputLabelMouseClick;
                label.MouseEnter += OnLabelMouseEnter;
                label.MouseLeave += OnLabelMouseLeave;
                // As with outputs, the text is black when labels are shown or this is the current
                // input.
                label.ForeColor = (labelsVisible || inputChannel == testLogic.InputChannel1)
                    ? Color.Black
                    : Color.Transparent;

                // Only the current input gets an orange background; the other tags keep the
                // label's default.
                if (testLogic.InputChannel1 == inputChannel)
                {
                    label.BackColor = Color.Orange;
                }

                inputPanel.Controls.Add(label);

                inputLabels.Add(inputChannel, label);
            }
        }

        private void OnOutputLabelMouseClick(object sender, MouseEventArgs e)
        {
            // The Tag set at build time holds the channel. This handler changes no colours; the
            // highlight moves in OnOutputChannelChanged.
            testLogic.OutputChannel1 = (OutputChannel)((Common.UI.Label)sender).Tag;
        }

        private void OnInputLabelMouseClick(object sender, MouseEventArgs e)
        {
            testLogic.InputChannel1 = (InputChannel)((Common.UI.Label)sender).Tag;
        }

        /// <summary>
        /// The border marks the tag under the pointer, and entering a tag also shows every label.
        /// </summary>
        private void OnLabelMouseEnter(object sender, EventArgs e)
        {
            ((Common.UI.Label)sender).BorderStyle = BorderStyle.FixedSingle;
            ShowLabels();
        }

        private void OnLabelMouseLeave(object sender, EventArgs e)
        {
            ((Common.UI.Label)sender).BorderStyle = BorderStyle.None;

            // Leaving one tag for its neighbour stays inside the client area, so the labels stay
            // shown.
            if (!this.ClientRectangle.Contains(
                    this.PointToClient(Cursor.Position)))
            {
                HideLabels();
            }
        }

        private void ShowLabels()
        {
            // Already visible: nothing to recolour.
            if (labelsVisible) return;
            
            foreach (var iLabel in outputLabels.Values)
            {
                iLabel.ForeColor = Color.Black;
            }
            foreach (var iLabel in inputLabels.Values)
            {
                iLabel.ForeColor = Color.Black;
            }
            labelsVisible = true;
        }

        private void HideLabels()
        {
            // When the protocol asks for permanent display, hiding is skipped entirely.
            if (!onlyShowOnMouseOver) return;
            if (!labelsVisible) return;

            // Only tags with a transparent background are hidden. For example, with outputs A
            // (current, orange) and B, only B's text turns transparent.
            foreach (var iLabel in outputLabels.Values.Where(label => label.BackColor == Color.Transparent))
            {
                iLabel.ForeColor = Color.Transparent;
            }
            foreach (var iLabel in inputLabels.Values.Where(label => label.BackColor == Color.Transparent))
            {
                iLabel.ForeColor = Color.Transparent;
            }
            labelsVisible = false;
        }

        /// <summary>
        /// Frees the designer's components container along with the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Methods
    }
}
