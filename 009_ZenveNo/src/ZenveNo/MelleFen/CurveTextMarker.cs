/*
 * Implements a chart marker made of a text box and a thin triangular pointer running from the box
 * to a target screen point. The constructor calls AttachToChart, which builds the text style, the
 * text renderer and the triangle mesh that the style properties read and write. On each draw,
 * DrawMarker chooses the text alignment from where the box sits relative to the target, adds the
 * pointer triangle and updates the text geometry. DrawBackground then renders the pointer and the
 * text. Font and alignment changes, geometry updates and hit tests all lock on the marker itself.
 */
using System;
using System.Drawing;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ChartRendering;
using Rendering2;
using TriangleMeshes;

namespace ZenveNo.MelleFen
{
    public class CurveTextMarker : Marker, IMarkerRenderable
    {
        Microsoft.DirectX.Vector3 MarkerPosition = new Microsoft.DirectX.Vector3();
        private TextRenderer2 textRectangle;
        private TextStyle uiElement;
        private TriangleMesh MarkerElement;
        /// <summary>
        /// Point where the pointer's tip is drawn, set through SetTargetPoint.
        /// </summary>
        private Point MarkerScreenPosition;
        private XYPoint MarkerPlotPosition;
        private bool _IsMarked = false;
        /// <summary>
        /// When false, DrawMarker adds no pointer triangle.
        /// </summary>
        private bool MarkerVisible = true;
        private bool _AutoFlip = false;
        private bool _AutoMarkerStartPosition = true;
        private bool _AutoMarkerPosition = true;
        /// <summary>
        /// These two flags are only stored and returned through Set/GetNeedsRefresh and
        /// Set/GetWasUpdated; this class does not act on either.
        /// </summary>
        private bool _tempHideMarkedStatus = false;
        private bool _tempMarkedStatus = false;

        public string Text
        {
            // The text lives in the text renderer, not in this class.
            get { return textRectangle.GetText(); }
            set { textRectangle.SetText(value); }
        }

        public Color TextColor
        {
            get { return uiElement.TextColor; }
            // Also colors the pointer. Setting Color.Empty hides the pointer, because
            // DrawBackground skips it when its fill color is empty.
            set { uiElement.TextColor = value; MarkerElement.fillColor = value; }
        }

        public bool Marked
        {
            get { return _IsMarked; }
            set
            {
                _IsMarked = value;
                
                // Builds a new font of the same family and size and assigns it through the Font
                // setter, so the change is flagged like any other font change. Any other style,
                // such as Italic, is replaced by Bold or Regular.
                if (_IsMarked)
                   Font = new Font(uiElement.Font.FontFamily, uiElement.Font.Size, FontStyle.Bold);
                else
                    Font = new Font(uiElement.Font.FontFamily, uiElement.Font.Size, FontStyle.Regular);
            }
        }

        public bool AutoMarkerStartPosition
        {
            get { return _AutoMarkerStartPosition; }
            set { _AutoMarkerStartPosition = value; }
        }

        public bool AutoMarkerPosition
        {
            get { return _AutoMarkerPosition; }
            set { _AutoMarkerPosition = value; }
        }

        public XYPoint MarkerStartPosition
        {
            get { return MarkerPlotPosition; }
            set { MarkerPlotPosition = value; }
        }

        internal bool GetAutoFlip()
        {
            return _AutoFlip;
        }
        internal void SetAutoFlip(bool value)
        {
            _AutoFlip = value;
        }

        internal Point GetTargetPoint()
        {
            return MarkerScreenPosition;
        }
        internal void SetTargetPoint(Point value)
        {
            MarkerScreenPosition = value;
        }

        internal bool GetDrawPointer()
        {
            return MarkerVisible;
        }
        internal void SetDrawPointer(bool value)
        {
            MarkerVisible = value;
        }

        internal void SetNeedsRefresh(bool value)
        {
            _tempHideMarkedStatus = value;
        }
        internal bool GetNeedsRefresh()
        {
            return _tempHideMarkedStatus;
        }

        internal void SetWasUpdated(bool value)
        {
            _tempMarkedStatus = value;
        }
        internal bool GetWasUpdated()
        {
            return _tempMarkedStatus;
        }

        public Color FillColor
        {
            get { return uiElement.FillColor; }
            set { uiElement.FillColor = value; }
        }

        public Color ShadowColor
        {
            get { return uiElement.ShadowColor; }
            set { uiElement.ShadowColor = value; }
        }

        public float ShadowSize
        {
            get { return uiElement.ShadowSize; }
            set { uiElement.ShadowSize = value; }
        }
        public float CornerRounding
        {
            get { return uiElement.CornerRounding; }
            set { uiElement.CornerRounding = value; }
        }

        public Font Font
        {
            get { return uiElement.Font; }
            set
            {
                // Setting uiChanged under the lock keeps the new font and its flag together with
                // respect to DrawMarker, which takes the same lock.
                lock (this)
                {
                    uiElement.Font = value;
                    uiChanged = true;
                }
            }
        }

        public FontStyle FontStyle
        {
            get { return uiElement.Font.Style; }
            set
            {
                // Taking the lock again inside the Font setter is allowed, since Monitor locks are
                // reentrant. Family and size are kept and only the style changes.
                lock (this)
                {
                    Font = new Font(uiElement.Font.FontFamily, uiElement.Font.Size, value);                    
                }
            }
        }

