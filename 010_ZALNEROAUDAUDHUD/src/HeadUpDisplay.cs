/*
 * Hosts a two-channel front panel made of a central black display, left and right level up/down
 * buttons, VU meters, center scoring buttons and per-channel input/output controls, all laid out
 * in a table. Initialize binds it to a TestLogicBase. Clicks and hovers on the level buttons
 * become intensity, store and tone-switch calls on that logic. The logic's change events flow back
 * to update captions, levels, highlights and the edge tint colors. The Style property reconfigures
 * titles, captions and visibility per test type, and it may only run after InitializeComponent has
 * created the children.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.ComponentModel;
using ZALNERO.AUD.AUDCommon;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDHUD.InputOutputControl;
using ZALNERO.AUD.AUDHUD.Properties;
using ZALNERO.AUD.AUDLogic.TestLogic;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.UI;
using PatientResponse = ZALNERO.AUD.AUDCommon.Enums.PatientResponse;

namespace ZALNERO.AUD.AUDHUD
{
  /// <summary>
  /// Represents a control that displays certain information.
  /// </summary>
  [ToolboxBitmap(typeof(HeadUpDisplay), "HUD.Resources.HeadUpDisplay.bmp")]
  public class HeadUpDisplay : UserControl
  {
    /// <summary>
    /// Tint painted along the top-left part of the edge in OnPaint. SetColor derives it from
    /// channel 1's output ear side, and it stays transparent until an output change or state update
    /// sets it.
    /// </summary>
    private Color leftColor;
    /// <summary>
    /// Counterpart of leftColor for the top-right part of the edge, set by SetColorChannel2 from
    /// channel 2's output.
    /// </summary>
    private Color rightColor;

    /// <summary>
    /// Backing value for DisableIncorrectButton. True means the incorrect button is disabled, so
    /// the child's ButtonRightEnabled receives the inverse.
    /// </summary>
    private bool buttonRightEnabled;
    /// <summary>
    /// True keeps the center hover tone-switch handlers detached. It starts true, so nothing is
    /// attached until a false value is applied through the property or
    /// UpdateInputOutputControlStates.
    /// </summary>
    private bool ignoreMouseOverToneSwitch;

    /// <summary>
    /// Backing value for ReverseArrows. It starts false while the designer sets both child buttons
    /// to true, which matches the inverse relation the setter keeps.
    /// </summary>
    private bool reverseArrows;

    /// <summary>
    /// Backing value for ScorringEnabled. The setter pushes to the children only on a change, so a
    /// first assignment of false does nothing.
    /// </summary>
    private bool scorringSet;

    /// <summary>
    /// Set to true by the HLS style branch. Once true, UpdateInputOutputControlStates returns
    /// before enabling controls, applying colors or rewiring hover handlers, and nothing in this
    /// class sets it back to false.
    /// </summary>
    private bool setModeStatics;

    private DisplayStyle style;

    /// <summary>
    /// Null until Initialize. The click and hover handlers dereference it without a check, so the
    /// control must be initialized before the user can press the level buttons.
    /// </summary>
    private TestLogicBase testLogic;

    /// <summary>
    /// Creates a new instance of <see cref="HeadUpDisplay"/>.
    /// </summary>
    public HeadUpDisplay()
    {
      //
      // The InitializeComponent() call is required for Windows Forms designer support.
      //
      ignoreMouseOverToneSwitch = true;
      // Assigned to the field directly so that no StyleChanged runs before the children exist. The
      // Style assignment at the end of the constructor does the real setup.
      style = DisplayStyle.Tone;

      // ResizeRedraw repaints the whole control on resize, which the gradient in OnPaint needs
      // because its points are computed from ClientRectangle.
      SetStyle(ControlStyles.ResizeRedraw, true);
      // Double buffering keeps the full-area gradient fill from flickering on each repaint.
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
      SetStyle(ControlStyles.ContainerControl, true);
      // Needed for the Transparent BackColor that InitializeComponent assigns, because WinForms
      // rejects a transparent back color on a control without this style.
      SetStyle(ControlStyles.SupportsTransparentBackColor, true);
      SetStyle(ControlStyles.UserPaint, true);

      // Creates and lays out the children. It must come before the Style assignment below because
      // StyleChanged writes to them.
      InitializeComponent();
      // Keeps the arc widths of the level buttons and VU meters in step with the control size.
      Resize += OnHUDResize;

      // first set style
      Style = DisplayStyle.Tone;
    }

    /// <summary>
    /// Initializes all information to be displayed from the test logic.
    /// <param name="testLogicParam"></param>
    /// </summary>
    ///
    public void Initialize(TestLogicBase testLogicParam)
    {
      // Stored before any subscription because the handlers, whether raised by the logic or
      // replayed below, read back from it.
      testLogic = testLogicParam;

      //register own black display
      blackDisplay.Initialize(testLogic);
      // Both input/output controls are initialized with the same logic instance before the HUD
      // adds its own subscriptions.
      inputOutputControlChannel1.Initialize(testLogic);
      inputOutputControlChannel2.Initialize(testLogic);

      // Each logic event is routed to one handler. The intensity, sound, output, masking and
      // patient-response handlers marshal to the UI thread themselves, while the level-mode and
      // extended-range handlers write directly on the raising thread.
      testLogic.IntensityChannel1Changed += OnTestLogicIntensityChannel1Changed;
      testLogic.IntensityChannel2Changed += OnTestLogicIntensityChannel2Changed;
      testLogic.SoundChangedChannel1 += OnTestLogicSoundChannel1Changed;
      testLogic.SoundChangedChannel2 += OnTestLogicSoundChannel2Changed;
      testLogic.OutputChannel1Changed += OnTestLogicOutputChannel1Changed;
      testLogic.OutputChannel2Changed += OnTestLogicOutputChannel2Changed;
      testLogic.IsChannel2MaskingChanged += OnTestLogicIsMaskingChannel2Changed;
      testLogic.PatientResponseChanged += OnTestLogicPatientResponseChanged;
      testLogic.ExtendedRangeChannel1Changed += OntestLogicExtendedRangeCh1Changed;
      testLogic.ExtendedRangeChannel2Changed += OntestLogicExtendedRangeCh2Changed;
      testLogic.LevelModeCh1Changed += OntestLogicLevelModeCh1Changed;
      testLogic.LevelModeCh2Changed += OntestLogicLevelModeCh2Changed;

      // Load initial data
      OnTestLogicIntensityChannel1Changed(testLogic.IntensityChannel1);
      // Current logic values go through the same handlers as later events, so the display matches
      // the logic at once. Channel 2 output is replayed after its intensity, so LevelRight ends
      // consistent with the Off state. Extended range and patient response are not replayed and
      // keep their style text until the logic raises them.
      OnTestLogicIntensityChannel2Changed(testLogic.IntensityChannel2);
      OnTestLogicOutputChannel1Changed(testLogic.OutputChannel1);
      OnTestLogicOutputChannel2Changed(testLogic.OutputChannel2);
      OnTestLogicSoundChannel1Changed(testLogic.IsSoundChannel1On);
      OnTestLogicSoundChannel2Changed(testLogic.IsSoundChannel2On);
      OntestLogicLevelModeCh1Changed(testLogic.LevelModeCh1);
      OntestLogicLevelModeCh2Changed(testLogic.LevelModeCh2);

      // Runs last so that colors, enabling and hover handlers reflect the replayed state. It does
      // nothing once the HLS style has set setModeStatics.
      UpdateInputOutputControlStates();
    }

    /// <summary>
    /// Lower-right caption for channel 2: the HL text for LevelMode.Db_HL and the SPL text for any
    /// other mode.
    /// </summary>
    private void OntestLogicLevelModeCh2Changed(LevelMode levelMode)
    {
      blackDisplay.DescriptionRightLower = levelMode == LevelMode.Db_HL ? Resources.HL : Resource.textSPL;
    }

    /// <summary>
    /// Channel 1 counterpart of the handler above, writing the lower-left caption.
    /// </summary>
    private void OntestLogicLevelModeCh1Changed(LevelMode levelMode)
    {
      blackDisplay.DescriptionLeftLower = levelMode == LevelMode.Db_HL ? Resources.HL : Resource.textSPL;
    }

    /// <summary>
    /// Shows the extended-range text in the upper-right caption while extended range is on. When it
    /// is off, the caption becomes an empty string, replacing the style's RightUpperDesc text.
    /// </summary>
    private void OntestLogicExtendedRangeCh2Changed(bool extendedRange)
    {
      blackDisplay.DescriptionRightUpper = extendedRange ? Resources.HeadUpDisplay_TestLogicExtendedRangeChannel2Changed_____Extended_range : "";
    }

    /// <summary>
    /// Channel 1 counterpart, writing the upper-left caption from the same resource string.
    /// </summary>
    private void OntestLogicExtendedRangeCh1Changed(bool extendedRange)
    {
      blackDisplay.DescriptionLeftUpper = extendedRange ? Resources.HeadUpDisplay_TestLogicExtendedRangeChannel2Changed_____Extended_range : "";
    }

    #region LEGACY Properties

    /// <summary>
    /// The style in which this HUD is drawn.
    /// </summary>
    [Category("Layout")]
    [DefaultValue(DisplayStyle.Tone)]
    [Description("Gets or sets the style.")]
    [Browsable(true)]
    public DisplayStyle Style
    {
      get { return style; }
      set
      {
        // StyleChanged rewrites the children and Invalidate repaints the tint. The setter has no
        // change check, so assigning the same style again reruns all of it and resets the
        // captions.
        style = value;
        StyleChanged(value);
        Invalidate();
      }
    }

    /// <summary>
    /// Gets the VUmeter on the left speaker.
    /// </summary>
    [Description("The VUmeter on the left")]
    [Browsable(true)]
    [Category("Controls")]
    public VUmeter VUmeterLeft
    {
      get { return vUmeterLeft; }
    }

    /// <summary>
    /// Gets the VUmeter on the right.
    /// </summary>
    [Browsable(true)]
    [Description("The VUmeter on the right")]
    [Category("Controls")]
    public VUmeter VUmeterRight
    {
      get { return vUmeterRight; }
    }

    /// <summary>
    /// Gets the score button.
    /// </summary>
    [Browsable(true)]
    [Category("Controls")]
    [Description("The score button")]
    public ScoreButton ScoreButton
    {
      // The score, store and center buttons are not direct children of the HUD. They are exposed
      // from the centerButton composite.
      get { return centerButton.ScoreButton; }
    }

    /// <summary>
    /// Gets the QuickSIN scorebutton.
    /// </summary>
    [Description("The QuickSIN score button")]
    [Category("Controls")]
    [Browsable(true)]
    public ScoreButtonQS ScoreButtonQs
    {
      get { return centerButton.ScoreButtonQS; }
    }

    /// <summary>
    /// Gets the store button.
    /// </summary>
    [Description("The store button")]
    [Category("Controls")]
    [Browsable(true)]
    public StoreButton StoreButton
    {
      get { return centerButton.StoreButton; }
    }

    /// <summary>
    /// Gets the center button.
    /// </summary>
    [Description("The center button")]
    [Category("Controls")]
    [Browsable(true)]
    public CenterButton CenterButton
    {
      get { return centerButton.CenterButton; }
    }

    /// <summary>
    /// Gets the display.
    /// </summary>
    [Description("The black display")]
    [Category("Controls")]
    [Browsable(true)]
    public BlackDisplay Display
    {
      get { return blackDisplay; }
    }

    /// <summary>
    /// Gets the left levelUpDownButton.
    /// </summary>
    [Category("Controls")]
    [Description("The levelUpDownButton left")]
    [Browsable(true)]
    public LevelUpDownButton LevelUpDownButtonLeft
    {
      get { return levelUpDownButtonLeft; }
    }

    /// <summary>
    /// Gets the right levelUpDownButton.
    /// </summary>
    [Category("Controls")]
    [Browsable(true)]
    [Description("The levelUpDownButton right")]
    public LevelUpDownButton LevelUpDownButtonRight
    {
      get { return levelUpDownButtonRight; }
    }

    /// <summary>
    /// Gets or sets the frequency of the display.
    /// </summary>
    [Browsable(true)]
    [Description("The display frequency")]
    public int Frequency
    {
      // Pass-through to the black display. The HUD keeps no copy, so the value is whatever the
      // display holds, starting from the designer's 1000.
      get { return blackDisplay.Frequency; }
      set { blackDisplay.Frequency = value; }
    }

    /// <summary>
    /// The currently displayed speech score.
    /// </summary>
    public int Score
    {
      get { return blackDisplay.SpeechScore; }
      set { blackDisplay.SpeechScore = value; }
    }

    /// <summary>
    /// The number of words counted in the word section.
    /// </summary>
    public int WordCount
    {
      get { return blackDisplay.WordCount; }
      set { blackDisplay.WordCount = value; }
    }

    /// <summary>
    /// The level of the right channel in the black display.
    /// </summary>
    [Description("The display level right")]
    [Browsable(true)]
    public int LevelRight
    {
      // Writing here bypasses the Off check in the channel 2 handlers, so the next channel 2
      // intensity or output event overwrites the value.
      get { return blackDisplay.LevelRight; }
      set { blackDisplay.LevelRight = value; }
    }

    /// <summary>
    /// The level of the left channel in the black display.
    /// </summary>
    [Browsable(true)]
    [Description("The display level left")]
    public int LevelLeft
    {
      get { return blackDisplay.LevelLeft; }
      set { blackDisplay.LevelLeft = value; }
    }

    /// <summary>
    /// Gets / Sets the state if the user can interact with the input control of channel 1.
    /// </summary>
    [Browsable(true)]
    [Description("Boolean that indicates if I/O channel 1 control is enabled")]
    public bool InputOutputChannel1Enabled
    {
      get
      {
        // The getter reports false rather than throwing while the child is null, and the setter
        // ignores the value in that case.
        if (inputOutputControlChannel1 == null)
          return false;

        return inputOutputControlChannel1.Enabled;
      }
      set
      {
        if (inputOutputControlChannel1 != null)
          inputOutputControlChannel1.Enabled = value;
      }
    }

    /// <summary>
    /// Gets / Sets the state if the user can interact with the input control of channel 2.
    /// </summary>
    [Description("Boolean that indicates if I/O channel 2 control is enabled")]
    [Browsable(true)]
    public bool InputOutputChannel2Enabled
    {
      get
      {
        if (inputOutputControlChannel2 == null)
          return false;

        return inputOutputControlChannel2.Enabled;
      }
      set
      {
        if (inputOutputControlChannel2 != null)
          inputOutputControlChannel2.Enabled = value;
      }
    }

    /// <summary>
    /// Should the currently set tone be switched on mouse over in the levelUpDownControl.
    /// </summary>
    public bool IgnoreMouseOverToneSwitch
    {
      get { return ignoreMouseOverToneSwitch; }
      set
      {
        // Returns early on an unchanged value. Otherwise the hover handler set is rebuilt from the
        // new value.
        if (value == ignoreMouseOverToneSwitch)
          return;

        ignoreMouseOverToneSwitch = value;
        SetMouseHandlerIgnoreMouseOverToneswitch(ignoreMouseOverToneSwitch);
      }
    }

    /// <summary>
    /// Set / Gets if left and right arrows are switched.
    /// </summary>
    public bool ReverseArrows
    {
      get { return reverseArrows; }
      set
      {
        if (reverseArrows == value)
          return;

        reverseArrows = value;
        // The children always receive the inverse, so ReverseArrows false on the HUD leaves them
        // true, as the designer configured them.
        levelUpDownButtonRight.ReverseArrows = !reverseArrows;
        levelUpDownButtonLeft.ReverseArrows = !reverseArrows;
      }
    }

    /// <summary>
    /// Set / Gets if the incorrect button on the center button is enabled.
    /// </summary>
    public bool DisableIncorrectButton
    {
      get { return buttonRightEnabled; }
      set
      {
        if (value == buttonRightEnabled)
          return;

        buttonRightEnabled = value;
        // The stored flag means disabled, so the child gets its negation. ScorringEnabled writes
        // the same child property, so whichever setter runs last decides the incorrect button's
        // state.
        centerButton.CenterButton.ButtonRightEnabled = !value;
      }
    }

    /// <summary>
    /// Set / Gets if scorring is enabled.
    /// </summary>
    public bool ScorringEnabled
    {
      get { return scorringSet; }
      set
      {
        if (scorringSet == value)
          return;

        scorringSet = value;

        // Switches both center sides and both score buttons together. Afterwards
        // DisableIncorrectButton can still change the right side on its own.
        centerButton.CenterButton.ButtonRightEnabled = scorringSet;
        centerButton.CenterButton.ButtonLeftEnabled = scorringSet;
        centerButton.ScoreButton.Enabled = scorringSet;
        centerButton.ScoreButtonQS.Enabled = scorringSet;
      }
    }

    #endregion

    #region Property Event Handler

    private void OnHUDResize(object sender, EventArgs e)
    {
      // Lower arcs of the level buttons and VU meters follow the HUD width, and the level buttons'
      // upper arcs follow the black display width. At the minimum width of 748, for example, every
      // lower arc gets 748.
      levelUpDownButtonLeft.LowerArcWidth = levelUpDownButtonRight.LowerArcWidth = Width;
      levelUpDownButtonLeft.UpperArcWidth = levelUpDownButtonRight.UpperArcWidth = blackDisplay.Width;
      vUmeterLeft.LowerArcWidth = vUmeterRight.LowerArcWidth = Width;
    }

    #endregion

    #region Control Event Handler

    // levelUpDownButton

    private void OnLeftDownClick(object sender, MouseEventArgs g)
    {
      // ClickLeft on the left level button lowers channel 1 and ClickRight raises it. The right
      // button maps the same way to channel 2, as wired in InitializeComponent.
      testLogic.DecreaseIntensityChannel1();
    }

    private void OnLeftUpClick(object sender, MouseEventArgs g)
    {
      testLogic.IncreaseIntensityChannel1();
    }

    private void OnRightDownClick(object sender, MouseEventArgs g)
    {
      testLogic.DecreaseIntensityChannel2();
    }

    private void OnRightUpClick(object sender, MouseEventArgs g)
    {
      testLogic.IncreaseIntensityChannel2();
    }

    private void OnLeftMouseEnter(object sender, MouseEventArgs g)
    {
      // Entering the center of a level button turns that channel's tone switch on and leaving
      // turns it off. These four handlers are attached only while IgnoreMouseOverToneSwitch is
      // false.
      testLogic.ToneSwitchChannel1 = true;
    }

    private void OnLeftMouseLeave(object sender, MouseEventArgs g)
    {
      testLogic.ToneSwitchChannel1 = false;
    }

    private void OnRightMouseLeave(object sender, MouseEventArgs g)
    {
      testLogic.ToneSwitchChannel2 = false;
    }

    private void OnRightMouseEnter(object sender, MouseEventArgs g)
    {
      testLogic.ToneSwitchChannel2 = true;
    }

    // CenterButton Click functions

    private void OnMiddleClick(object sender, MouseEventArgs g)
    {
      // Center clicks act only in diagnostic tests. In that case the logic is cast to ToneLogic,
      // which throws InvalidCastException for any other logic type.
      if (testLogic.TestType != TestType.Diagnostic) return;

      // The left mouse button stores and the right mouse button calls NotHeard. Middle and extra
      // buttons pass through with no effect.
      if (g.Button == MouseButtons.Left)
        ((ToneLogic)testLogic).Store(true);

      if (g.Button == MouseButtons.Right)
        ((ToneLogic)testLogic).NotHeard(true);
    }

    private void OnRightMouseClick(object sender, MouseEventArgs g)
    {
      // Same dispatch as OnMiddleClick, applied to channel 2 through the center of the right level
      // button.
      if (testLogic.TestType != TestType.Diagnostic) return;

      if (g.Button == MouseButtons.Left)
        ((ToneLogic)testLogic).StoreChannel2(true);

      if (g.Button == MouseButtons.Right)
        ((ToneLogic)testLogic).NotHeardChannel2(true);
    }

    #endregion

    #region Misc

    /// <summary>
    /// Shared captions are reset first so each style starts from the same texts, and the switch
    /// then overrides the ones that differ. A value with no case keeps only these shared captions
    /// and leaves visibility unchanged.
    /// </summary>
    private void StyleChanged(DisplayStyle displayStyle)
    {
      centerButton.Style = blackDisplay.Style = displayStyle;
      blackDisplay.WordCountDescription = Resources.WordCounter;
      blackDisplay.SpeechScoreDescription = Resources.SpeechScore;
      blackDisplay.DescriptionLeftLower = Resources.HL;
      blackDisplay.DescriptionRightLower = Resources.HL;
      blackDisplay.DescriptionLeftUpper = Resources.LeftUpperDesc;
      blackDisplay.DescriptionRightUpper = Resources.RightUpperDesc;
      blackDisplay.DescriptionCenter = Resources.Frequency;
      blackDisplay.FrequencyUnit = Resources.Hz;

      // Every style change turns off the right button's store light. UpdateChannelControls
      // recomputes it on the next channel 2 output or masking change.
      levelUpDownButtonRight.DisableStoreLightCenterButton = true;

      switch (displayStyle)
      {
        case DisplayStyle.HLS:
          vUmeterLeft.Visible = vUmeterRight.Visible = true;
          blackDisplay.Title = Resources.HLS;
          // The center text is two Normal resource strings around a fixed number in parentheses,
          // giving Normal + " (382) " + Normal.
          blackDisplay.DescriptionCenter = Resources.Normal + String.Format(" ({0}) ", 382) + Resources.Normal;
          // From here on, UpdateInputOutputControlStates no longer enables controls, sets colors
          // or rewires hover handlers, for this and every later style.
          setModeStatics = true;
          break;

        case DisplayStyle.MHA:
          vUmeterLeft.Visible = vUmeterRight.Visible = true;
          blackDisplay.Title = Resources.MHA;
          blackDisplay.DescriptionCenter = "";
          // MHA and Knaster hide the center buttons, and MHA, Knaster and Weber fix channel 2's
          // output. No branch sets Visible back to true or FixedOutput back to false, so both
          // remain after switching to another style.
          centerButton.Visible = false;
          inputOutputControlChannel2.FixedOutput = true;
          // MHA labels both lower captions SPL regardless of the channels' level mode, until a
          // level-mode event rewrites them.
          blackDisplay.DescriptionLeftLower = Resource.textSPL;
          blackDisplay.DescriptionRightLower = Resource.textSPL;
          break;

        case DisplayStyle.Knaster:
          vUmeterLeft.Visible = vUmeterRight.Visible = true;
          blackDisplay.Title = Resources.Knaster;
          blackDisplay.DescriptionCenter = Resource.textKnasterGainResult;
          centerButton.Visible = false;
          inputOutputControlChannel2.FixedOutput = true;
          break;

        case DisplayStyle.QuickSin:
          vUmeterLeft.Visible = vUmeterRight.Visible = true;
          // QuickSIN blanks the word count and score captions and shows the SNR caption, in dB, at
          // the center.
          blackDisplay.WordCountDescription = "";
          blackDisplay.SpeechScoreDescription = "";
          blackDisplay.DescriptionCenter = Resource.textSNR + " (dB)";
          blackDisplay.Title = Resource.textQuickSinScore;
          break;

        case DisplayStyle.MLD:
          vUmeterLeft.Visible = vUmeterRight.Visible = false;
          blackDisplay.Title = Resources.MLD;
          break;

        case DisplayStyle.SISI:
          vUmeterLeft.Visible = vUmeterRight.Visible = false;
          blackDisplay.Title = Resources.SISI;
          break;

        case DisplayStyle.SpeechMode1:
          vUmeterLeft.Visible = vUmeterRight.Visible = true;
          // The two speech styles differ only in the center caption, correct/incorrect text for
          // mode 1 and score text for mode 2. Both clear the title.
          blackDisplay.WordCountDescription = Resources.WordCounter;
          blackDisplay.SpeechScoreDescription = Resources.SpeechScore;
          blackDisplay.DescriptionCenter = Resources.CorrectIncorrect;
          blackDisplay.Title = "";
          break;

        case DisplayStyle.SpeechMode2:
          vUmeterLeft.Visible = vUmeterRight.Visible = true;
          blackDisplay.WordCountDescription = Resources.WordCounter;
          blackDisplay.SpeechScoreDescription = Resources.SpeechScore;
          blackDisplay.DescriptionCenter = Resources.ScoreDesc;
          blackDisplay.Title = "";
          break;

        case DisplayStyle.Tone:
          vUmeterLeft.Visible = vUmeterRight.Visible = false;
          blackDisplay.Title = Resources.Tone;
          break;

        case DisplayStyle.Weber:
          vUmeterLeft.Visible = vUmeterRight.Visible = false;
          blackDisplay.Title = Resources.Weber;
          inputOutputControlChannel2.FixedOutput = true;
          break;

        default:
          break;
      }
    }

    /// <summary>
    /// Gets or sets the center description of the black display.
    /// </summary>
    public string DescriptionCenter
    {
      // StyleChanged overwrites this on every call, so set it after Style.
      get { return blackDisplay.DescriptionCenter; }
      set { blackDisplay.DescriptionCenter = value; }
    }

    /// <summary>
    /// Gets or sets if the QuickSIN test is aided.
    /// </summary>
    public bool QuickSinAided
    {
      get { return blackDisplay.QuickSinAided; }
      set { blackDisplay.QuickSinAided = value; }
    }

    /// <summary>
    /// Removes the "Change to reference level by mouse over" handlers of the level buttons,
    /// and attaches them again if the mouse over tone switch is not ignored.
    /// </summary>
    /// <param name="enable">True if the mouse over tone switch is ignored (handlers removed), false to attach the handlers.</param>
    private void SetMouseHandlerIgnoreMouseOverToneswitch(bool enable)
    {
      if (enable)
      {
        levelUpDownButtonRight.MouseEnterCenter -= OnRightMouseEnter;
        levelUpDownButtonLeft.MouseEnterCenter -= OnLeftMouseEnter;

        levelUpDownButtonRight.MouseLeaveCenter -= OnRightMouseLeave;
        levelUpDownButtonLeft.MouseLeaveCenter -= OnLeftMouseLeave;
      }
      else
      {
        // Detaching before attaching keeps at most one subscription per handler, since removing a
        // delegate that is not attached does nothing.
        levelUpDownButtonRight.MouseEnterCenter -= OnRightMouseEnter;
        levelUpDownButtonLeft.MouseEnterCenter -= OnLeftMouseEnter;

        levelUpDownButtonRight.MouseLeaveCenter -= OnRightMouseLeave;
        levelUpDownButtonLeft.MouseLeaveCenter -= OnLeftMouseLeave;

        levelUpDownButtonRight.MouseEnterCenter += OnRightMouseEnter;
        levelUpDownButtonLeft.MouseEnterCenter += OnLeftMouseEnter;

        levelUpDownButtonRight.MouseLeaveCenter += OnRightMouseLeave;
        levelUpDownButtonLeft.MouseLeaveCenter += OnLeftMouseLeave;
      }
    }

    /// <summary>
    /// Maps the ear side of channel 1's output to leftColor. Left gives red and Right gives blue,
    /// both at alpha 50 of 255; Undefined and Both give no tint; any other value throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private void SetColor(OutputChannel outputChannel)
    {
      switch (outputChannel.GetEarSide())
      {
        case EarSide.Undefined:
          leftColor = Color.Transparent;
          break;

        case EarSide.Left:
          leftColor = Color.FromArgb(50, Colors.Red);
          break;

        case EarSide.Right:
          leftColor = Color.FromArgb(50, Colors.Blue);
          break;

        case EarSide.Both:
          leftColor = Color.Transparent;
          break;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    /// <summary>
    /// Same mapping as SetColor, written to rightColor for channel 2.
    /// </summary>
    private void SetColorChannel2(OutputChannel outputChannel)
    {
      switch (outputChannel.GetEarSide())
      {
        case EarSide.Undefined:
          rightColor = Color.Transparent;
          break;

        case EarSide.Left:
          rightColor = Color.FromArgb(50, Colors.Red);
          break;

        case EarSide.Right:
          rightColor = Color.FromArgb(50, Colors.Blue);
          break;

        case EarSide.Both:
          rightColor = Color.Transparent;
          break;

        default:
          throw new ArgumentOutOfRangeException();
      }
    }

    private void UpdateChannelControls()
    {
      // The right button's store light is disabled while channel 2 masks or its output is Off. For
      // example, masking false with output Off still disables it.
      levelUpDownButtonRight.DisableStoreLightCenterButton = testLogic.IsChannel2Masking || testLogic.OutputChannel2 == OutputChannel.Off;
    }

    private void UpdateInputOutputControlStates()
    {
      // Re-posts itself to the UI thread and returns, so a caller on another thread sees no change
      // yet when this call returns.
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(UpdateInputOutputControlStates));
        return;
      }

      if (setModeStatics) return;

      // Reapplies the hover handlers from the current flag, so a false value set before Initialize
      // takes effect here.
      SetMouseHandlerIgnoreMouseOverToneswitch(ignoreMouseOverToneSwitch);

      SetColor(testLogic.OutputChannel1);
      SetColorChannel2(testLogic.OutputChannel2);

      // enable controls
      InputOutputChannel1Enabled = InputOutputChannel2Enabled = true;

      // The level, center and display controls are enabled unconditionally, matching the I/O
      // controls enabled just above through their null-guarded properties.
      levelUpDownButtonLeft.Enabled = levelUpDownButtonRight.Enabled = true;
      centerButton.Enabled = true;
      blackDisplay.Enabled = true;
      // Repaints so the newly computed tint colors show.
      Invalidate();
    }

    /// <summary>
    /// This and the following handlers capture their argument in a closure and, when raised off the
    /// UI thread, re-enter themselves there through BeginInvoke.
    /// </summary>
    private void OnTestLogicPatientResponseChanged(PatientResponse patientResponse)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => OnTestLogicPatientResponseChanged(patientResponse)));
        return;
      }

      blackDisplay.Response = patientResponse;
    }

    /// <summary>
    /// Only the left tint changes for channel 1; the displayed level is left as is.
    /// </summary>
    private void OnTestLogicOutputChannel1Changed(OutputChannel outputChannel)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => OnTestLogicOutputChannel1Changed(outputChannel)));
        return;
      }

      SetColor(outputChannel);
      Invalidate();
    }

    /// <summary>
    /// Reads IntensityChannel2 from the logic when it runs, which after a BeginInvoke may be newer
    /// than when the event fired. It writes int.MinValue instead of the level while the output is
    /// Off.
    /// </summary>
    private void OnTestLogicOutputChannel2Changed(OutputChannel outputChannel)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => OnTestLogicOutputChannel2Changed(outputChannel)));
        return;
      }

      // Channel 2 display changes if output channel is off
      blackDisplay.LevelRight = outputChannel == OutputChannel.Off ? int.MinValue : testLogic.IntensityChannel2;

      SetColorChannel2(outputChannel);
      // Runs after the color update so the store light follows the new output value.
      UpdateChannelControls();
      Invalidate();
    }

    private void OnTestLogicSoundChannel2Changed(bool on)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => OnTestLogicSoundChannel2Changed(on)));
        return;
      }
      // The right level button is highlighted while channel 2's sound is on, and the left button
      // follows channel 1 in the same way below.
      levelUpDownButtonRight.Highlight = on;
    }

    private void OnTestLogicSoundChannel1Changed(bool on)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => OnTestLogicSoundChannel1Changed(on)));
        return;
      }
      levelUpDownButtonLeft.Highlight = on;
    }

    private void OnTestLogicIntensityChannel2Changed(int intensity)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => OnTestLogicIntensityChannel2Changed(intensity)));
        return;
      }

      // Checks the current channel 2 output, so an intensity change while Off keeps int.MinValue
      // displayed, matching OnTestLogicOutputChannel2Changed.
      blackDisplay.LevelRight = testLogic.OutputChannel2 == OutputChannel.Off ? int.MinValue : intensity;
    }

    private void OnTestLogicIntensityChannel1Changed(int intensity)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => OnTestLogicIntensityChannel1Changed(intensity)));
        return;
      }

      // Channel 1 has no Off check and always shows the raw intensity.
      blackDisplay.LevelLeft = intensity;

    }

    private void OnTestLogicIsMaskingChannel2Changed(bool isMasking)
    {
      if (InvokeRequired)
      {
        BeginInvoke(new MethodInvoker(() => OnTestLogicIsMaskingChannel2Changed(isMasking)));
        return;
      }

      // Masking affects only the store light, which is recomputed together with the channel 2
      // output state.
      UpdateChannelControls();
    }

    #endregion

    #region overridden members

    /// <summary>
    /// Fills the client area with a path gradient whose eight points run along the top and bottom
    /// edges, with a 20-pixel gap around the horizontal center.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      using (var myPath = new GraphicsPath())
      {
        // At the minimum size of 748 by 230, the x coordinates are 0, 364, 384 and 748 on both
        // edges, since 748/2.0 - 10 = 364 and 748/2.0 + 10 = 384.
        myPath.AddLines(new[]
                           {
                             new Point(0, 0),
                             new Point((int) (ClientRectangle.Width/2.0 - 10), 0),
                             new Point((int) (ClientRectangle.Width/2.0 + 10), 0),
                             new Point(ClientRectangle.Width, 0),
                             new Point(ClientRectangle.Width, ClientRectangle.Height),
                             new Point((int) (ClientRectangle.Width/2.0 + 10), ClientRectangle.Height),
                             new Point((int) (ClientRectangle.Width/2.0 - 10), ClientRectangle.Height),
                             new Point(0, ClientRectangle.Height)
                           });

        using (var myBrush = new PathGradientBrush(myPath))
        {
          Color tC = Color.Transparent;
          // One surround color per path point, in order. The two top-left points take leftColor,
          // the two top-right points rightColor and the four bottom points are transparent, so
          // each tint fades downward and blends across the top gap.
          myBrush.SurroundColors = new[] { leftColor, leftColor, rightColor, rightColor, tC, tC, tC, tC };

          myBrush.CenterColor = Color.Transparent;

          // A transparent center 20 pixels above the bottom edge, at 374, 210 for a 748 by 230
          // control, draws the fade toward the lower middle.
          myBrush.CenterPoint =
            new PointF((float)(ClientRectangle.Width / 2.0), ClientRectangle.Height - 20);

          e.Graphics.FillRectangle(myBrush, ClientRectangle); // draw control
        }
      }
    }

    /// <summary>
    /// Disposes the designer container when it exists; the base disposal then handles the child
    /// controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion

    #region Windows Forms Designer generated code

    /// <summary>
    /// Never assigned in InitializeComponent, so it stays null and Dispose skips it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Child controls created in InitializeComponent. Most HUD properties and handlers read or
    /// write these directly.
    /// </summary>
    private ZALNERO.AUD.AUDHUD.BlackDisplay blackDisplay;
    private ZALNERO.AUD.AUDHUD.LevelUpDownButton levelUpDownButtonRight;
    private ZALNERO.AUD.AUDHUD.LevelUpDownButton levelUpDownButtonLeft;
    private ZALNERO.AUD.AUDHUD.ArcPanel arcPanel1;
    private ZenveNo.UI.TableLayoutPanel tableLayoutPanel1;
    private ZALNERO.AUD.AUDHUD.CenterButtons centerButton;
    private ZALNERO.AUD.AUDHUD.VUmeter vUmeterLeft;
    private ZALNERO.AUD.AUDHUD.VUmeter vUmeterRight;
    private ZenveNo.UI.Label label3;
    private ZenveNo.UI.Label label4;
    private ZALNERO.AUD.AUDHUD.InputOutputControl.InputOutputControlCh1 inputOutputControlChannel1;
    private ZALNERO.AUD.AUDHUD.InputOutputControl.InputOutputControlCh2 inputOutputControlChannel2;

    /// <summary>
    /// Places children by (column, row): the I/O controls in columns 0 and 5 over three rows, the
    /// labels in row 0, the black display across columns 1 to 4 of row 1, the level buttons in
    /// columns 1 and 4 of row 2 over two rows, the center buttons between them over two columns,
    /// and the VU meters in row 3. Only the Click events are wired here, and hover handlers come
    /// from SetMouseHandlerIgnoreMouseOverToneswitch.
    /// </summary>
    private void InitializeComponent()
    {
      var resources = new System.ComponentModel.ComponentResourceManager(typeof(HeadUpDisplay));
      this.arcPanel1 = new ZALNERO.AUD.AUDHUD.ArcPanel();
      this.tableLayoutPanel1 = new ZenveNo.UI.TableLayoutPanel();
      this.label4 = new ZenveNo.UI.Label();
      this.vUmeterRight = new ZALNERO.AUD.AUDHUD.VUmeter();
      this.blackDisplay = new ZALNERO.AUD.AUDHUD.BlackDisplay();
      this.levelUpDownButtonRight = new ZALNERO.AUD.AUDHUD.LevelUpDownButton();
      this.levelUpDownButtonLeft = new ZALNERO.AUD.AUDHUD.LevelUpDownButton();
      this.centerButton = new ZALNERO.AUD.AUDHUD.CenterButtons();
      this.vUmeterLeft = new ZALNERO.AUD.AUDHUD.VUmeter();
      this.label3 = new ZenveNo.UI.Label();
      this.inputOutputControlChannel1 = new ZALNERO.AUD.AUDHUD.InputOutputControl.InputOutputControlCh1();
      this.inputOutputControlChannel2 = new ZALNERO.AUD.AUDHUD.InputOutputControl.InputOutputControlCh2();
      this.arcPanel1.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // arcPanel1
      // 
      this.arcPanel1.BackColor = System.Drawing.Color.Transparent;
      this.arcPanel1.Controls.Add(this.tableLayoutPanel1);
      resources.ApplyResources(this.arcPanel1, "arcPanel1");
      this.arcPanel1.Name = "arcPanel1";
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.label4, 4, 0);
      this.tableLayoutPanel1.Controls.Add(this.vUmeterRight, 5, 3);
      this.tableLayoutPanel1.Controls.Add(this.blackDisplay, 1, 1);
      this.tableLayoutPanel1.Controls.Add(this.levelUpDownButtonRight, 4, 2);
      this.tableLayoutPanel1.Controls.Add(this.levelUpDownButtonLeft, 1, 2);
      this.tableLayoutPanel1.Controls.Add(this.centerButton, 2, 2);
      this.tableLayoutPanel1.Controls.Add(this.vUmeterLeft, 0, 3);
      this.tableLayoutPanel1.Controls.Add(this.label3, 1, 0);
      this.tableLayoutPanel1.Controls.Add(this.inputOutputControlChannel1, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.inputOutputControlChannel2, 5, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // label4
      // 
      resources.ApplyResources(this.label4, "label4");
      this.label4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
      this.label4.BorderWidth = 1F;
      this.label4.ForeColor = System.Drawing.Color.Teal;
      this.label4.Name = "label4";
      this.label4.PaintType = ZenveNo.UI.Label.PaintTypes.Range;
      this.label4.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
      this.label4.SubIndicatorItem01 = true;
      this.label4.SubText = "";
      this.label4.SubTextColor = System.Drawing.Color.DarkGray;
      // 
      // vUmeterRight
      // 
      resources.ApplyResources(this.vUmeterRight, "vUmeterRight");
      this.vUmeterRight.Max = 3D;
      this.vUmeterRight.Min = -20D;
      this.vUmeterRight.Name = "vUmeterRight";
      this.vUmeterRight.Position = ZALNERO.AUD.AUDHUD.VUmeter.ControlPosition.Right;
      this.vUmeterRight.ReferenceValue = 0D;
      this.vUmeterRight.Value = -20D;
      // 
      // blackDisplay
      // 
      this.blackDisplay.BackColor = System.Drawing.Color.Transparent;
      this.tableLayoutPanel1.SetColumnSpan(this.blackDisplay, 4);
      resources.ApplyResources(this.blackDisplay, "blackDisplay");
      this.blackDisplay.Frequency = 1000;
      this.blackDisplay.LevelLeft = 30;
      this.blackDisplay.Name = "blackDisplay";
      this.blackDisplay.QuickSinAided = false;
      this.blackDisplay.Style = ZALNERO.AUD.AUDHUD.DisplayStyle.SpeechMode1;
      this.blackDisplay.Title = null;
      this.blackDisplay.WordCount = 0;
      // 
      // levelUpDownButtonRight
      // 
      this.levelUpDownButtonRight.Active = ZALNERO.AUD.AUDHUD.LevelUpDownButton.State.None;
      resources.ApplyResources(this.levelUpDownButtonRight, "levelUpDownButtonRight");
      this.levelUpDownButtonRight.BackColor = System.Drawing.Color.Transparent;
      this.levelUpDownButtonRight.Name = "levelUpDownButtonRight";
      this.levelUpDownButtonRight.Position = ZALNERO.AUD.AUDHUD.LevelUpDownButton.ButtonPosition.Right;
      this.levelUpDownButtonRight.ReverseArrows = true;
      this.tableLayoutPanel1.SetRowSpan(this.levelUpDownButtonRight, 2);
      this.levelUpDownButtonRight.ClickCenter += new System.Windows.Forms.MouseEventHandler(this.OnRightMouseClick);
      this.levelUpDownButtonRight.ClickLeft += new System.Windows.Forms.MouseEventHandler(this.OnRightDownClick);
      this.levelUpDownButtonRight.ClickRight += new System.Windows.Forms.MouseEventHandler(this.OnRightUpClick);
      // 
      // levelUpDownButtonLeft
      // 
      this.levelUpDownButtonLeft.Active = ZALNERO.AUD.AUDHUD.LevelUpDownButton.State.None;
      this.levelUpDownButtonLeft.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.levelUpDownButtonLeft, "levelUpDownButtonLeft");
      this.levelUpDownButtonLeft.Name = "levelUpDownButtonLeft";
      this.levelUpDownButtonLeft.ReverseArrows = true;
      this.tableLayoutPanel1.SetRowSpan(this.levelUpDownButtonLeft, 2);
      this.levelUpDownButtonLeft.ClickCenter += new System.Windows.Forms.MouseEventHandler(this.OnMiddleClick);
      this.levelUpDownButtonLeft.ClickLeft += new System.Windows.Forms.MouseEventHandler(this.OnLeftDownClick);
      this.levelUpDownButtonLeft.ClickRight += new System.Windows.Forms.MouseEventHandler(this.OnLeftUpClick);
      // 
      // centerButton
      // 
      resources.ApplyResources(this.centerButton, "centerButton");
      this.centerButton.BackColor = System.Drawing.Color.Transparent;
      this.tableLayoutPanel1.SetColumnSpan(this.centerButton, 2);
      this.centerButton.Name = "centerButton";
      this.tableLayoutPanel1.SetRowSpan(this.centerButton, 2);
      // 
      // vUmeterLeft
      // 
      resources.ApplyResources(this.vUmeterLeft, "vUmeterLeft");
      this.vUmeterLeft.LowerArcHeightOffset = 11;
      this.vUmeterLeft.Max = 3D;
      this.vUmeterLeft.Min = -20D;
      this.vUmeterLeft.Name = "vUmeterLeft";
      this.vUmeterLeft.ReferenceValue = 0D;
      this.vUmeterLeft.Value = -20D;
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
      this.label3.BorderWidth = 1F;
      this.label3.ForeColor = System.Drawing.Color.Teal;
      this.label3.Name = "label3";
      this.label3.PaintType = ZenveNo.UI.Label.PaintTypes.Range;
      this.label3.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
      this.label3.SubIndicatorItem01 = true;
      this.label3.SubText = "";
      this.label3.SubTextColor = System.Drawing.Color.DarkGray;
      // 
      // inputOutputControlChannel1
      // 
      this.inputOutputControlChannel1.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.inputOutputControlChannel1, "inputOutputControlChannel1");
      this.inputOutputControlChannel1.Name = "inputOutputControlChannel1";
      this.tableLayoutPanel1.SetRowSpan(this.inputOutputControlChannel1, 3);
      // 
      // inputOutputControlChannel2
      // 
      this.inputOutputControlChannel2.FixedOutput = false;
      resources.ApplyResources(this.inputOutputControlChannel2, "inputOutputControlChannel2");
      this.inputOutputControlChannel2.Name = "inputOutputControlChannel2";
      this.tableLayoutPanel1.SetRowSpan(this.inputOutputControlChannel2, 3);
      // 
      // HeadUpDisplay
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.arcPanel1);
      resources.ApplyResources(this, "$this");
      this.MinimumSize = new System.Drawing.Size(748, 230);
      this.Name = "HeadUpDisplay";
      this.arcPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion
  }
}
