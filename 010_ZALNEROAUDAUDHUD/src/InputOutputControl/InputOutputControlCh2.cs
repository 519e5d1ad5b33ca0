/*
 * Shows channel 2's available inputs and outputs as clickable labels in two flow panels and keeps
 * them in step with a TestLogicBase. Initialize must run first: it subscribes to the test logic's
 * channel 2 events, then replays each current value so the labels are built and the active input
 * and output are highlighted orange. Clicking a label writes that channel back to the test logic,
 * and the highlight moves when the matching change event arrives. When the protocol setting asks
 * for it, text of inactive labels turns transparent until the mouse is over the control. Handlers
 * may be called off the UI thread and re-post themselves with BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDLogic.FeatureStrategies;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZALNERO.AUD.SettingsData;
using ZenveNo.UI;
using Label = ZenveNo.UI.Label;

namespace ZALNERO.AUD.AUDHUD.InputOutputControl
{
  public class InputOutputControlCh2 : UserControl
  {
    /// <summary>
    /// Maps each available input channel to its label; it is rebuilt whenever the available inputs
    /// change.
    /// </summary>
    private readonly Dictionary<InputChannel, Label> _inputLabels = new Dictionary<InputChannel, Label>();
    /// <summary>
    /// Maps each available output channel to its label; it is rebuilt whenever the available
    /// outputs change or FixedOutput flips.
    /// </summary>
    private readonly Dictionary<OutputChannel, Label> _outputLabels = new Dictionary<OutputChannel, Label>();
    private bool _fixedOutput;
    /// <summary>
    /// True while every label's text is drawn black; false while labels without the orange
    /// highlight have transparent text.
    /// </summary>
    private bool _showActive = true;
    private bool _showInActivInputOutputeOnMouseOver;
    /// <summary>
    /// The currently highlighted input; -1 means none, so the first selection has nothing to
    /// un-highlight.
    /// </summary>
    private InputChannel _speaker = (InputChannel)(-1);
    /// <summary>
    /// The currently highlighted output; the output handler treats the default value 0 as nothing
    /// highlighted.
    /// </summary>
    private OutputChannel _speakerOutput;
    private TestLogicBase _testLogicBase;

    public InputOutputControlCh2()
    {
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

      InitializeComponent();
    }

    /// <summary>
    /// When true, output labels get no click or hover handlers, so outputs are shown but cannot be
    /// changed from here. Flipping it rebuilds the output labels at once if Initialize has already
    /// run.
    /// </summary>
    public bool FixedOutput
    {
      set
      {
        if (_fixedOutput == value)
        {
          return;
        }

        _fixedOutput = value;
        if (_testLogicBase != null)
        {
          CurrentAvailebelOutputsChanged(_testLogicBase.AvailebelOutputs(Channel.Ch2));
        }
      }
      get { return _fixedOutput; }
    }

    /// <summary>
    /// The five events are subscribed before the current values are replayed. Available outputs and
    /// inputs are built before the current selections are applied, because the selection handlers
    /// return early for a channel that has no label yet.
    /// </summary>
    public void Initialize(TestLogicBase testLogicBase)
    {
      _testLogicBase = testLogicBase;
      _testLogicBase.AvailebelOutputsChangedChannel2 += CurrentAvailebelOutputsChanged;
      _testLogicBase.AvailebelInputsCangedChannel2 += Ch2CurrentAvailebelInputsChanged;
      _testLogicBase.OutputChannel2Changed += Ch2CurrentOutputChannelChanged;
      _testLogicBase.InputChannel2Changed += Ch2CurrentInputChannelChanged;
      _testLogicBase.CurrentProtocolChanged += CurrentTestProtocolChanged;

      CurrentAvailebelOutputsChanged(_testLogicBase.AvailebelOutputs(Channel.Ch2));
      Ch2CurrentAvailebelInputsChanged(_testLogicBase.AvailebelSignals(Channel.Ch2));
      Ch2CurrentOutputChannelChanged(_testLogicBase.OutputChannel2);
      Ch2CurrentInputChannelChanged(_testLogicBase.InputChannel2);
      CurrentTestProtocolChanged(_testLogicBase.Protocol);

      // The whole control is disabled when the test logic reports no signal switching support.
      Enabled = _testLogicBase.FeatureAvailability.FeatureSupported(FeatureType.SignalSwitching);

      // Enter and leave on the control and on both panels drive showing and hiding of inactive
      // labels.
      MouseEnter += IOLable_MouseEnter;
      flowPanelLeftInputs.MouseEnter += IOLable_MouseEnter;
      flowPanelRightOutputs.MouseEnter += IOLable_MouseEnter;

      MouseLeave += IOLable_MouseLeave;
      flowPanelLeftInputs.MouseLeave += IOLable_MouseLeave;
      flowPanelRightOutputs.MouseLeave += IOLable_MouseLeave;
    }

    /// <summary>
    /// The flag is stored before calling HideIOAcitveStats, since that method does nothing unless
    /// the flag is set.
    /// </summary>
    private void CurrentTestProtocolChanged(Protocol e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => CurrentTestProtocolChanged(e)));
        return;
      }

      _showInActivInputOutputeOnMouseOver = e.CommonSettings.OnlyShowInputOutputOnMouseOver;

      if (_showInActivInputOutputeOnMouseOver)
      {
        HideIOAcitveStats();
      }
      else
      {
        ShowIOActiveState();
      }
    }

    private void Ch2CurrentInputChannelChanged(InputChannel e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => Ch2CurrentInputChannelChanged(e)));
        return;
      }

      // Returns while no labels exist, for -1, or for a channel without a label; _speaker then
      // keeps its old value.
      if (_inputLabels.Count == 0)
      {
        return;
      }

      if (e == (InputChannel)(-1))
      {
        return;
      }

      if (!_inputLabels.ContainsKey(e))
      {
        return;
      }

      // The previous input loses its orange back colour; its text stays black only if inactive
      // labels are currently shown, otherwise it becomes transparent like the other inactive ones.
      if (_speaker != (InputChannel)(-1) && _inputLabels.ContainsKey(_speaker))
      {
        _inputLabels[_speaker].BackColor = Color.Transparent;
        _inputLabels[_speaker].ForeColor = _showActive ? Color.Black : Color.Transparent;
      }

      _inputLabels[e].BackColor = Color.Orange;
      _inputLabels[e].ForeColor = Color.Black;
      _speaker = e;
    }

    private void Ch2CurrentOutputChannelChanged(OutputChannel e)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => Ch2CurrentOutputChannelChanged(e)));
        return;
      }

      // Unlike the input handler there is no -1 check; any channel without a label is ignored.
      if (!_outputLabels.ContainsKey(e))
      {
        return;
      }

      if (_speakerOutput != 0 && _outputLabels.ContainsKey(_speakerOutput))
      {
        _outputLabels[_speakerOutput].BackColor = Color.Transparent;
        _outputLabels[_speakerOutput].ForeColor = _showActive ? Color.Black : Color.Transparent;
      }

      _outputLabels[e].BackColor = Color.Orange;
      _outputLabels[e].ForeColor = Color.Black;
      _speakerOutput = e;
    }

    private void CurrentAvailebelOutputsChanged(IEnumerable<OutputChannel> outputChannels)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => CurrentAvailebelOutputsChanged(outputChannels)));
        return;
      }

      // Handlers are detached before old labels are removed, so discarded labels stop calling back
      // into the test logic.
      foreach (Label label in _outputLabels.Values)
      {
        label.MouseClick -= PaintOutput_MouseClick;
        label.MouseEnter -= PaintIO_MouseEnter;
        label.MouseLeave -= PaintIO_MouseLeave;
        flowPanelRightOutputs.Controls.Remove(label);
      }

      _outputLabels.Clear();

      // Labels are added in ascending enum order. The current output is highlighted while it is
      // created, so no separate highlight call is needed here.
      foreach (OutputChannel outputChannel in outputChannels.OrderBy(n => n))
      {
        Label paintOutput = new Label
          {
            AutoSize = false,
            Size = new Size(74, 20),
            RoundCorners = Corners.TopLeft | Corners.TopRight | Corners.BottomLeft | Corners.BottomRight,
            Margin = new Padding(3, 1, 3, 0),
            PaintType = Label.PaintTypes.Pass,
            Text = outputChannel.EnumWrapperString(),
            TextAlign = ContentAlignment.MiddleCenter,
            BackColor = outputChannel == _testLogicBase.OutputChannel2 ? Color.Orange : Color.Transparent,
            ForeColor = _showActive || outputChannel == _testLogicBase.OutputChannel2 ? Color.Black : Color.Transparent,
            Tag = outputChannel
          };

        // Click and hover are wired only when outputs may be changed.
        if (!_fixedOutput)
        {
          paintOutput.MouseClick += PaintOutput_MouseClick;
          paintOutput.MouseEnter += PaintIO_MouseEnter;
          paintOutput.MouseLeave += PaintIO_MouseLeave;
        }

        flowPanelRightOutputs.Controls.Add(paintOutput);
        _outputLabels.Add(outputChannel, paintOutput);
      }
    }

    private void Ch2CurrentAvailebelInputsChanged(IEnumerable<InputChannel> inputChannels)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => Ch2CurrentAvailebelInputsChanged(inputChannels)));
        return;
      }

      // Layout is suspended while all labels are swapped and resumed once at the end.
      flowPanelLeftInputs.SuspendLayout();
      foreach (Label label in _inputLabels.Values)
      {
        label.MouseEnter -= PaintIO_MouseEnter;
        label.MouseLeave -= PaintIO_MouseLeave;
        flowPanelLeftInputs.Controls.Remove(label);
      }

      _inputLabels.Clear();

      foreach (InputChannel inputChannel in inputChannels.OrderBy(n => n))
      {
        Label paintOutput = new Label
          {
            AutoSize = false,
            Size = new Size(59, 20),
            RoundCorners = Corners.TopLeft | Corners.TopRight | Corners.BottomLeft | Corners.BottomRight,
            Margin = new Padding(3, 1, 3, 0),
            PaintType = Label.PaintTypes.Pass,
            Text = inputChannel.EnumWrapperString(),
            TextAlign = ContentAlignment.MiddleCenter,
            Tag = inputChannel
          };
        // Input labels always take clicks; FixedOutput applies to outputs only.
        paintOutput.MouseClick += PaintInput_MouseClick;
        paintOutput.MouseEnter += PaintIO_MouseEnter;
        paintOutput.MouseLeave += PaintIO_MouseLeave;

        paintOutput.ForeColor = _showActive ? Color.Black : Color.Transparent;

        flowPanelLeftInputs.Controls.Add(paintOutput);
        _inputLabels.Add(inputChannel, paintOutput);
      }

      flowPanelLeftInputs.ResumeLayout();

      // New input labels start without a highlight, so the current input is re-applied here.
      // _speaker may still name a removed channel; the ContainsKey check in that method skips it.
      Ch2CurrentInputChannelChanged(_testLogicBase.InputChannel2);
    }

    private void IOLable_MouseLeave(object sender, EventArgs e)
    {
      // MouseLeave also fires when the cursor moves from the control into a child panel or label,
      // so inactive labels are hidden only when the cursor is truly outside the client area.
      if (!ClientRectangle.Contains(PointToClient(Cursor.Position)))
      {
        HideIOAcitveStats();
      }
    }

    private void IOLable_MouseEnter(object sender, EventArgs e)
    {
      ShowIOActiveState();
    }

    private void PaintOutput_MouseClick(object sender, MouseEventArgs e)
    {
      // Only the test logic is updated; the highlight follows through the OutputChannel2Changed
      // handler.
      _testLogicBase.OutputChannel2 = (OutputChannel)((Label)sender).Tag;
    }

    private void PaintInput_MouseClick(object sender, MouseEventArgs e)
    {
      _testLogicBase.InputChannel2 = (InputChannel)((Label)sender).Tag;
    }

    /// <summary>
    /// A border marks the hovered label, and all labels are shown while the mouse is over any of
    /// them.
    /// </summary>
    private void PaintIO_MouseEnter(object sender, EventArgs e)
    {
      ((Label)sender).BorderStyle = BorderStyle.FixedSingle;

      ShowIOActiveState();
    }

    private void PaintIO_MouseLeave(object sender, EventArgs e)
    {
      ((Label)sender).BorderStyle = BorderStyle.None;

      if (!ClientRectangle.Contains(PointToClient(Cursor.Position)))
      {
        HideIOAcitveStats();
      }
    }

    /// <summary>
    /// Does nothing if already shown, so repeated enter events are cheap.
    /// </summary>
    private void ShowIOActiveState()
    {
      if (_showActive)
      {
        return;
      }

      foreach (Label paintOutput in _outputLabels.Values)
      {
        paintOutput.ForeColor = Color.Black;
      }

      foreach (Label paintInput in _inputLabels.Values)
      {
        paintInput.ForeColor = Color.Black;
      }

      _showActive = true;
    }

    /// <summary>
    /// Runs only when the protocol enables mouse-over display and labels are currently shown.
    /// </summary>
    private void HideIOAcitveStats()
    {
      if (!_showInActivInputOutputeOnMouseOver)
      {
        return;
      }

      if (!_showActive)
      {
        return;
      }

      // Only labels with a transparent back colour, meaning not the orange active ones, lose their
      // text, so the selected input and output stay readable.
      foreach (Label paintOutput in _outputLabels.Values.Where(label => label.BackColor == Color.Transparent))
      {
        paintOutput.ForeColor = Color.Transparent;
      }

      foreach (Label paintInput in _inputLabels.Values.Where(label => label.BackColor == Color.Transparent))
      {
        paintInput.ForeColor = Color.Transparent;
      }

      _showActive = false;
    }

    /// <summary>
    /// Disposes the designer container, which may be null, then the base control with its child
    /// labels.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Designer generated code ////////////////////////

    /// <summary>
    /// Designer component container; InitializeComponent leaves it null here.
    /// </summary>
    private IContainer components;

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputOutputControlCh2));
      this.flowPanelRightOutputs = new ZenveNo.UI.FlowPanel();
      this.labelOutputs = new ZenveNo.UI.Label();
      this.flowPanelLeftInputs = new ZenveNo.UI.FlowPanel();
      this.labelInputs = new ZenveNo.UI.Label();
      this.flowPanelRightOutputs.SuspendLayout();
      this.flowPanelLeftInputs.SuspendLayout();
      this.SuspendLayout();
      // 
      // flowPanelRightOutputs
      // 
      this.flowPanelRightOutputs.Controls.Add(this.labelOutputs);
      resources.ApplyResources(this.flowPanelRightOutputs, "flowPanelRightOutputs");
      this.flowPanelRightOutputs.Name = "flowPanelRightOutputs";
      // 
      // labelOutputs
      // 
      resources.ApplyResources(this.labelOutputs, "labelOutputs");
      this.labelOutputs.ForeColor = System.Drawing.Color.Teal;
      this.labelOutputs.Name = "labelOutputs";
      this.labelOutputs.PaintType = ZenveNo.UI.Label.PaintTypes.ImageText;
      this.labelOutputs.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // flowPanelLeftInputs
      // 
      this.flowPanelLeftInputs.Controls.Add(this.labelInputs);
      resources.ApplyResources(this.flowPanelLeftInputs, "flowPanelLeftInputs");
      this.flowPanelLeftInputs.Name = "flowPanelLeftInputs";
      // 
      // labelInputs
      // 
      resources.ApplyResources(this.labelInputs, "labelInputs");
      this.labelInputs.ForeColor = System.Drawing.Color.Teal;
      this.labelInputs.Name = "labelInputs";
      this.labelInputs.PaintType = ZenveNo.UI.Label.PaintTypes.ImageText;
      this.labelInputs.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // InputOutputControlCh2
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.flowPanelLeftInputs);
      this.Controls.Add(this.flowPanelRightOutputs);
      this.Name = "InputOutputControlCh2";
      this.flowPanelRightOutputs.ResumeLayout(false);
      this.flowPanelLeftInputs.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion Designer generated code //////////////////////

    /// <summary>
    /// Panels and captions created in InitializeComponent; channel labels are added to and removed
    /// from these two panels.
    /// </summary>
    private FlowPanel flowPanelRightOutputs;
    private Label labelOutputs;
    private FlowPanel flowPanelLeftInputs;
    private Label labelInputs;
  }
}
