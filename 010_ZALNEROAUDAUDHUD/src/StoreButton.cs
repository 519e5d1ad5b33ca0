/*
 * Custom-painted WinForms button. The mouse handlers track hover and a left-button press, and each
 * one invalidates the control. OnPaint then fills a path with rounded bottom corners using a
 * vertical gradient and draws the text in a colour chosen from that state. The path is rebuilt on
 * every resize, and the background is painted inside OnPaint, so the transparent background, fill
 * and text are drawn in one double-buffered pass.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ZALNERO.AUD.AUDHUD
{
    /// <summary>
    /// Store button beside the centre button; a left click raises Click.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [Designer(typeof(HorizontalSizeDesigner))]
    public class StoreButton : Control
    {
        /// <summary>
        /// Set by OnMouseMove and cleared on leave; only the text colour reads it.
        /// </summary>
        bool mouseOver;
        /// <summary>
        /// True only while the left button is held, so other buttons never show the pressed colour.
        /// </summary>
        bool mouseDown;
        /// <summary>
        /// Stays an empty path until OnResize builds it, so nothing is filled or outlined before
        /// the first resize.
        /// </summary>
        GraphicsPath ControlBorder;

        /// <summary>
        /// Reaches the text only as the initial ForeColor; the outline is drawn in
        /// FillColorGradient.
        /// </summary>
        private static readonly Color BorderColor = ZenveNo.UI.Colors.GreenDarkB;
        private static readonly Color FillColor = Color.FromArgb(210, 225, 228);
        private static readonly Color FillColorGradient = Color.FromArgb(170, 197, 203);

        public StoreButton()
        {
            ControlBorder = new GraphicsPath();

            // ResizeRedraw with double buffering repaints the whole control on resize without
            // flicker, and SupportsTransparentBackColor allows the Transparent BackColor set
            // below.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ContainerControl, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            InitializeComponents();
        }

        private void InitializeComponents()
        {
            BackColor = Color.Transparent;
            Text = Properties.Resources.CenterButton_InitializeComponent_StoreButton;
            Width = 33;
            Height = 57;
            Font = new Font("Tahoma", 8, FontStyle.Bold);
            ForeColor = BorderColor;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            mouseOver = ClientRectangle.Contains(e.Location);
            base.OnMouseMove(e);
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            mouseDown = e.Button == MouseButtons.Left;
            base.OnMouseDown(e);
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Cleared on any button release, even when the pointer is no longer over the control.
            mouseDown = false;
            base.OnMouseUp(e);
            Invalidate();
        }

        protected override void OnMouseLeave(System.EventArgs e)
        {
            mouseOver = false;
            base.OnMouseLeave(e);
            Invalidate();
        }

        protected override void OnResize(System.EventArgs e)
        {
            // Only the two bottom corners are rounded, with radius 3, and the path always matches
            // the current client rectangle.
            ControlBorder = ZenveNo.UI.Shapes.GetRectanglePath(ClientRectangle, ZenveNo.UI.Corners.BottomLeftBottomRight, 3);
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Graphics g = pevent.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The OnPaintBackground override is empty, so the background is painted here first,
            // under the fill.
            base.OnPaintBackground(pevent);

            using (LinearGradientBrush fill = new LinearGradientBrush(ClientRectangle, FillColor, FillColorGradient, LinearGradientMode.Vertical))
            {
                g.FillPath(fill, ControlBorder);
            }
            using (Pen border = new Pen(FillColorGradient, 1))
            {
                g.DrawPath(border, ControlBorder);
            }

            // Pressed wins over hover: DarkOrange while held, Orange on hover, otherwise
            // ForeColor.
            Color color = mouseDown ? Color.DarkOrange : mouseOver ? Color.Orange : ForeColor;
            ZenveNo.UI.Shapes.DrawText(g, ClientRectangle, Text ?? "", Font, HorizontalAlignment.Center, color, Enabled, true);
        }

        /// <summary>
        /// Left empty so the background is drawn only at the start of OnPaint.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }
    }
}