        public ContentAlignment TextAlignment
        {
            get { return uiElement.Alignment; }
            set
            {
                lock (this)
                {
                    uiElement.Alignment = value;
                    uiChanged = true;
                }
            }
        }

        public TextBoxStyle TextBoxStyle
        {
            // Each flag empties its color when cleared. When set, it keeps an existing color or
            // fills in a default. Example: Frame|Fill on a marker whose colors are all empty gives
            // a black frame, a white fill and no shadow.
            set
            {

                //empty colors disable the corresponding property
                if ((value & TextBoxStyle.Frame) == 0)
                    color = Color.Empty;
                else if (color == Color.Empty)
                    color = Color.Black;

                if ((value & TextBoxStyle.Fill) == 0)
                    uiElement.FillColor = Color.Empty;
                else if (uiElement.FillColor == Color.Empty)
                    uiElement.FillColor = Color.White;

                if ((value & TextBoxStyle.Shadow) == 0)
                    uiElement.ShadowColor = Color.Empty;
                else if (uiElement.ShadowColor == Color.Empty)
                    uiElement.ShadowColor = Color.Gray;
            }
        }

        private object _Tag;
        public object Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }


        /// <summary>
        /// Sizes come from the text renderer's current layout.
        /// </summary>
        internal override int GetTextWidth()
        {
            return textRectangle.GetWidth();
        }
        internal override int GetTextHeight()
        {
            return textRectangle.GetHeight();
        }

        #region constructor
        /// <summary>
        /// Resets the flags and builds the style, text renderer and mesh through AttachToChart,
        /// then centers the text. DrawMarker replaces this alignment on every draw.
        /// </summary>
        internal CurveTextMarker(Chart parent, bool xPositionMoveable, bool yPositionMoveable, ContentAlignment alignment)
            : base(parent, xPositionMoveable, yPositionMoveable)
        {
            MarkerPosition = new Microsoft.DirectX.Vector3();
            _AutoMarkerStartPosition = true;
            _AutoMarkerPosition = true;
            _IsMarked = false;
            AttachToChart(parent);
            uiElement.Alignment = ContentAlignment.MiddleCenter;

        }
        #endregion

        #region overridden methods
        internal override void DrawMarker(DrawingStrategy drawingStrategy)
        {
            lock (this)
            {
                // If the box's Y is smaller than the target's Y, the text is aligned BottomCenter
                // on its position and the pointer base moves 5 pixels down. Otherwise the text is
                // aligned TopCenter and there is no offset.
                Point URPoint = ScreenPosition;
                int yoffset = 0;
                //add margin
                if (URPoint.Y < MarkerScreenPosition.Y)
                {
                    uiElement.Alignment = ContentAlignment.BottomCenter;                  
                    yoffset = 5;
                }
                else
                {
                    uiElement.Alignment = ContentAlignment.TopCenter;
                }

                //add pivot stuff to DX sprite
                if (MarkerVisible)
                {
                    // The tip sits at the target and the base is 2 pixels wide at the box
                    // position. Example: with the box at (100,40) and the target at (120,80), 40 <
                    // 80 gives yoffset 5, so the corners are (120,80), (99,45) and (101,45).
                    Microsoft.DirectX.Vector3 P1 = new Microsoft.DirectX.Vector3(MarkerScreenPosition.X, MarkerScreenPosition.Y, 0);
                    Microsoft.DirectX.Vector3 P2 = new Microsoft.DirectX.Vector3(URPoint.X - 1, URPoint.Y + yoffset, 0);
                    Microsoft.DirectX.Vector3 P3 = new Microsoft.DirectX.Vector3(URPoint.X + 1, URPoint.Y + yoffset, 0);
                    MarkerElement.AddTriangle(P1, P2, P3);
                }

                // color is the frame color chosen by the TextBoxStyle setter; it is copied into
                // the style here, on each draw.
                uiElement.FrameColor = color;
                textRectangle.SetPosition(ScreenPosition);
                // The text is laid out at the marker's current screen position, after the
                // alignment above has been chosen.
                textRectangle.UpdateGeometry(false, drawingStrategy);
            }
        }

        internal override void DrawBackground(DrawingStrategy drawingStrategy)
        {
            //draw pivot
            if (MarkerElement.fillColor != Color.Empty)
                MarkerElement.Render(drawingStrategy);

            textRectangle.Draw(drawingStrategy);
        }
        internal override bool HitTest(Point Location)
        {
            lock (this)
            {
                // Only the text box counts for hits; the pointer triangle does not.
                Rectangle r = textRectangle.GetBounds();
                return r.Contains(Location);
            }
        }
        #endregion

        #region private methods
        internal override void AttachToChart(Chart parent)
        {
            // The base attachment runs first, then the style, text renderer and mesh are created,
            // all on the device host returned by the chart.
            ChartRenderer renderer = parent.GetDeviceHost();

            //init base
            base.AttachToChart(parent);

            uiElement = new TextStyle(renderer);
            textRectangle = new TextRenderer2(parent, uiElement);
            MarkerElement = new TriangleMesh(renderer.GraphicsDevice);
        }

        #endregion

        #region dispose

        protected override void DoDispose()
        {
            // Base cleanup runs first, then the text renderer and the mesh are disposed, each
            // skipped if null.
            base.DoDispose();
            if (textRectangle != null)
                textRectangle.Dispose();
            if (MarkerElement != null)
                MarkerElement.Dispose();
        }

        #endregion
    }
}
