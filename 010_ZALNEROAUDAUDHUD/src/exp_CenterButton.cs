/*
 * Draws a WinForms control whose left and right halves act as two separate buttons, each raising
 * its own down, up and click events. OnResize rebuilds the rounded outline path and every glyph
 * and hit-test rectangle, and the mouse handlers and painting both read them. Mouse move and leave
 * track hover per half, mouse down records which half was pressed, and mouse up raises that half's
 * events and clears the press; each handler invalidates so OnPaint redraws. OnPaint layers the
 * background, the glyphs chosen by Style, a center divider and a highlight, coloring each glyph
 * from its half's enabled, pressed and hover state.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ZenveNo.UI;


namespace ZALNERO.AUD.AUDHUD
{
    [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDispatch),Designer(typeof(HorizontalSizeDesigner))]
    public class CenterButton:Control 
    {
        #region Private Member
        /// <summary>
        /// Arrow-style glyph boxes in the left and right quarters, set by CalculateRectangles.
        /// </summary>
        private Rectangle _RectangleLeft;
        private Rectangle _RectangleRight;
        /// <summary>
        /// Pressed flags: set on a left-button press over a half, read on release to decide which
        /// events fire, and cleared on every release.
        /// </summary>
        private Boolean _LeftMouseDown;
        private Boolean _RightMouseDown;
        private bool _BtnLeftenabled;
        /// <summary>
        /// This rectangle is the right half of the control and drives the right button's state;
        /// _RectangleHitTest_Right is the left half and drives the left button.
        /// </summary>
        private Rectangle _RectangleHitTest_Left;
        /// <summary>
        /// Rounded outline of the whole client area; it starts empty, so painting before
        /// CalculateRectangles runs fills nothing.
        /// </summary>
        private GraphicsPath _Path;
        /// <summary>
        /// Hover flags, true while the pointer is over the matching half; set in OnMouseMove and
        /// cleared in OnMouseLeave.
        /// </summary>
        private Boolean _RightMouseDown2;
        private Boolean _LeftMouseDown2;
        private Boolean _BtnRightenabled;
        private Rectangle _RectangleHitTest_Right;
        /// <summary>
        /// Larger glyph boxes for the Tone style's check mark and X, placed like the arrow boxes.
        /// </summary>
        private Rectangle _CheckRectangle;
        private Rectangle _XRectangle;
        private bool _LeftChecked;
        private bool _RightChecked;
        private DisplayStyle _Style;
        /// <summary>
        /// Vertical gradient ends for the body; the border uses the same pair reversed.
        /// </summary>
        static readonly Color _BackColorTop = Color.FromArgb(210, 225, 228);
        static readonly Color _BackColorUnderside = Color.FromArgb(170, 197, 203);
        static readonly Color _ArrowColorEnabled = Colors.GreenDarkB;
        /// <summary>
        /// Semi-transparent light and dark lines that together form the bevelled center divider.
        /// </summary>
        static readonly Color _ShadowTop = Color.FromArgb(80, 255, 255, 255);
        static readonly Color _ShadowUnderside = Color.FromArgb(60, 0, 0, 0);
        #endregion
        /// <summary>
        /// Gets or sets a value indicating whether [checked left].
        /// </summary>
        /// <value><c>true</c> if [checked left]; otherwise, <c>false</c>.</value>
        [Category("Data"), Description("Checkstate for the left button"), Browsable(true)]
        public bool CheckedLeft { get { return _LeftChecked; } set { _LeftChecked = value; } }
        /// <summary>
        /// Gets or sets a value indicating whether [checked right].
        /// </summary>
        /// <value><c>true</c> if [checked right]; otherwise, <c>false</c>.</value>
        [Category("Data"), Description("Checkstate for the right button"), Browsable(true)]
        public bool CheckedRight { get { return _RightChecked; } set { _RightChecked = value; } }
        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        /// <value>The style.</value>
        [Category("Layout"), Description("Gets or sets the style."), DefaultValue(DisplayStyle.Tone), Browsable(true)]
        public DisplayStyle Style { get { return _Style; } set { _Style = value; Invalidate(); } }
        /// <summary>
        /// Gets or sets a value indicating whether [button right enabled].
        /// </summary>
        /// <value><c>true</c> if [button right enabled]; otherwise, <c>false</c>.</value>
        [Category("Appearance"), Description("Gets or sets a value indicating whether [button right enabled]."), DefaultValue(true), Browsable(true)]
        public Boolean ButtonRightEnabled { get { return _BtnRightenabled; } set { _BtnRightenabled = value; Invalidate(); } }
        /// <summary>
        /// Gets or sets a value indicating whether [button left enabled].
        /// </summary>
        /// <value><c>true</c> if [button left enabled]; otherwise, <c>false</c>.</value>
        [Category("Appearance"), Description("Gets or sets a value indicating whether [button left enabled]."), DefaultValue(true), Browsable(true)]
        public Boolean ButtonLeftEnabled { get { return _BtnLeftenabled; } set { _BtnLeftenabled = value; Invalidate(); } }
        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        [Category("Layout"), DefaultValue(typeof(Size), "73, 57"), Description("The size of the control"), Browsable(true)]
        public new Size Size { get { return base.Size; } set { base.Size = value; } }
        /// <summary>
        /// Initializes a new instance of the <see cref="CenterButton" /> class.
        /// </summary>
        public CenterButton()
        {
            _Path = new GraphicsPath();
            // ResizeRedraw repaints on every size change, double buffering with all painting in
            // WM_PAINT avoids flicker, and SupportsTransparentBackColor permits the transparent
            // BackColor set in InitializeComponent.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ContainerControl, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Sets the default 73x57 size, which matches the Size DefaultValue, and enables both
            // halves.
            InitializeComponent();
        }


        private void InitializeComponent()
        {
            BackColor = Color.Transparent;
            Text = Properties.Resources.CenterButton_InitializeComponent_StoreButton;
            Width = 73;
            Height = 57;
            _Style = DisplayStyle.Tone;

            _RightChecked = false;
            _LeftChecked = false;
            _BtnRightenabled = true;
            _BtnLeftenabled = true;
        }
        #region Public Events
        /// <summary>
        /// Occurs when [button left click].
        /// </summary>
        [Category("Action")]
        public event MouseEventHandler ButtonLeftClick;
        /// <summary>
        /// Occurs when [button right click].
        /// </summary>
        [Category("Action")]
        public event MouseEventHandler ButtonRightClick;
        /// <summary>
        /// Occurs when [button left down].
        /// </summary>
        [Category("Mouse")]
        public event MouseEventHandler ButtonLeftDown;
        /// <summary>
        /// Occurs when [button left up].
        /// </summary>
        [Category("Mouse")]
        public event MouseEventHandler ButtonLeftUp;
        /// <summary>
        /// Occurs when [button right down].
        /// </summary>
        [Category("Mouse")]
        public event MouseEventHandler ButtonRightDown;
        /// <summary>
        /// Occurs when [button right up].
        /// </summary>
        [Category("Mouse")]
        public event MouseEventHandler ButtonRightUp;

        #endregion
        /// <summary>
        /// Raises the <see cref="E:Resize" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            // Rectangles are recomputed before base raises Resize, so resize handlers and the
            // following repaint see the current geometry.
            CalculateRectangles();
            base.OnResize(e);
        }
        /// <summary>
        /// Raises the MouseMove event with the specified <see cref="T:System.Windows.Forms.MouseEventArgs"/> arguments.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs"/> that contains event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // The pointer position selects at most one half, and both hover flags are recomputed
            // on every move.
            _LeftMouseDown2 = _RectangleHitTest_Right.Contains(e.Location);
            _RightMouseDown2 = _RectangleHitTest_Left.Contains(e.Location);

            base.OnMouseMove(e);
            Invalidate();
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseDown" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left mouse button records a press; because every release clears the flags,
            // a press with another button normally raises nothing.
            if (e.Button == MouseButtons.Left)
            {
                _LeftMouseDown = _RectangleHitTest_Right.Contains(e.Location);
                _RightMouseDown = _RectangleHitTest_Left.Contains(e.Location);
            }

            // A down event needs a press in that half, a subscriber and the half enabled; a
            // disabled half still records the press but raises nothing.
            if (_LeftMouseDown && ButtonLeftDown != null && _BtnLeftenabled)
                ButtonLeftDown(this, e);

            if (_RightMouseDown && ButtonRightDown != null && _BtnRightenabled)
                ButtonRightDown(this, e);

            base.OnMouseDown(e);
            Invalidate();

        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.MouseUp" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.MouseEventArgs" /> that contains the event data.</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {

            // Click and Up fire on any release after a press in that half, even if the pointer has
            // since left it, with Click first and then Up.
            if (_LeftMouseDown)
            {
                if (ButtonLeftClick != null && _BtnLeftenabled)
                    ButtonLeftClick(this, e);
                if (ButtonLeftUp != null && _BtnLeftenabled)
                    ButtonLeftUp(this, e);
            }

            if (_RightMouseDown)
            {
                if (ButtonRightClick != null && _BtnRightenabled)
                    ButtonRightClick(this, e);
                if (ButtonRightUp != null && _BtnRightenabled)
                    ButtonRightUp(this, e);
            }

            // Clearing here ends the press, so a later release without a new press raises no
            // events.
            _LeftMouseDown = _RightMouseDown = false;

            base.OnMouseUp(e);
            Invalidate();

        }


        /// <summary>
        /// Raises the OnMouseLeave event.
        /// </summary>
        /// <param name="e">Reserved.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // Only hover is cleared; a held press stays recorded until OnMouseUp.
            _LeftMouseDown2 = _RightMouseDown2 = false;
            base.OnMouseLeave(e);
            Invalidate();
        }
        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint" /> event.
        /// </summary>
        /// <param name="pevent">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // OnPaintBackground below is a no-op, so the base background, which handles the
            // transparent BackColor, is drawn here once inside the double-buffered paint.
            base.OnPaintBackground(pevent);
            PaintBackground(g);
            // Tone draws a check mark and an X, HLS draws text labels, and every other style draws
            // arrows.
            switch (_Style)
            {
                case DisplayStyle.HLS: PaintHLS(g); break;
                case DisplayStyle.Tone: PaintCheckAndX(g); break;

                default: PaintArrows(g); break;
            }
            // The divider and the overlay are drawn last so they lie above the glyphs.
            PaintForeground(g);
            PaintOverlay(g);

        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.PaintBackground" /> event.
        /// </summary>
        /// <param name="pevent">A <see cref="T:System.Windows.Forms.PaintEventArgs" /> that contains the event data.</param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            //Don't call base to eliminate flicker.
        }
        private void PaintForeground(Graphics g)
        {
            // At width 73, center is 36: a light line at x 36 beside a dark line at x 35 gives an
            // engraved divider.
            int center = Width / 2;
            using (Pen p = new Pen(_ShadowTop, 1f))
            {
                g.DrawLine(p, new Point(center, 0), new Point(center, Height - 1));
            }
            using (Pen p = new Pen(_ShadowUnderside, 1f))
            {
                g.DrawLine(p, new Point(center - 1, 0), new Point(center - 1, Height - 1));
            }
        }
        private void PaintBackground(Graphics g)
        {
            // Fills the rounded path light at the top to dark at the bottom, then strokes its
            // outline with the reversed gradient.
            using (LinearGradientBrush lgb = new LinearGradientBrush(ClientRectangle, _BackColorTop, _BackColorUnderside, LinearGradientMode.Vertical))
            {
                g.FillPath(lgb, _Path);
            }
            using (Pen p = new Pen(new LinearGradientBrush(ClientRectangle, _BackColorUnderside, _BackColorTop, LinearGradientMode.Vertical)))
            {
                g.DrawPath(p, _Path);
            }

        }

        private void PaintArrows(Graphics g)
        {
            // The left arrow takes the left half's state and the right arrow the right half's
            // state.
            Color c = ComputeFillColor(_LeftMouseDown2, _LeftMouseDown, _BtnLeftenabled);
            Shapes.DrawArrow(g, _RectangleLeft, ArrowDirection.Left, c);
            c = ComputeFillColor(_RightMouseDown2, _RightMouseDown, _BtnRightenabled);
            Shapes.DrawArrow(g, _RectangleRight,ArrowDirection.Right, c);
        }

        private void PaintCheckAndX(Graphics g)
        {
            Color c = ComputeFillColor(_LeftMouseDown2, _LeftMouseDown, _BtnLeftenabled);
            Shapes.DrawCheck(g, _CheckRectangle, c);
            c = ComputeFillColor(_RightMouseDown2, _RightMouseDown, _BtnRightenabled);
            Shapes.DrawX(g, _XRectangle, c);
        }

        private void PaintHLS(Graphics g)
        {
            Color c = ComputeFillColor(_LeftMouseDown2, _LeftMouseDown, _BtnLeftenabled);
            // The resource named Right is drawn over the left half and Left over the right half,
            // each colored by the state of the button in that half.
            Shapes.DrawText(g, _RectangleHitTest_Right, Properties.Resources.Right, Font, HorizontalAlignment.Center, c, Enabled, true);
            c = ComputeFillColor(_RightMouseDown2, _RightMouseDown, _BtnRightenabled);
            Shapes.DrawText(g, _RectangleHitTest_Left, Properties.Resources.Left, Font, HorizontalAlignment.Center, c, Enabled, true);
        }

        private void PaintOverlay(Graphics g)
        {
            // At height 57 the clip is 57/2+1 = 29 rows, so only the upper half of the body gets a
            // faint white sheen with alpha 30 of 255.
            using (SolidBrush overlay = new SolidBrush(Color.FromArgb(30, Color.White)))
            {
                Rectangle r = ClientRectangle;
                r.Height /= 2;
                r.Height += 1;
                g.SetClip(r);
                g.FillPath(overlay, _Path);
                g.ResetClip();
            }
        }
        private void CalculateRectangles()
        {
            // Both sides get corner radius 3, and the path is replaced on every resize.
            _Path = Shapes.GetRectanglePath(ClientRectangle, Corners.Left | Corners.Right, 3);
            // Centered in the left quarter: at 73x57 this is x 13, y 20, 10 by 16, and the right
            // box is shifted by half the width, 36, to x 49.
            _RectangleLeft = new Rectangle(
                ClientRectangle.Width / 4 - 5,
                ClientRectangle.Height / 2 - 8,
                10,
                16);
            _RectangleRight = _RectangleLeft;
            _RectangleRight.Offset(ClientRectangle.Width / 2, 0);
            // Each hit-test half is Width/2 wide, so at width 73 they cover x 0 to 35 and x 36 to
            // 71.
            _RectangleHitTest_Right = ClientRectangle;
            _RectangleHitTest_Right.Width /= 2;
            _RectangleHitTest_Left = _RectangleHitTest_Right;
            _RectangleHitTest_Left.Offset(_RectangleHitTest_Right.Width, 0);

            // At 73x57 the check box is at x 11, y 16, 15 by 24, and the X box is shifted to x 47.
            _CheckRectangle = new Rectangle(
                ClientRectangle.Width / 4 - 7,
                ClientRectangle.Height / 2 - 12,
                15,
                24);
            _XRectangle = _CheckRectangle;
            _XRectangle.Offset(ClientRectangle.Width / 2, 0);
        }

        private static Color ComputeFillColor(Boolean mouseover, Boolean mousedown, Boolean enabled)
        {
            // Disabled beats pressed, pressed beats hover, and hover beats the normal green.
            if(!enabled) return Colors.GreenMedium;
            if (mousedown) return Color.DarkOrange;
            return mouseover ? Color.Orange : _ArrowColorEnabled;
        }
    }
    /// <summary>
    /// Chooses which glyphs CenterButton paints; only Tone and HLS have their own drawing, and any
    /// other value is painted as arrows.
    /// </summary>
    public enum DisplayStyle
    {
        Tone,
        HLS,
        MassachusettsState,
        Mix,
        Relative,
        Weber,
        SpeechMode1,
        SpeechMode2,
        QuickSin,
        MHA,
        Knaster,
        MLD,
        SISI,
        Admin
    }
}
