/*
 * Draws a control, by default 66 by 55 pixels, split into two rows of three text cells, each
 * raising its own click event. PropagateSizes runs on every resize and recomputes the shared cell
 * rectangles rb1 to rb6 and the outline path. The mouse handlers test those rectangles to set
 * per-cell hover and press flags, and OnPaint reads the flags to colour each label. Painting draws
 * the gradient body, the cell separators, the labels and then a translucent top-half highlight. A
 * companion designer class removes vertical resize handles at design time.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using ZenveNo.UI;

namespace ZALNERO.AUD.AUDHUD
{
    /// <summary>
    /// The Designer attribute makes the forms designer use HorizontalSizeDesigner for this control,
    /// and the COM attributes expose it through an automatically generated dispatch interface.
    /// </summary>
    [ComVisible(true)]
    [System.ComponentModel.Designer(typeof(HorizontalSizeDesigner))]
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class ScoreButtonQS : Control
    {
        #region Atributos
        /// <summary>
        /// Hover and press flags, one pair per cell. Cells never overlap, so at most one flag of
        /// each kind is true at a time.
        /// </summary>
        private bool bOver1;
        private bool bOver2;
        /// <summary>
        /// Cell bounds in client coordinates. They stay empty until the first resize, so no cell
        /// reacts to the mouse before then.
        /// </summary>
        private Rectangle rb1;
        private bool bDown1;
        private bool bDown2;
        private Rectangle rb2;
        private bool bOver3;
        private bool bDown3;
        private Rectangle rb3;
        private bool bOver4;
        private bool bDown4;
        private Rectangle rb4;
        private bool bOver5;
        private bool bDown5;
        private Rectangle rb5;
        private bool bOver6;
        private bool bDown6;
        private Rectangle rb6;

        /// <summary>
        /// Outline shape that is filled, stroked and used for the top-half highlight. It is rebuilt
        /// on every resize.
        /// </summary>
        private GraphicsPath borderPath;

        private string text1;
        private string text2;
        private string text3;
        private string text4;
        /// <summary>
        /// text5 and text6 are set only in the constructor and are drawn in the bottom-right two
        /// cells.
        /// </summary>
        private string text5;
        private string text6;

        /// <summary>
        /// These constants are used only as designer DefaultValue attributes for Text1 to Text4.
        /// </summary>
        private const string _TEXT1 = "0";
        private const string _TEXT2 = "1";
        private const string _TEXT3 = "2";
        private const string _TEXT4 = "3";
        private const string _FONT = "Tahoma";

        private static readonly Color _FOREGROUNDCOLOR = ZenveNo.UI.Colors.GreenDarkB;
        private static readonly Color _BACK1 = Color.FromArgb(210, 225, 228);
        private static readonly Color _BACK2 = Color.FromArgb(170, 197, 203);
        private static readonly Color _MC = Color.FromArgb(80, 255, 255, 255);
        private static readonly Color _OSC = Color.FromArgb(60, 0, 0, 0);

        #endregion ------------------------------------------------------------------------------------------------
        #region Propiedades
        /// <summary>
        /// Hidden so the designer default can match the Tahoma 12 pt bold font set in
        /// InitializeComponent.
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Font), "Tahoma, 12 pt, Bold")]
        public new Font Font
        {
            get { return base.Font; }
            set { base.Font = value; }
        }

        [System.ComponentModel.DefaultValue(typeof(Color), "0,68,79")]
        public new Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        /// <summary>
        /// Hidden so the designer reports 66 by 55, the size set in InitializeComponent, as the
        /// default.
        /// </summary>
        [System.ComponentModel.Description("The size of the control")]
        [System.ComponentModel.Category("Layout")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(typeof(Size), "66, 55")]
        public new Size Size
        {
            get { return base.Size; }
            set { base.Size = value; }
        }

        [System.ComponentModel.Description("Text on button1")]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(_TEXT1)]
        public string Text1
        {
            // Setting a text does not invalidate the control, so a new value appears on the next
            // repaint.
            get { return text1; }
            set { text1 = value; }
        }

        [System.ComponentModel.Description("Text on button2")]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(_TEXT2)]
        public string Text2
        {
            get { return text2; }
            set { text2 = value; }
        }

        [System.ComponentModel.Description("Text on button3")]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(_TEXT3)]
        public string Text3
        {
            get { return text3; }
            set { text3 = value; }
        }

        [System.ComponentModel.Description("Text on button4")]
        [System.ComponentModel.Category("Appearance")]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.DefaultValue(_TEXT4)]
        public String Text4
        {
            get { return text4; }
            set { text4 = value; }
        }

        #endregion ------------------------------------------------------------------------------------------------
        #region Eventos
        /// <summary>
        /// Each event is raised on mouse up for the cell where the left button went down. The
        /// MouseEventArgs are those of the release.
        /// </summary>
        [System.ComponentModel.Category("Action")]
        public event MouseEventHandler Button1Click;
        [System.ComponentModel.Category("Action")]
        public event MouseEventHandler Button2Click;
        [System.ComponentModel.Category("Action")]
        public event MouseEventHandler Button3Click;
        [System.ComponentModel.Category("Action")]
        public event MouseEventHandler Button4Click;
        [System.ComponentModel.Category("Action")]
        public event MouseEventHandler Button5Click;
        [System.ComponentModel.Category("Action")]
        public event MouseEventHandler Button6Click;

        #endregion ------------------------------------------------------------------------------------------------
        #region Constructores
        public ScoreButtonQS()
        {
            // The path is created before InitializeComponent, so OnPaint always has a path, even
            // if no resize has rebuilt it.
            borderPath = new GraphicsPath();

            // Default texts
            text1 = LCGestor.NuevaFraseRef(161);
            text2 = LCGestor.NuevaFraseRef(167);
            text3 = LCGestor.NuevaFraseRef(173);
            text4 = LCGestor.NuevaFraseRef(179);
            text5 = LCGestor.NuevaFraseRef(185);
            text6 = LCGestor.NuevaFraseRef(191);

            // This reduces the flicker
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            // ResizeRedraw repaints the whole control when its size changes, because every cell
            // and separator is placed from the current size.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ContainerControl, false);
            // This style must be set before InitializeComponent assigns Color.Transparent. Without
            // it, Windows Forms rejects a transparent BackColor with an ArgumentException.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            InitializeComponent();
        }

        #endregion ------------------------------------------------------------------------------------------------
        #region Métodos de inicialización
        private void InitializeComponent()
        {
            this.BackColor = Color.Transparent;
            this.Text = String.Empty;
            this.Width = 66;
            this.Height = 55;
            this.Font = new Font(_FONT, 12F, System.Drawing.FontStyle.Bold);
            this.ForeColor = _FOREGROUNDCOLOR;
        }

        #endregion ------------------------------------------------------------------------------------------------
        #region Métodos con interacción de ratón
        /// <summary>
        /// Recomputes hover for all six cells on each move and repaints the whole control, so the
        /// hover colour follows the pointer.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            bOver1 = rb1.Contains(e.Location);
            bOver2 = rb2.Contains(e.Location);
            bOver3 = rb3.Contains(e.Location);
            bOver4 = rb4.Contains(e.Location);
            bOver5 = rb5.Contains(e.Location);
            bOver6 = rb6.Contains(e.Location);

            base.OnMouseMove(e);
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Only the left button records a press. Other buttons leave the flags as they are,
            // which is all false after the last release.
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                bDown1 = rb1.Contains(e.Location);
                bDown2 = rb2.Contains(e.Location);
                bDown3 = rb3.Contains(e.Location);
                bDown4 = rb4.Contains(e.Location);
                bDown5 = rb5.Contains(e.Location);
                bDown6 = rb6.Contains(e.Location);
            }

            base.OnMouseDown(e);
            this.Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Si el raton se suelta en una zona en la que ha sido pulsado...
            if (bDown1 && Button1Click != null)
            {
                // The release position is not checked: the event fires for the pressed cell even
                // if the pointer was released elsewhere. Events fire in cell order before
                // base.OnMouseUp, so ordinary MouseUp subscribers run after them.
                Button1Click(this, e);
            }
            if (bDown2 && Button2Click != null)
            {
                Button2Click(this, e);
            }
            if (bDown3 && Button3Click != null)
            {
                Button3Click(this, e);
            }
            if (bDown4 && Button4Click != null)
            {
                Button4Click(this, e);
            }
            if (bDown5 && Button5Click != null)
            {
                Button5Click(this, e);
            }
            if (bDown6 && Button6Click != null)
            {
                Button6Click(this, e);
            }

            // Desmarcamos todo
            bDown1 = bDown2 = bDown3 = bDown4 = bDown5 = bDown6 = false;

            base.OnMouseUp(e);
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            // Only the hover flags are cleared here. A cell held down while the pointer leaves
            // keeps its pressed colour until the button is released.
            bOver1 = bOver2 = bOver3 = bOver4 = bOver5 = bOver6 = false;

            base.OnMouseLeave(e);
            Invalidate();
        }
        #endregion ------------------------------------------------------------------------------------------------
        #region Resize
        protected override void OnResize(EventArgs e)
        {
            PropagateSizes();

            base.OnResize(e);
        }

        /// <summary>
        /// Splits the client area with integer division into a 3-by-2 grid. At 66 by 55, rb1 is
        /// (0,0,22,27), rb2 starts at x=22, rb3 at x=44, and the bottom row starts at y=27. The
        /// last pixel row, y=54, belongs to no cell.
        /// </summary>
        private void PropagateSizes()
        {
            // The outline comes from the client rectangle, with corner flags for the top-left and
            // bottom-left only and the value 3.
            borderPath = ZenveNo.UI.Shapes.GetRectanglePath(this.ClientRectangle, ZenveNo.UI.Corners.TopLeft | ZenveNo.UI.Corners.BottomLeft, 3);

            // Rectangulo 1
            rb1 = ClientRectangle;
            rb1.Width /= 3;
            rb1.Height /= 2;

            // Rectangulo 2
            rb2 = rb1;
            rb2.Offset(rb1.Width, 0);

            // Rectangulo 3
            rb3 = rb1;
            rb3.Offset(rb1.Width *2, 0);
            
            // Rectangulo 4
            rb4 = rb1;
            rb4.Offset(0, rb1.Height);
            
            // Rectangulo 5
            rb5 = rb4;
            rb5.Offset(rb1.Width, 0);
            
            // Rectangulo 6
            rb6 = rb4;
            rb6.Offset(rb1.Width *2, 0);
        }

        #endregion ------------------------------------------------------------------------------------------------
        #region Método para painting
        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics gGraphic = pevent.Graphics;
            gGraphic.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // A base call is not virtual, so this runs Control's own background painting,
            // including the parent backdrop behind the transparent BackColor, and skips the empty
            // override below. Painting the background here keeps it inside the double-buffered
            // pass.
            base.OnPaintBackground(pevent);

            // The order sets the layering: the body, then the separators over it, then the labels,
            // and last the highlight, which also tints the top-row labels.
            DrawBackground(gGraphic);
            DrawMargens(gGraphic);
            DrawLabels(gGraphic);
            DrawHeader(gGraphic);
        }

        /// <summary>
        /// Left empty so the framework's separate background pass does nothing. OnPaint paints the
        /// background itself.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // No hacer nada
        }

        private void DrawBackground(Graphics e)
        {
            // The fill runs from the lighter _BACK1 at the top to _BACK2 at the bottom. The
            // outline below uses the reversed gradient so the edge contrasts with the fill next to
            // it.
            using (LinearGradientBrush b = new LinearGradientBrush(ClientRectangle, _BACK1, _BACK2, LinearGradientMode.Vertical))
            {
                e.FillPath(b, borderPath);
            }

            using (Pen bp = new Pen(new LinearGradientBrush(ClientRectangle, _BACK2, _BACK1, LinearGradientMode.Vertical), 1))
            {
                e.DrawPath(bp, borderPath);
            }
        }

        /// <summary>
        /// Draws each separator as a dark line with a light line beside it, for an embossed look.
        /// At 66 by 55 the columns break at x=21 (dark) and 22 (light) and at x=43 and 44. The row
        /// breaks at y=27 (dark) and 28 (light), which matches the top of the bottom cells.
        /// </summary>
        private void DrawMargens(Graphics e)
        {
            int iTemp = Width / 3;
            int iTemp2 = Height / 2;

            // 1era columna: izquierda oscuro, derecha claro.
            using (Pen p = new Pen(_MC, 1))
            {
                e.DrawLine(p, new Point(iTemp, 0), new Point(iTemp, Height - 1));
            }
            using (Pen p = new Pen(_OSC, 1))
            {
                e.DrawLine(p, new Point(iTemp - 1, 0), new Point(iTemp - 1, Height - 1));
            }

            // 2á columna: izquierda oscuro, derecha claro.
            using (Pen p = new Pen(_MC, 1))
            {
                e.DrawLine(p, new Point(iTemp * 2, 0), new Point(iTemp * 2, Height - 1));
            }
            using (Pen p = new Pen(_OSC, 1))
            {
                e.DrawLine(p, new Point(iTemp * 2 - 1, 0), new Point(iTemp * 2 - 1, Height - 1));
            }

            // fila: arriba oscuro, abajo claro
            using (Pen p = new Pen(_MC, 1))
            {
                e.DrawLine(p, new Point(0, iTemp2 + 1), new Point(Width, iTemp2 + 1));
            }
            using (Pen p = new Pen(_OSC, 1))
            {
                e.DrawLine(p, new Point(0, iTemp2 + 0), new Point(Width, iTemp2 + 0));
            }
        }

        /// <summary>
        /// Each label is drawn centred in its cell, in the colour chosen from that cell's flags,
        /// and gets the control's Enabled state.
        /// </summary>
        private void DrawLabels(Graphics e)
        {
            Color c = this.GetLabelColor(bOver1, bDown1);
            Shapes.DrawText(e, rb1, text1, this.Font, System.Windows.Forms.HorizontalAlignment.Center, c, this.Enabled, true);

            c = this.GetLabelColor(bOver2, bDown2);
            Shapes.DrawText(e, rb2, text2, this.Font, System.Windows.Forms.HorizontalAlignment.Center, c, this.Enabled, true);

            c = this.GetLabelColor(bOver3, bDown3);
            Shapes.DrawText(e, rb3, text3, this.Font, System.Windows.Forms.HorizontalAlignment.Center, c, this.Enabled, true);

            c = this.GetLabelColor(bOver4, bDown4);
            Shapes.DrawText(e, rb4, text4, this.Font, System.Windows.Forms.HorizontalAlignment.Center, c, this.Enabled, true);

            c = this.GetLabelColor(bOver5, bDown5);
            Shapes.DrawText(e, rb5, text5, this.Font, System.Windows.Forms.HorizontalAlignment.Center, c, this.Enabled, true);

            c = this.GetLabelColor(bOver6, bDown6);
            Shapes.DrawText(e, rb6, text6, this.Font, System.Windows.Forms.HorizontalAlignment.Center, c, this.Enabled, true);
        }

        private void DrawHeader(Graphics e)
        {
            // Alpha 30 over white gives a faint sheen.
            using (SolidBrush brush = new SolidBrush(Color.FromArgb(30, Color.White)))
            {
                Rectangle r = this.ClientRectangle;
                r.Height /= 2;
                // The clip limits the fill to the top half, 27 pixels at the default height.
                // ResetClip restores full clipping so the Graphics is left unclipped for anything
                // painted after it.
                e.SetClip(r);
                e.FillPath(brush, borderPath);
                e.ResetClip();
            }
        }

        /// <summary>
        /// A press takes priority over hover, so a held cell shows DarkOrange even while the
        /// pointer is over it. Otherwise hover gives Orange, and an idle cell uses ForeColor.
        /// </summary>
        private Color GetLabelColor(bool bOver, bool bDown)
        {
            if (bDown)
            {
                return Color.DarkOrange;
            }
            if (bOver)
            {
                return Color.Orange;
            }

            return this.ForeColor;
        }
        #endregion ------------------------------------------------------------------------------------------------
    }
    #region Clases adicionales
    /// <summary>
    /// Design-time helper that the control's Designer attribute attaches to it.
    /// </summary>
    public class HorizontalSizeDesigner : ControlDesigner
    {
        public override SelectionRules SelectionRules
        {
            get
            {
                // bitwise operation to constrain sizing to the
                // horizontal axis
                SelectionRules rules = base.SelectionRules;
                // ANDing with both complements clears only the TopSizeable and BottomSizeable
                // flags and keeps every other rule from the base designer, such as moving and the
                // left and right handles.
                rules = rules & (~SelectionRules.TopSizeable & ~SelectionRules.BottomSizeable);

                // return the altered rules, where vertical sizing
                // has been removed.
                return rules;
            }
        }
    
    }
    #endregion ------------------------------------------------------------------------------------------------
}
