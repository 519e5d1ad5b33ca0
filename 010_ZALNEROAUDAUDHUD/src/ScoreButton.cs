/*
 * Draws a two-by-two grid of four clickable cells, each with its own text, over a gradient-filled
 * border path. OnResize rebuilds the path and the four cell rectangles. The mouse overrides set
 * per-cell hover and pressed flags and invalidate, and OnPaint reads those flags to color each
 * cell's text. A cell's ButtonNClick event is raised on mouse up when the left button went down
 * inside that cell, wherever it is released.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;

namespace ZALNERO.AUD.AUDHUD
{
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [Designer(typeof(HorizontalSizeDesigner))]
    public class ScoreButton : Control
    {
        /// <summary>
        /// Set per cell on a left-button press and cleared together on every mouse up. The cells do
        /// not overlap, so at most one of these is true at a time.
        /// </summary>
        bool mouseDownOnRectangle1 = false;
        bool mouseDownOnRectangle2 = false;
        bool mouseDownOnRectangle3 = false;
        bool mouseDownOnRectangle4 = false;

        /// <summary>
        /// Hover flags, updated on every mouse move and cleared on mouse leave. A cell that is
        /// pressed rather than hovered gets DarkOrange text in GetColor.
        /// </summary>
        bool mouseOverRectangle1 = false;
        bool mouseOverRectangle2 = false;
        bool mouseOverRectangle3 = false;
        bool mouseOverRectangle4 = false;

        /// <summary>
        /// The cells are top-left, top-right, bottom-left and bottom-right, in that order. They are
        /// assigned only in InitializeGraphicsPath. Before that they are empty, and Contains on
        /// them is always false.
        /// </summary>
        Rectangle Rectangle1;
        Rectangle Rectangle2;
        Rectangle Rectangle3;
        Rectangle Rectangle4;

        /// <summary>
        /// Starts as an empty path in the constructor and is replaced on each resize. It is both
        /// filled and stroked in DrawControl and filled again by DrawHighLight.
        /// </summary>
        GraphicsPath ControlBorder;


        //Text
        string _Text1;
        string _Text2;
        string _Text3;
        string _Text4;

        #region styles

        private static readonly Color BorderColor = ZenveNo.UI.Colors.GreenDarkB;
        private static readonly Color FillColor = Color.FromArgb(210, 225, 228);
        private static readonly Color FillColorGradient = Color.FromArgb(170, 197, 203);

        /// <summary>
        /// A translucent light line and a translucent dark line, drawn one pixel apart in
        /// DrawDivisonLines.
        /// </summary>
        private static readonly Color inBorderColor = Color.FromArgb(80, 255, 255, 255);
        private static readonly Color outBorderColor = Color.FromArgb(60, 0, 0, 0);

        #endregion

        #region events
        /// <summary>
        /// Raised from OnMouseUp. The sender is the whole control, and the arguments are those of
        /// the mouse-up event.
        /// </summary>
        [Category("Action")]
        public event MouseEventHandler Button1Click;
        [Category("Action")]
        public event MouseEventHandler Button2Click;
        [Category("Action")]
        public event MouseEventHandler Button3Click;
        [Category("Action")]
        public event MouseEventHandler Button4Click;
        #endregion

        #region public properties
        /// <summary>
        /// Redeclared only to attach a designer default. It matches the font set in
        /// InitializeComponents, so the designer need not serialize that value.
        /// </summary>
        [DefaultValue(typeof(Font), "Tahoma, 12 pt, Bold")]
        public new Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        [DefaultValue(typeof(Color), "0,68,79")]
        public new Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        /// <summary>
        /// The default matches the 66 by 55 set in InitializeComponents.
        /// </summary>
        [Browsable(true)]
        [Category("Layout")]
        [Description("The size of the control")]
        [DefaultValue(typeof(Size), "66, 55")]
        public new Size Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        /// <summary>
        /// The text setters do not invalidate, so a change shows only at the next repaint.
        /// </summary>
        [Browsable(true)]
        [Category("Appearance")]
        [Description("Text on button1")]
        [DefaultValue("0")]
        public string Text1
        {
            get { return _Text1; }
            set { _Text1 = value; }
        }

        [Browsable(true)]
        [Category("Appearance")]
        [Description("Text on button2")]
        [DefaultValue("1")]
        public string Text2
        {
            get { return _Text2; }
            set { _Text2 = value; }
        }

        [Browsable(true)]
        [Category("Appearance")]
        [Description("Text on button3")]
        [DefaultValue("2")]
        public string Text3
        {
            get { return _Text3; }
            set { _Text3 = value; }
        }

        [Browsable(true)]
        [Category("Appearance")]
        [Description("Text on button4")]
        [DefaultValue("3")]
        public string Text4
        {
            get { return _Text4; }
            set { _Text4 = value; }
        }
        #endregion

        #region constructor
        public ScoreButton()
            : base()
        {
            ControlBorder = new GraphicsPath();
            _Text1 = "0";
            _Text2 = "1";
            _Text3 = "2";
            _Text4 = "3";

            // ResizeRedraw is needed because the cell layout depends on the size.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ContainerControl, false);
            // Must be set before InitializeComponents assigns Color.Transparent to BackColor. A
            // control without this style throws ArgumentException for a transparent back color.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            InitializeComponents();
        }

        private void InitializeComponents()
        {
            BackColor = Color.Transparent;
            this.Text = "ctrlButton";
            Width = 66;
            Height = 55;
            Font = new Font("Tahoma", 12, FontStyle.Bold);
            ForeColor = BorderColor;
        }

        #endregion

        #region protected override methods
        /// <summary>
        /// Invalidates the whole control on every move, even when no hover flag changed.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            this.mouseOverRectangle1 = this.Rectangle1.Contains(e.Location);
            this.mouseOverRectangle2 = this.Rectangle2.Contains(e.Location);
            this.mouseOverRectangle3 = this.Rectangle3.Contains(e.Location);
            this.mouseOverRectangle4 = this.Rectangle4.Contains(e.Location);

            base.OnMouseMove(e);
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Other buttons leave the pressed flags as they were.
            if (e.Button == MouseButtons.Left)
            {
                this.mouseDownOnRectangle1 = this.Rectangle1.Contains(e.Location);
                this.mouseDownOnRectangle2 = this.Rectangle2.Contains(e.Location);
                this.mouseDownOnRectangle3 = this.Rectangle3.Contains(e.Location);
                this.mouseDownOnRectangle4 = this.Rectangle4.Contains(e.Location);
            }
            base.OnMouseDown(e);
            this.Invalidate();
        }

        /// <summary>
        /// The release point is not hit-tested again. A press in cell 2 released outside the
        /// control still raises Button2Click, and so does a release of any button while that flag
        /// is set.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (mouseDownOnRectangle1 && Button1Click != null)
            {
                this.Button1Click(this, e);
            }
            if (mouseDownOnRectangle2 && Button2Click != null)
            {
                this.Button2Click(this, e);
            }
            if (mouseDownOnRectangle3 && Button3Click != null)
            {
                this.Button3Click(this, e);
            }
            if (mouseDownOnRectangle4 && Button4Click != null)
            {
                this.Button4Click(this, e);
            }
            // Cleared after raising the events, so a handler still sees the cell as pressed.
            this.mouseDownOnRectangle1 = this.mouseDownOnRectangle2 = this.mouseDownOnRectangle3 = this.mouseDownOnRectangle4 = false;
            base.OnMouseUp(e);
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Pressed flags are kept, so a drag out and back still clicks on release.
            this.mouseOverRectangle1 = this.mouseOverRectangle2 = this.mouseOverRectangle3 = this.mouseOverRectangle4 = false;
            base.OnMouseLeave(e);
            this.Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            // The geometry is rebuilt before base.OnResize, so Resize handlers already see the new
            // cells.
            InitializeGraphicsPath();
            base.OnResize(e);
        }

        /// <summary>
        /// Later steps draw over earlier ones. The highlight comes last, so it also lightens the
        /// text of the top two cells.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The parent background is painted here, once per paint. The override below is empty
            // so it is not painted a second time.
            base.OnPaintBackground(pevent);
            DrawControl(g);
            DrawDivisonLines(g);
            DrawText(g);
            DrawHighLight(g);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            //don't do anything or draw anything here
        }

        #endregion

        #region private drawing methods
        private void DrawControl(Graphics g)
        {
            // Vertical gradient, FillColor at the top to FillColorGradient at the bottom. The
            // outline uses the same gradient reversed.
            using (LinearGradientBrush Fill = new LinearGradientBrush(this.ClientRectangle, FillColor, FillColorGradient, LinearGradientMode.Vertical))
            {
                g.FillPath(Fill, ControlBorder);
            }
            using (Pen Border = new Pen(new LinearGradientBrush(this.ClientRectangle, FillColorGradient, FillColor, LinearGradientMode.Vertical), 1))
            {
                g.DrawPath(Border, ControlBorder);
            }

        }

        private void DrawDivisonLines(Graphics g)
        {
            // Integer halves. For the default 66 by 55, MiddleWidth is 33 and MiddleHeight is 27.
            // The vertical lines fall at x 33 (light) and 32 (dark), and the horizontal ones at y
            // 27 (dark) and 28 (light).
            int MiddleWidth = Width / 2;
            int MiddleHeight = Height / 2;

            using (Pen inBorder = new Pen(inBorderColor, 1))
            {
                g.DrawLine(inBorder, new Point(MiddleWidth, 0), new Point(MiddleWidth, Height - 1));
            }
            using (Pen outBorder = new Pen(outBorderColor, 1))
            {
                g.DrawLine(outBorder, new Point(MiddleWidth - 1, 0), new Point(MiddleWidth - 1, Height - 1));
            }
            using (Pen inBorder = new Pen(inBorderColor, 1))
            {
                g.DrawLine(inBorder, new Point(0, MiddleHeight + 1), new Point(Width, MiddleHeight + 1));
            }
            using (Pen outBorder = new Pen(outBorderColor, 1))
            {
                g.DrawLine(outBorder, new Point(0, MiddleHeight), new Point(Width, MiddleHeight));
            }

        }

        private void DrawText(Graphics g)
        {
            // Each cell's color depends only on that cell's own two flags.
            Color actualColor = GetColor(this.mouseOverRectangle1, this.mouseDownOnRectangle1);
            ZenveNo.UI.Shapes.DrawText(g, this.Rectangle1, _Text1, this.Font, HorizontalAlignment.Center, actualColor, this.Enabled, true);

            actualColor = GetColor(this.mouseOverRectangle2, this.mouseDownOnRectangle2);
            ZenveNo.UI.Shapes.DrawText(g, this.Rectangle2, _Text2, this.Font, HorizontalAlignment.Center, actualColor, this.Enabled, true);

            actualColor = GetColor(this.mouseOverRectangle3, this.mouseDownOnRectangle3);
            ZenveNo.UI.Shapes.DrawText(g, this.Rectangle3, _Text3, this.Font, HorizontalAlignment.Center, actualColor, this.Enabled, true);

            actualColor = GetColor(this.mouseOverRectangle4, this.mouseDownOnRectangle4);
            ZenveNo.UI.Shapes.DrawText(g, this.Rectangle4, _Text4, this.Font, HorizontalAlignment.Center, actualColor, this.Enabled, true);
        }

        private void DrawHighLight(Graphics g)
        {
            using (SolidBrush semiTransBrush = new SolidBrush(Color.FromArgb(30, Color.White)))
            {
                // Clipping to the top half limits the white wash to the upper rows. At height 55
                // those are rows 0 through 26.
                Rectangle recClip = this.ClientRectangle;

                recClip.Height = recClip.Height / 2;

                g.SetClip(recClip);

                g.FillPath(semiTransBrush, ControlBorder);
                // Clears the clip so that any later drawing on this Graphics is not confined to
                // the top half.
                g.ResetClip();
            }
        }
        #endregion

        #region helper methods

        private void InitializeGraphicsPath()
        {
            ControlBorder = ZenveNo.UI.Shapes.GetRectanglePath(ClientRectangle, ZenveNo.UI.Corners.BottomLeftBottomRight, 3);


            // Each cell is half the client area, rounded down. At 66 by 55 every cell is 33 by 27:
            // cell 2 starts at x 33, cell 3 at y 27, and cell 4 at (33, 27). With an odd size the
            // last column or row lies in no cell, so at height 55 row 54 is never hit.
            Rectangle1 = ClientRectangle;
            Rectangle1.Width = Rectangle1.Width / 2;
            Rectangle1.Height = Rectangle1.Height / 2;

            Rectangle2 = Rectangle1;
            Rectangle2.Offset(Rectangle1.Width, 0);

            Rectangle3 = Rectangle1;
            Rectangle3.Offset(0, Rectangle1.Height);

            Rectangle4 = Rectangle1;
            Rectangle4.Offset(Rectangle1.Width, Rectangle1.Height);
        }

        /// <summary>
        /// Pressed takes priority over hover. Pressed gives DarkOrange, hover alone gives Orange,
        /// and otherwise the control's ForeColor is used.
        /// </summary>
        private Color GetColor(bool MouseState, bool MouseButton)
        {
            if (MouseButton)
            {
                return Color.DarkOrange;
            }
            else if (MouseState)
            {
                return Color.Orange;
            }
            else
            {
                return ForeColor;
            }
        }
        #endregion
    }
}
