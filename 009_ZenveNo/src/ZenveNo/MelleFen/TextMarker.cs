/*
 * Draws a text box in a chart at the marker's screen position, with frame, fill, shadow, font and
 * alignment taken from a shared TextStyle. AttachToChart creates the style from the chart's
 * renderer and a TextRenderer2 built on it, and the constructor relies on that having happened
 * before it sets the alignment. UpdateGeometry copies the marker's colour into the style as the
 * frame colour and positions the text renderer; Draw draws the base marker and then the text. Hit
 * testing and size queries go to the text renderer's bounds and size.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;

using Microsoft.DirectX;

namespace ZenveNo.MelleFen
{
    /// <summary>
    /// A text intended to label something in a chart, in screen coordinates of its parents.
    /// </summary>
    public class TextMarker : Marker, IMarkerRenderable
    {
        private Vector3[] tariff = new Vector3[1];

        private Vector3 textToMarkerOffset = new Vector3();

        /// <summary>
        /// Style object shared with the text renderer; the colour, font and shadow properties below
        /// read and write it directly.
        /// </summary>
        private TextStyle Decor;

        /// <summary>
        /// Created in AttachToChart; Text, size and hit tests all go through it, so they need that
        /// call to have run.
        /// </summary>
        private TextRenderer2 text;

        /// <summary>
        /// Textual content of the object.
        /// </summary>
        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return text.GetText(); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { 
                text.SetText((string)value); 
            }
        }

        /// <summary>
        /// Size in px of the textbox containing the Text.
        /// </summary>
        public System.Drawing.Size TextBoxSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return new Size(text.GetWidth(), text.GetHeight()); }
        }

        /// <summary>
        /// Text box fill color.
        /// </summary>
        public System.Drawing.Color FillColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Decor.FillColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Decor.FillColor = value; }
        }

        /// <summary>
        /// Shadow color. Use Color.Empty for a transparent shadow.
        /// </summary>
        public System.Drawing.Color ShadowColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Decor.ShadowColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Decor.ShadowColor = value; }
        }

        /// <summary>
        /// Text color.
        /// </summary>
        public System.Drawing.Color TextColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Decor.TextColor; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Decor.TextColor = value; }
        }

        /// <summary>
        /// Shadow distance in px.
        /// </summary>
        public float ShadowSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Decor.ShadowSize; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Decor.ShadowSize = value; }
        }

        /// <summary>
        /// Corner radius in px.
        /// </summary>
        public float CornerRounding
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Decor.CornerRounding; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Decor.CornerRounding = value; }
        }

        public System.Drawing.Font Font
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return Decor.Font;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                lock (this)
                {
                    Decor.Font = value;
                    // Font and alignment changes set uiChanged under the lock; the colour and
                    // shadow setters only change the style.
                    uiChanged = true;
                }
            }
        }

        public System.Drawing.ContentAlignment TextAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Decor.Alignment; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                lock (this)
                {
                    Decor.Alignment = value;
                    uiChanged = true;
                }
            }
        }

        public TextBoxStyle TextBoxStyle
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Frame drawing is controlled by the marker colour, which UpdateGeometry copies
                // into the style's FrameColor; an empty colour means no frame.
                if ((value & TextBoxStyle.Frame) != 0)
                {
                    // An existing colour is kept when the flag is set, and a default is applied
                    // only when none was set.
                    if (color == Color.Empty)
                        color = Color.Black;
                }
                else
                    color = Color.Empty;

                // Same rule for fill and shadow: a set flag keeps the current colour or falls back
                // to white or gray; a clear flag empties it.
                if ((value & TextBoxStyle.Fill) != 0)
                {
                    if (Decor.FillColor == Color.Empty)
                        Decor.FillColor = Color.White;
                }
                else
                    Decor.FillColor = Color.Empty;

                if ((value & TextBoxStyle.Shadow) != 0)
                {
                    if (Decor.ShadowColor == Color.Empty)
                        Decor.ShadowColor = Color.Gray;
                }
                else
                    Decor.ShadowColor = Color.Empty;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal TextMarker(Chart parent,
            bool xPositionMoveable, bool yPositionMoveable, System.Drawing.ContentAlignment alignment)
            : base(parent, xPositionMoveable, yPositionMoveable)
        {
            // Called here so that Decor exists before its alignment is set on the next line.
            AttachToChart(parent);

            Decor.Alignment = alignment;
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal override void UpdateGeometry(Rendering2.DrawingStrategy drawingStrategy)
        {
            lock (this)
            {
                // The frame colour is refreshed on every geometry update, so changes to the marker
                // colour or TextBoxStyle take effect on the next update.
                Decor.FrameColor = color;

                text.SetPosition(ScreenPosition);

                text.UpdateGeometry(false, drawingStrategy);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal override void Draw(Rendering2.DrawingStrategy drawingStrategy)
        {
            base.Draw(drawingStrategy);
            text.Draw(drawingStrategy);
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal override bool HitTest(System.Drawing.Point Location)
        {
            lock (this)
            {
                var box = text.GetBounds();
                // Only the text box counts as a hit, in the same coordinates as its bounds.
                return box.Contains(Location);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal override int GetWidth()
        {
            return text.GetWidth();
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal override int GetHeight()
        {
            return text.GetHeight();
        }

        // Compute the text to marker offset according 
        // to the alignment (e) of the text.
        [MethodImpl(MethodImplOptions.NoInlining)] 
        private void GetTextAlignOffset(System.Drawing.ContentAlignment e)
        {
            // Left alignments give X = +1 and right ones give X = -1; in the next switch top gives
            // Y = +1 and bottom gives Y = -1, and centre or middle give 0. Example: BottomRight
            // yields (-1, -1). A value outside these nine leaves the component unchanged.
            switch (e)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                case System.Drawing.ContentAlignment.MiddleLeft:
                case System.Drawing.ContentAlignment.BottomLeft:
                    textToMarkerOffset.X = 1.0F;
                    break;
                case System.Drawing.ContentAlignment.TopCenter:
                case System.Drawing.ContentAlignment.MiddleCenter:
                case System.Drawing.ContentAlignment.BottomCenter:
                    textToMarkerOffset.X = 0;
                    break;
                case System.Drawing.ContentAlignment.TopRight:
                case System.Drawing.ContentAlignment.MiddleRight:
                case System.Drawing.ContentAlignment.BottomRight:
                    textToMarkerOffset.X = -1.0F;
                    break;
            }

            switch (e)
            {
                case System.Drawing.ContentAlignment.TopLeft:
                case System.Drawing.ContentAlignment.TopRight:
                case System.Drawing.ContentAlignment.TopCenter:
                    textToMarkerOffset.Y = +1.0f;
                    break;
                case System.Drawing.ContentAlignment.BottomLeft:
                case System.Drawing.ContentAlignment.BottomRight:
                case System.Drawing.ContentAlignment.BottomCenter:
                    textToMarkerOffset.Y = -1.0f;
                    break;
                case System.Drawing.ContentAlignment.MiddleLeft:
                case System.Drawing.ContentAlignment.MiddleCenter:
                case System.Drawing.ContentAlignment.MiddleRight:
                    textToMarkerOffset.Y = 0;
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        protected override void DoDispose()
        {
            base.DoDispose();
            
            // The text renderer is disposed only if AttachToChart created it.
            if (text != null) 
                text.Dispose();

            if (Decor != null)
                Decor = null;

            tariff = null;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)] 
        internal override void AttachToChart(Chart parent)
        {
            // The renderer host is taken from the chart before the base attach; it is what the new
            // TextStyle is built with.
            ChartRendering.ChartRenderer rm = parent.GetDeviceHost();
            base.AttachToChart(parent);
            
            Decor = new TextStyle(rm);
            // The renderer is given the same Decor that the style properties change, so property
            // changes and rendering use one style.
            text = new TextRenderer2(parent, Decor);
        }
    }
}
