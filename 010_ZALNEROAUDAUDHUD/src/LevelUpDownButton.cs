/*
 * Paints and handles input for a three-part control: a left arrow zone, a right arrow zone and a
 * curved centre button, all drawn by the control itself with transparency. refreshMeasurements
 * computes the rectangles and paths whenever the size, Position or arc widths change, and the
 * paint and mouse handlers only read them. The mouse handlers update hover and press flags, raise
 * the click and centre enter/leave events, and then invalidate so OnPaint redraws the layers in a
 * fixed order. The Active property writes the same two press flags the mouse uses, so an outside
 * state and a click share one centre look.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZenveNo.UI;

namespace ZALNERO.AUD.AUDHUD
{
    [System.Runtime.InteropServices.ComVisible(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDispatch), System.ComponentModel.Designer(typeof(HorizontalSizeDesigner))]
    public class LevelUpDownButton : Control
    {
        #region Enums

        /// <summary>
        /// Chooses how the control sits under the wide upper and lower arcs, which
        /// refreshMeasurements turns into different offsets for the curves.
        /// </summary>
        public enum ButtonPosition
        {
            Left,
            Right
        }

        /// <summary>
        /// Each value maps onto the two centre press flags in the Active setter: Store sets the
        /// left one, StoreNoResponse the right one, and None clears both.
        /// </summary>
        public enum State
        {
            None,
            Store,
            StoreNoResponse
        }

        #endregion Enums

        #region ACTIONS

        static readonly Color DevicePanelBackDrawColor = Color.FromArgb(210, 225, 228);
        static readonly Color DevicePanelBackDrawColorDark = Color.FromArgb(170, 197, 203);
        /// <summary>
        /// _normalColor is the default text colour and the plain highlight glow, _selectedColor is
        /// the glow for a left press and _activeHightlightColor the glow for a right press.
        /// </summary>
        static readonly Color _normalColor = Color.FromArgb(141, 255, 255);
        static readonly Color _selectedColor = Color.FromArgb(255, 255, 128);
        static readonly Color _activeHightlightColor = System.Drawing.Color.Orange;
        static readonly Color _ActiveColor = Color.FromArgb(79, 159, 170);
        static readonly Color _ActiveColorLight = Color.FromArgb(56, 120, 135);
        static readonly Color _devicePanelBackDrawColorBorder = Color.FromArgb(80, 255, 255, 255);
        static readonly Color _devicePanelBackDrawColorBorderDark = Color.FromArgb(60, 0, 0, 0);

        /// <summary>
        /// The click events are raised from OnMouseUp, in the order left, right, centre, before the
        /// press flags are cleared.
        /// </summary>
        [System.ComponentModel.Category("Action")]
        public event MouseEventHandler? ClickCenter;
        [System.ComponentModel.Category("Action")]
        public event MouseEventHandler? ClickLeft;
        [System.ComponentModel.Category("Action")]
        public event MouseEventHandler? ClickRight;

        /// <summary>
        /// These fire only when the pointer crosses the centre shape's edge, not on every move, and
        /// are suppressed while DisableCenterButton is set.
        /// </summary>
        [System.ComponentModel.Category("Mouse")]
        public event MouseEventHandler? MouseEnterCenter;
        [System.ComponentModel.Category("Mouse")]
        public event MouseEventHandler? MouseLeaveCenter;

        #endregion ACTIONS

        #region Fields

        /// <summary>
        /// _state is only written through Active, and the press flags below can change without it,
        /// because OnMouseDown and OnMouseUp write those flags directly.
        /// </summary>
        State _state = State.None;
        Rectangle _arrowUp;
        Rectangle _arrowDown;
        bool _leftButtonPressed;
        bool _rightButtonPressed;
        /// <summary>
        /// The _mouseOver* flags track hover and the _mouseDown* flags track a left press that
        /// started over an arrow zone; drawArrows reads both to colour the arrows.
        /// </summary>
        bool _mouseOverCenter;
        /// <summary>
        /// The three paths are rebuilt from scratch by refreshMeasurements, and OnMouseMove and the
        /// draw methods use them for hit testing and filling.
        /// </summary>
        GraphicsPath? _centerPath;
        Rectangle _centerButton;
        Rectangle _leftButton;
        bool _mouseOverLeft, _mouseOverRight, _mouseDownLeft, _mouseDownRight;
        GraphicsPath? _leftPath;
        Rectangle _rightButton;
        GraphicsPath? _rightPath;
        bool _highlight;
        /// <summary>
        /// Extra depth, below the control's bottom edge, at which the lower curve's end points sit;
        /// only the Right position recomputes it.
        /// </summary>
        int _controlHeight = 10;
        /// <summary>
        /// Horizontal shift that moves the lower arc left so its width spans past the control; 165
        /// is what the Left formula gives for the default widths, (750 - 420) / 2.
        /// </summary>
        int _lowerStartPoint = 165;
        int _lowerArcWidth = 750;
        int _upperArcWidth = 420;
        /// <summary>
        /// Left is the default, which keeps the upper arc starting at x = 0 with no shift.
        /// </summary>
        ButtonPosition _position = ButtonPosition.Left;
        bool _reverseArrow;
        /// <summary>
        /// Rounded clip built from the client rectangle, used to cut the side buttons' fills to the
        /// control's outline.
        /// </summary>
        GraphicsPath? clipPath;
        /// <summary>
        /// Horizontal shift of the upper arc, zero in the Left position and Width less the upper
        /// arc width in the Right position.
        /// </summary>
        int _topOffset;

        bool _disableCenterButton;
        bool _disableStoreLightCenterButton;
        bool _disableCenterHightlight;

        #endregion

        #region Properties

        [System.ComponentModel.DefaultValue(typeof(Font), "Tahoma, 10.5 pt")]
        public new Font Font
        {
            get => base.Font;
            set => base.Font = value;
        }

        [System.ComponentModel.DefaultValue(typeof(Color), "141,255,255")]
        public new Color ForeColor
        {
            get => base.ForeColor;
            set => base.ForeColor = value;
        }

        /// <summary>
        /// Set or get the property Position
        /// </summary>
        [System.ComponentModel.Browsable(true),System.ComponentModel.DefaultValue(ButtonPosition.Left),System.ComponentModel.Category("Layout")]
        public ButtonPosition Position
        {
            get => _position;
            // Position changes the arc offsets, so the geometry must be rebuilt before the repaint
            // is requested.
            set
            {
                _position = value;
                refreshMeasurements();
                this.Invalidate();
            }
        }

        /// <summary>
        /// Para que se situe arriba del lower size width que al estar centrado empieza por lowerStart.
        /// El upperWidth es en el que empieza por offX
        /// 0________________offX__##################__##########__________________________w
        /// </summary>
        [System.ComponentModel.Browsable(true),System.ComponentModel.DefaultValue(420),System.ComponentModel.Category("Layout")]
        public int UpperArcWidth
        {
            get => _upperArcWidth;
            // Arc widths feed the curve points, so they also need a rebuild and not just a
            // repaint.
            set
            {
                _upperArcWidth = value;
                refreshMeasurements();
                this.Invalidate();
            }
        }

        /// <summary>
        ///  El lower size width es el que comienza en el center
        /// 0_______lowerStart__^̂^̂^̂^̂^_______________________w
        /// </summary>
        [System.ComponentModel.Browsable(true),System.ComponentModel.DefaultValue(750),System.ComponentModel.Category("Layout")]
        public int LowerArcWidth
        {
            get => _lowerArcWidth;
            set
            {
                _lowerArcWidth = value;
                refreshMeasurements();
                this.Invalidate();
            }
        }

        /// <summary>
        /// The size of the control
        /// </summary>
        [System.ComponentModel.Browsable(true),System.ComponentModel.Description("The size of the control"),System.ComponentModel.DefaultValue(typeof(Size), "150, 70"),System.ComponentModel.Category("Layout")]
        public new Size Size
        {
            get => base.Size;
            set => base.Size = value;
        }

        /// <summary>
        /// Set or get the property Highlight
        /// </summary>
        [System.ComponentModel.Description("Set or get the property Highlight"), System.ComponentModel.Browsable(true), System.ComponentModel.DefaultValue(false), System.ComponentModel.Category("Data")]
        public bool Highlight
        {
            get => _highlight;
            // Highlight only changes colours, so a repaint is enough and the geometry stays as it
            // is.
            set
            {
                _highlight = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Set or get the property Active
        /// </summary>
        [System.ComponentModel.Browsable(true),System.ComponentModel.DefaultValue(false), System.ComponentModel.Description("Set or get the property Active"),System.ComponentModel.Category("Data")]
        public State Active
        {
            get => _state;
            // The switch below overwrites both press flags, so setting Active also cancels any
            // press the mouse has started.
            set
            {
                _state = value;
                switch (_state)
                {
                    case State.Store:
                        _leftButtonPressed = true;
                        _rightButtonPressed = false;
                        break;
                    case State.StoreNoResponse:
                        _leftButtonPressed = false;
                        _rightButtonPressed = true;
                        break;
                    case State.None:
                    default:
                        _leftButtonPressed = false;
                        _rightButtonPressed = false;
                        break;
                }
                this.Invalidate();
            }
        }

        /// <summary>
        /// Set or get the property ReverseArrows
        /// </summary>
        [System.ComponentModel.Browsable(true),System.ComponentModel.DefaultValue(false), System.ComponentModel.Description("Set or get the property ReverseArrows"),System.ComponentModel.Category("Layout")]
        public bool ReverseArrows
        {
            get => _reverseArrow;
            set
            {
                _reverseArrow = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// Set or get the property DisableCenterButton
        /// </summary>
        [System.ComponentModel.Browsable(true),System.ComponentModel.DefaultValue(false), System.ComponentModel.Description("Set or get the property DisableCenterButton"),System.ComponentModel.Category("Layout")]
        public bool DisableCenterButton
        {
            get => _disableCenterButton;
            set
            {
                _disableCenterButton = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Set or get the property DisableStoreLightButton
        /// </summary>
        [System.ComponentModel.Browsable(true),System.ComponentModel.DefaultValue(false), System.ComponentModel.Description("Set or get the property DisableStoreLightButton"),System.ComponentModel.Category("Layout")]
        public bool DisableStoreLightCenterButton
        {
            get => _disableStoreLightCenterButton;
            set
            {
                _disableStoreLightCenterButton = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Set or get the property DisableHightlight
        /// </summary>
        [System.ComponentModel.Browsable(true),System.ComponentModel.DefaultValue(false), System.ComponentModel.Description("Set or get the property DisableHightlight"),System.ComponentModel.Category("Layout")]
        public bool DisableHighlight
        {
            get => _disableCenterHightlight;
            set
            {
                _disableCenterHightlight = value;
                Invalidate();
            }
        }

        #endregion Properties

        #region Contructor

        /// <summary>
        /// The styles must be set before InitializeComponent, because assigning a transparent
        /// BackColor there needs SupportsTransparentBackColor already on; without it WinForms
        /// rejects the transparent colour.
        /// </summary>
        public LevelUpDownButton()
        {
            // ResizeRedraw repaints on every size change, and double buffering with all painting
            // in WM_PAINT keeps the layered drawing from flickering.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ContainerControl, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();
        }

        /// <summary>
        /// Changing Width and Height here goes through OnResize, so refreshMeasurements has built
        /// all rectangles and paths by the end of construction, before any paint or mouse event can
        /// read them.
        /// </summary>
        void InitializeComponent()
        {
            Text = ZALNERO.AUD.AUDHUD.Properties.Resources.LevelUpDownButton_InitializeComponent_Stimuli;
            this.Width = 150;
            this.Height = 70;
            this.Font = new Font(ZALNERO.AUD.AUDHUD.Properties.Resources.LevelUpDownButton_InitializeComponent_Tahoma, 10.5F);
            this.ForeColor = _normalColor;
            this.BackColor = Color.Transparent;
        }

        #endregion

        #region Override

        /// <summary>
        /// Measurements are refreshed before base.OnResize so the repaint that ResizeRedraw asks
        /// for already uses the new geometry.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            refreshMeasurements();
            base.OnResize(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The previous centre hover is kept so the enter and leave events fire only on a
            // change, not on each move.
            bool mouseOverCenterPrev = _mouseOverCenter;
            _mouseOverLeft = _leftButton.Contains(e.Location);
            _mouseOverRight = _rightButton.Contains(e.Location);
            // The rectangle test is a cheap first check, and the path test then limits hover to
            // the curved centre shape inside it.
            _mouseOverCenter = _centerButton.Contains(e.Location) && Shapes.PointInPolygon(e.Location, _centerPath);
            // Hover state is still tracked when the centre is disabled; only the events are held
            // back.
            if (!_disableCenterButton)
            {
                if (mouseOverCenterPrev != _mouseOverCenter && _mouseOverCenter)
                    MouseEnterCenter?.Invoke(this, e);
                else if (mouseOverCenterPrev != _mouseOverCenter && !_mouseOverCenter)
                    MouseLeaveCenter?.Invoke(this, e);
            }
            base.OnMouseMove(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only a left press arms the arrow zones; a press over an arrow sets its _mouseDown
            // flag, which drawArrows shows in dark orange.
            if (e.Button == MouseButtons.Left)
            {
                _mouseDownLeft = _leftButton.Contains(e.Location);
                _mouseDownRight = _rightButton.Contains(e.Location);
                // The centre press uses the rectangle only, not the curved path, so a press
                // anywhere between the two arrow zones counts.
                _leftButtonPressed = _centerButton.Contains(e.Location);
            }
            // A right-button press on the centre sets the right flag, which shows as the orange
            // glow and also raises ClickCenter on release.
            if (e.Button == MouseButtons.Right)
            {
                _rightButtonPressed = _centerButton.Contains(e.Location);
            }
            base.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Events follow from where the press began, with no check of where the button is
            // released.
            if (_mouseDownLeft)
                ClickLeft?.Invoke(this, e);
            if (_mouseDownRight)
                ClickRight?.Invoke(this, e);
            // Either centre flag raises one ClickCenter; this includes flags set by Active, not
            // only by a press.
            if (_leftButtonPressed || _rightButtonPressed)
            {
                if (!_disableCenterButton)
                    ClickCenter?.Invoke(this, e);
            }
            // All press flags are cleared after the events, so any Store look set through Active
            // ends at the next mouse up while Active still returns the old value.
            _mouseDownLeft = _mouseDownRight = _leftButtonPressed = _rightButtonPressed = false;
            base.OnMouseUp(e);
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // A leave event with an empty MouseEventArgs at (0, 0) is raised so listeners see the
            // centre exit even when the pointer leaves the whole control.
            if (_mouseOverCenter)
                MouseLeaveCenter?.Invoke(this, new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
            _mouseOverLeft = _mouseOverRight = _mouseOverCenter = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        /// <summary>
        /// Layers are drawn back to front: side and centre fills, then arrows, then text, then the
        /// gloss over the top half.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics pg = pevent.Graphics;
            pg.SmoothingMode = SmoothingMode.AntiAlias;
            // The background is painted here, with anti-aliasing already on, because the
            // OnPaintBackground override below is empty and the normal background pass does
            // nothing.
            base.OnPaintBackground(pevent);
            drawLeftBack(pg);
            drawCenterBack(pg);
            drawRightBack(pg);
            drawArrows(pg);
            drawText(pg);
            drawGloss(pg);
        }

        /// <summary>
        /// Left empty on purpose so the background is drawn only once, from OnPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Skipped while the rectangle is empty, which is how it stays until refreshMeasurements
        /// first runs.
        /// </summary>
        void drawLeftBack(Graphics pg)
        {
            if (_leftButton.IsEmpty)
                return;
            // The fill is clipped to the left zone and then intersected with the rounded clip, so
            // the path is painted only inside the zone and within the control's outline.
            pg.SetClip(_leftButton);
            pg.SetClip(clipPath, CombineMode.Intersect);
            using (LinearGradientBrush brush = new LinearGradientBrush(_leftButton, DevicePanelBackDrawColor, DevicePanelBackDrawColorDark, LinearGradientMode.Vertical))
                pg.FillPath(brush, _leftPath);
            using (Pen pen = new Pen(new LinearGradientBrush(_leftButton, DevicePanelBackDrawColorDark, DevicePanelBackDrawColor, LinearGradientMode.Vertical)))
                pg.DrawPath(pen, _leftPath);
            // The divider at x = 34 is clipped to the path so it follows the curved top and
            // bottom.
            pg.SetClip(_leftPath);
            using (Pen pen = new Pen(Color.FromArgb(100, 0, 0, 0), 1))
                pg.DrawLine(pen, 34, 0, 34, this.Height);
            // In the Right position an extra edge line is drawn at x = 0, since the left edge is
            // then an inner edge.
            if (_position == ButtonPosition.Right)
            {
                using (Pen pen = new Pen(new LinearGradientBrush(_leftButton, DevicePanelBackDrawColorDark, DevicePanelBackDrawColor, LinearGradientMode.Vertical), 1))
                    pg.DrawLine(pen, new Point(0, 0), new Point(0, this.Height));
            }
            pg.ResetClip();
        }

        /// <summary>
        /// The centre is filled with the dark teal gradient first, and any glow drawn over it shows
        /// how the press and highlight flags combine.
        /// </summary>
        void drawCenterBack(Graphics pg)
        {
            if (_centerButton.IsEmpty)
                return;
            pg.SetClip(_centerButton);
            using (LinearGradientBrush brush = new LinearGradientBrush(_centerButton, _ActiveColor, _ActiveColorLight, LinearGradientMode.Vertical))
                pg.FillPath(brush, _centerPath);
            using (Pen pen = new Pen(new LinearGradientBrush(_centerButton, _ActiveColorLight, _ActiveColor, LinearGradientMode.Vertical), 1))
                pg.DrawPath(pen, _centerPath);
            // The plain glow is shown for Highlight only when no press is active and highlight is
            // not disabled.
            if (_highlight && !_leftButtonPressed && !_rightButtonPressed && !_disableCenterHightlight)
                drawCenterAroundGradient(pg, _normalColor);
            // With the store light disabled, a pressed centre keeps the plain highlight glow in
            // place of the press colours.
            if (_highlight && !_disableCenterHightlight && _disableStoreLightCenterButton )
            {
                if (_leftButtonPressed || _rightButtonPressed)
                    drawCenterAroundGradient(pg, _normalColor);
            }
            // The two press glows need the store light and the centre both enabled; the left press
            // draws yellow and the right press draws orange.
            if (!_disableStoreLightCenterButton && _leftButtonPressed && !_disableCenterButton)
                drawCenterAroundGradient(pg, _selectedColor);
            if (!_disableStoreLightCenterButton && _rightButtonPressed && !_disableCenterButton)
                drawCenterAroundGradient(pg, _activeHightlightColor);
            // The two dividers are clipped to the centre path: a light one at x = 35 and a dark
            // one one pixel in from Width - 35.
            pg.SetClip(_centerPath);
            using (Pen pen = new Pen(_devicePanelBackDrawColorBorder, 1))
                pg.DrawLine(pen, 35, 0, 35, this.Height);
            using (Pen pen = new Pen(_devicePanelBackDrawColorBorderDark, 1))
                pg.DrawLine(pen, this.Width - 35 - 1, 0, this.Width - 35 - 1, this.Height);
            pg.ResetClip();
        }

        /// <summary>
        /// Fills the centre path with a glow that fades to transparent at the edge, then darkens
        /// the inner edges of both divider lines.
        /// </summary>
        void drawCenterAroundGradient(Graphics pg, Color color)
        {
            // Each channel is raised by 70 and capped at 255, so _normalColor (141, 255, 255)
            // gives (211, 255, 255) and _selectedColor (255, 255, 128) gives (255, 255, 198).
            Color middle = Color.FromArgb(Math.Min(255, color.R + 70), Math.Min(255, color.G + 70), Math.Min(255, color.B + 70));
            using (PathGradientBrush gb = new PathGradientBrush(_centerPath))
            {
                gb.WrapMode = WrapMode.Tile;
                ColorBlend cb = new ColorBlend(3);
                // For a PathGradientBrush, position 0 is the path boundary and 1 is the centre
                // point, so the glow is transparent at the edge, reaches the full colour one tenth
                // inward and lightens to the middle colour at the centre.
                cb.Colors = new Color[] { Color.Transparent, color, middle };
                cb.Positions = new float[] { 0, 0.1f, 1 };
                gb.InterpolationColors = cb;
                pg.FillPath(gb, _centerPath);
            }
            // The shading is limited to the centre shape so the wide pens below do not paint over
            // the side zones.
            pg.SetClip(_centerPath, CombineMode.Intersect);
            using (Brush brush = new LinearGradientBrush(new Point(41, 0), new Point(34, 0), Color.Transparent, _ActiveColor))
                using (Pen penL = new Pen(brush, 10))
                    pg.DrawLine(penL, 35, this.Height, 35, 0);
            using (Brush brush = new LinearGradientBrush(new Point(this.Width - 35 - 7, 0), new Point(this.Width - 35, 0), Color.Transparent, _ActiveColor))
                using (Pen pen = new Pen(brush, 14))
                    pg.DrawLine(pen, this.Width - 35, this.Height, this.Width - 35, 0);
        }

        /// <summary>
        /// Same layering as drawLeftBack, using the right zone rectangle with its divider at Width
        /// - 35.
        /// </summary>
        void drawRightBack(Graphics pg)
        {
            if (_rightButton.IsEmpty)
                return;
            pg.SetClip(_rightButton);
            pg.SetClip(clipPath, CombineMode.Intersect);
            using (LinearGradientBrush brush = new LinearGradientBrush(_rightButton, DevicePanelBackDrawColor, DevicePanelBackDrawColorDark, LinearGradientMode.Vertical))
                pg.FillPath(brush, _rightPath);
            using (Pen pen = new Pen(new LinearGradientBrush(_rightButton, DevicePanelBackDrawColorDark, DevicePanelBackDrawColor, LinearGradientMode.Vertical), 1))
                pg.DrawPath(pen, _leftPath);
            pg.SetClip(_rightPath);
            using (Pen pen = new Pen(_devicePanelBackDrawColorBorder, 1))
                pg.DrawLine(pen, this.Width - 35, 0, this.Width - 35, this.Height);
            // In the Left position the outer edge line is drawn on the right side at Width - 1.
            if (_position == ButtonPosition.Left)
            {
                using (Pen pen = new Pen(new LinearGradientBrush(_rightButton, DevicePanelBackDrawColorDark, DevicePanelBackDrawColor, LinearGradientMode.Vertical), 1))
                    pg.DrawLine(pen, new Point(this.Width - 1, 0), new Point(this.Width - 1, this.Height));
            }
            pg.ResetClip();
        }

        /// <summary>
        /// Adds a faint white sheen: the centre path is filled with 30-alpha white, clipped to the
        /// top half of the client area.
        /// </summary>
        void drawGloss(Graphics pg)
        {
            using (var br = new SolidBrush(Color.FromArgb(30, Color.White)))
            {
                System.Drawing.Rectangle clientRectangle = this.ClientRectangle;
                // Integer halving, so for the default height of 70 the sheen covers rows 0 to 34.
                clientRectangle.Height /= 2;
                pg.SetClip(clientRectangle);
                pg.FillPath(br, _centerPath);
                pg.ResetClip();
            }
        }

        /// <summary>
        /// The text is centred in the centre rectangle and switches to the dark teal whenever a
        /// glow is shown behind it, so it stays readable.
        /// </summary>
        void drawText(Graphics pg)
        {
            // This mirrors drawCenterBack: highlight without its disable flag, or a press with
            // both centre and store light enabled.
            if ((_highlight && !_disableCenterHightlight) || ((_leftButtonPressed || _rightButtonPressed) && !_disableCenterButton && !_disableStoreLightCenterButton))
                Shapes.DrawText(pg, _centerButton, this.Text, this.Font, HorizontalAlignment.Center, _ActiveColorLight, this.Enabled, true);
            else
                Shapes.DrawText(pg, _centerButton, this.Text, this.Font, HorizontalAlignment.Center, this.ForeColor, this.Enabled, true);
        }

        /// <summary>
        /// Draws the two arrows into their fixed rectangles, with colours taken from the hover and
        /// press flags.
        /// </summary>
        void drawArrows(Graphics pg)
        {
            ArrowDirection arrowUp = ArrowDirection.Up;
            ArrowDirection arrowDown = ArrowDirection.Down;
            // ReverseArrows only swaps the drawn directions; the zones and their ClickLeft and
            // ClickRight events stay the same.
            if (ReverseArrows)
            {
                arrowUp = ArrowDirection.Down;
                arrowDown = ArrowDirection.Up;
            }
            Color cArrow;
            if (!_arrowUp.IsEmpty)
            {
                // Hover gives orange, and a press overrides that with dark orange; otherwise
                // Colors.GreenDarkB is used.
                cArrow = _mouseOverLeft ? Color.Orange : Colors.GreenDarkB;
                cArrow = _mouseDownLeft ? Color.DarkOrange : cArrow;
                Shapes.DrawArrow(pg, _arrowUp, arrowUp, cArrow);
            }
            if (!_arrowDown.IsEmpty)
            {
                cArrow = _mouseOverRight ? Color.Orange : Colors.GreenDarkB;
                cArrow = _mouseDownRight ? Color.DarkOrange : cArrow;
                Shapes.DrawArrow(pg, _arrowDown, arrowDown, cArrow);
            }
        }

        #endregion Drawing

        #region Refresh Functions

        /// <summary>
        /// Builds the upper curve through three points, sagging 7 pixels at its middle, across
        /// _upperArcWidth shifted left by _topOffset.
        /// </summary>
        GraphicsPath getUpperPart(bool left)
        {
            var path = new GraphicsPath();
            // With Right defaults (Width 150, width 420, offset 270) the points are (-270, 0),
            // (-60, 7) and (150, 0), so the arc ends at the control's right edge.
            if (left)
            {
                path.AddCurve(new Point[] {
                    new Point(-_topOffset, 0),
                    new Point(_upperArcWidth / 2 - _topOffset, 7),
                    new Point(_upperArcWidth - _topOffset, 0) } );
            }
            else
            {
                path.AddCurve(new Point[] {
                    new Point(_upperArcWidth, 0),
                    new Point(_upperArcWidth / 2, 7),
                    new Point(0, 0)  });
            }
            return path;
        }

        /// <summary>
        /// Builds the lower curve, 20 pixels higher at its middle, with its ends at Height +
        /// _controlHeight and shifted left by _lowerStartPoint.
        /// </summary>
        GraphicsPath getLowerPart(bool left)
        {
            var path = new GraphicsPath();
            if (left)
            {
                path.AddCurve(new Point[] {
                    new Point(-_lowerStartPoint, this.Height+_controlHeight),
                    new Point(_lowerArcWidth/2-_lowerStartPoint, this.Height+_controlHeight-20),
                    new Point(_lowerArcWidth-_lowerStartPoint, this.Height+_controlHeight) } );
            }
            else
            {
                path.AddCurve(new Point[] {
                   new Point(_lowerArcWidth-_lowerStartPoint, this.Height+_controlHeight),
                   new Point(_lowerArcWidth/2-_lowerStartPoint, this.Height+_controlHeight-20),
                   new Point(-_lowerStartPoint, this.Height+_controlHeight)} );
            }
            return path;
        }
        
        /// <summary>
        /// Recomputes every offset, rectangle and path from the current Width, Height, Position and
        /// arc widths; any setter that changes one of these must call it.
        /// </summary>
        void refreshMeasurements()
        {
            if (_position == ButtonPosition.Right)
            {
                // With defaults (lower 750, upper 420, Width 150) Right gives (750 - 420) / 2 +
                // 420 - 150 = 435 and a top offset of 270.
                _lowerStartPoint = (_lowerArcWidth - _upperArcWidth) / 2 + _upperArcWidth - this.Width;
                _topOffset = _upperArcWidth - this.Width;
                // Integer division is used, so only whole multiples of 750 add depth: 1500 gives 1
                // * 5 + 10 = 15, while 1000 gives 0 * 5 + 10 = 10.
                if (_lowerArcWidth != 750)
                    _controlHeight = ((_lowerArcWidth - 750) / 750) * 5 + 10;
                else
                    _controlHeight = 10;
            }
            else
            {
                // Left centres the lower arc under the upper one: (750 - 420) / 2 = 165, with no
                // top shift.
                _lowerStartPoint = (_lowerArcWidth - _upperArcWidth) / 2;
                _topOffset = 0;
            }
            // The side zones are fixed at 35 pixels wide, so with Width 150 the centre spans x =
            // 35 to 115 and is 80 wide.
            _leftButton = new Rectangle(0, 0, 35, this.Height);
            _rightButton = new Rectangle(this.Width - 35, 0, 35, this.Height);
            _centerButton = new Rectangle(35, 0, this.Width - 70, this.Height);
            // The arrows are 14 by 8 and centred vertically; with Height 70 their top is at 31,
            // and the right arrow sits at Width - 24.
            _arrowUp = new Rectangle(10, this.Height / 2 - 4, 14, 8);
            _arrowDown = new Rectangle(this.Width - 17 - 7, this.Height / 2 - 4, 14, 8);
            _leftPath = new GraphicsPath();
            _rightPath = new GraphicsPath();
            _centerPath = new GraphicsPath();
            // Each path joins the upper curve with the lower curve traced back the other way, and
            // CloseFigure then closes the shape.
            _leftPath.AddPath(getUpperPart(true), true);
            _leftPath.AddPath(getLowerPart(false), true);
            if (_position == ButtonPosition.Left)
                _leftPath.AddLine(new Point(0, this.Height), new Point(0, 1));
            _leftPath.CloseFigure();
            _rightPath.AddPath(getUpperPart(true), true);
            _rightPath.AddPath(getLowerPart(false), true);
            if (_position == ButtonPosition.Right)
                _leftPath.AddLine(new Point(this.Width - 1, 1), new Point(this.Width - 1, this.Height));
            _rightPath.CloseFigure();
            _centerPath.AddPath(getUpperPart(true), true);
            _centerPath.AddPath(getLowerPart(false), true);
            _centerPath.CloseFigure();
            // The client rectangle is grown by one pixel on each side so the outer edge lines at 0
            // and Width - 1 stay inside the clip.
            Rectangle clipRect = this.ClientRectangle;
            clipRect.Inflate(1, 1);
            clipPath = Shapes.GetRectanglePath(clipRect, Corners.TopLeft | Corners.TopRight, 6);
        }

        #endregion Refresh Functions
    }
}
