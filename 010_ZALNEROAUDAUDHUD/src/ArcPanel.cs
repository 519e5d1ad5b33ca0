/*
 * Draws a translucent panel whose lower edge is a shallow upward curve, with a soft shadow stroked
 * along that curve. Each resize rebuilds the shared curve path. Each paint first paints the
 * parent's background, then strokes the shadow and fills the region above the curve with a white
 * gradient. Both drawing steps read the same path, so it has to be rebuilt before they run.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using ZenveNo.UI;
using Panel = System.Windows.Forms.Panel;

namespace ZALNERO.AUD.AUDHUD
{
    public class ArcPanel : Panel
    {
        /// <summary>
        /// Open curve along the bottom edge, shared by the shadow and background drawing and
        /// rebuilt in place on every resize; it stays empty until the first resize.
        /// </summary>
        private GraphicsPath _arcPath;

        public ArcPanel()
        {
            _arcPath = new GraphicsPath();

            // A transparent back colour is only accepted once SupportsTransparentBackColor is set,
            // so these styles must come before InitializePanel. UserPaint, AllPaintingInWmPaint
            // and OptimizedDoubleBuffer route all drawing through the double-buffered OnPaint, and
            // ResizeRedraw repaints the whole surface on resize.
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ContainerControl, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            InitializePanel();
        }

        private void InitializePanel()
        {
            ComponentResourceManager scriptEditorResource = new ComponentResourceManager(typeof(ArcPanel));

            this.SuspendLayout();
            this.BackColor = Color.Transparent;
            // Resources for the panel itself are applied after the transparent colour is set, so
            // any value stored there wins.
            scriptEditorResource.ApplyResources(this, "this");
            this.EnabledChanged+=new EventHandler(ArcPanel_EnabledChanged);
            this.ResumeLayout(false);
        }

        protected override void OnResize(EventArgs e)
        {
            // The curve is rebuilt before the base call, which raises Resize and, with
            // ResizeRedraw, invalidates the control, so the next paint sees the curve for the new
            // size.
            BuildArc();
            base.OnResize(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // OnPaintBackground is overridden to do nothing, so the base background painting is
            // called here explicitly to show the parent through the transparent panel.
            base.OnPaintBackground(e);

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            DrawShadow(e.Graphics);
            DrawBackground(e.Graphics);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            //do nothing...OnPaint handles all painting
        }

        private void DrawShadow(Graphics g)
        {
            // The brush treats the curve as a closed shape; its colour positions run from the
            // outline (0) to the centre point (1), so the shadow colour peaks just inside the
            // outline at 0.05 and fades out by 0.4, and the 8-pixel pen shows that blend only
            // along the curve.
            using (PathGradientBrush p = new PathGradientBrush(_arcPath))
            {
                ColorBlend blend = new ColorBlend(4);
                blend.Colors = new Color[4] { Color.Transparent, Colors.Shadow, Color.Transparent, Color.Transparent };
                blend.Positions = new float[4] { 0f, .05f, .4f, 1f };
                p.InterpolationColors = blend;

                using(Pen pen = new Pen(p, 8))
                {
                    g.DrawPath(pen, _arcPath);
                }
            }
        }

        private void DrawBackground(Graphics g)
        {
            GraphicsPath backgroundPath = new GraphicsPath();

            // No curve exists before the first resize, so filling is skipped then.
            if (_arcPath.PathData.Points.Length == 0)
                return;

            // The curve ends at the right edge 15 pixels above the bottom; the lines then run up
            // the right side and down the left side, and CloseFigure joins the top-left back to
            // the curve's start.
            backgroundPath.AddPath(_arcPath, true);
            backgroundPath.AddLine(new Point(this.ClientRectangle.Right, this.ClientRectangle.Bottom - 15), new Point(this.ClientRectangle.Right, this.ClientRectangle.Top));
            backgroundPath.AddLine(new Point(this.ClientRectangle.Left, this.ClientRectangle.Top), new Point(this.ClientRectangle.Left, this.ClientRectangle.Bottom - 15));
            backgroundPath.CloseFigure();

            PathGradientBrush p = new PathGradientBrush(backgroundPath);
            ColorBlend blend = new ColorBlend(3);
            // The shape's outline stays fully transparent, reaching alpha 60 white 10% of the way
            // inward and alpha 120 at the centre.
            blend.Colors = new Color[] { Color.Transparent, Color.FromArgb(60, Color.White), Color.FromArgb(120, Color.White) };
            blend.Positions = new float[3] { 0f, 0.1f, 1f };
            p.InterpolationColors = blend;
            g.FillPath(p, backgroundPath);

            p.Dispose();
            backgroundPath.Dispose();
        }

        private void BuildArc()
        {
            _arcPath.Reset();

            // The two ends sit 15 pixels above the bottom and the midpoint 20 pixels higher; for a
            // 200x100 client area the points are (0,85), (100,65) and (200,85), and the curve bows
            // upward through them. Width / 2 uses integer division.
            PointF[] points = new PointF[3] { new PointF(this.ClientRectangle.Left, this.ClientRectangle.Height-15), new PointF(this.ClientRectangle.Left + this.ClientRectangle.Width / 2, this.ClientRectangle.Height - 15 - 20), new PointF(this.ClientRectangle.Right, this.ClientRectangle.Height-15) };
            _arcPath.AddCurve(points);
        }

        private void ArcPanel_EnabledChanged(object sender, EventArgs e)
        {
        }
    }
}
