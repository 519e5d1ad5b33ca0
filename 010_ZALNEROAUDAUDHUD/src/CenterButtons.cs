/*
 * Hosts four child buttons on a transparent surface and shows only a subset of them, depending on
 * the chosen display style. The Style setter passes the style to the centre button, then sets each
 * child's visibility and the centre button's position. OnPaint keeps the QuickSIN score button
 * horizontally centred. The children must exist before Style is set, which is why the constructor
 * builds them first.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace ZALNERO.AUD.AUDHUD
{
    [Designer(typeof(HorizontalSizeDesigner))]
    public class CenterButtons : UserControl
    {
        private DisplayStyle _style = DisplayStyle.Tone;
        private IContainer _dC;
        private StoreButton _store;
        private ScoreButton _score;
        private ScoreButtonQS _scoreQS;
        private CenterButton _center;

        [Browsable(true), Category("Controls"), Description("Score button")]
        public ScoreButton ScoreButton
        {
            get { return _score; }
        }

        [Browsable(true), Category("Controls"), Description("Score button QuickSIN")]
        public ScoreButtonQS ScoreButtonQS
        {
            get { return _scoreQS; }
        }

        [Browsable(true), Category("Controls"), Description("Store button")]
        public StoreButton StoreButton
        {
            get { return _store; }
        }

        [Browsable(true), Category("Controls"), Description("Center button")]
        public CenterButton CenterButton
        {
            get { return _center; }
        }

        /// <summary>
        /// Gets or sets the style.
        /// </summary>
        /// <value>The style.</value>
        [Browsable(true), Category("Layout"), Description("Gets or sets the style."), DefaultValue(DisplayStyle.Tone)]
        public DisplayStyle Style
        {
            get { return _style; }
            set
            {
                // The QuickSIN button is hidden first in every case, so only the QuickSin branch
                // ever shows it. The centre button gets the style even when it ends up hidden.
                _style = value;
                _center.Style = value;
                _scoreQS.Visible = false;

                // MHA hides all four buttons.
                if (_style == DisplayStyle.MHA)
                {
                    _center.Visible = false;
                    _score.Visible = false;
                    _store.Visible = false;
                    this.Invalidate();
                    return;
                }

                if (_style == DisplayStyle.QuickSin)
                {
                    _center.Visible = false;
                    _score.Visible = false;
                    _store.Visible = false;
                    _scoreQS.Visible = true;
                    this.Invalidate();
                    return;
                }

                // In the remaining styles, SpeechMode2 swaps the centre button for the score
                // button. Admin and SpeechMode2 show the store button and pin the centre at x=0.
                // Every other style hides the store button and shifts the centre button to x=17.
                _center.Visible = (_style != DisplayStyle.SpeechMode2);
                _score.Visible = (_style == DisplayStyle.SpeechMode2);

                if (_style == DisplayStyle.Admin || _style == DisplayStyle.SpeechMode2)
                {
                    _center.Location = new Point(0, 0);
                    _store.Visible = true;
                }
                else
                {
                    _center.Location = new Point(17, 0);
                    _store.Visible = false;
                }

                this.Invalidate();
            }
        }

        public CenterButtons()
        {
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.ContainerControl, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            InitializeComponent();
            this.BackColor = Color.Transparent;
            // InitializeComponent must run first, because the setter dereferences the child
            // fields. This call also replaces the HLS style given to the centre button during
            // initialisation with Tone and applies Tone's layout.
            this.Style = DisplayStyle.Tone;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The Style setter always hides the store button in QuickSin, so this recentres the
            // QuickSIN button on each paint; for example, a 106-wide control with a 50-wide button
            // gives Left = 28.
            if (this.Style == DisplayStyle.QuickSin && !_store.Visible)
            {
                _scoreQS.Left = (this.Width - _scoreQS.Width) / 2;
            }

            base.OnPaint(e);
        }

        protected override void Dispose(bool disposing)
        {
            // The container is disposed only on an explicit Dispose, not from the finalizer; the
            // base call then disposes the control itself.
            if (disposing && (_dC != null))
            {
                _dC.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the children, applies each one's stored resources by name, and adds them to
        /// Controls. The Style setter later overrides their visibility and the centre button's
        /// location.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CenterButtons));
            this._store = new StoreButton();
            this._center = new CenterButton();
            this._score = new ScoreButton();
            this._scoreQS = new ScoreButtonQS();
            this.SuspendLayout();
            // 
            // _store
            // 
            this._store.BackColor = Color.Transparent;
            resources.ApplyResources(this._store, "_store");
            this._store.Name = "_store";
            // 
            // _center
            // 
            this._center.BackColor = Color.Transparent;
            this._center.CheckedLeft = false;
            this._center.CheckedRight = false;
            resources.ApplyResources(this._center, "_center");
            this._center.Name = "_center";
            this._center.Style = DisplayStyle.HLS;
            // 
            // _score
            // 
            this._score.BackColor = Color.Transparent;
            resources.ApplyResources(this._score, "_score");
            this._score.Name = "_score";
            // 
            // _scoreQS
            // 
            this._scoreQS.BackColor = Color.Transparent;
            resources.ApplyResources(this._scoreQS, "_scoreQS");
            this._scoreQS.Name = "_scoreQS";
            // 
            // CenterButtons
            // 
            resources.ApplyResources(this, "this");
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this._store);
            this.Controls.Add(this._center);
            this.Controls.Add(this._score);
            this.Controls.Add(this._scoreQS);
            this.MinimumSize = new Size(106, 57);
            this.Name = "CenterButtons";
            this.ResumeLayout(false);
        }
    }
}
