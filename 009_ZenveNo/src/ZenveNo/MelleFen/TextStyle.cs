/*
 * Holds the font, colours, shadow size, corner rounding and alignment of a text box, and caches
 * the renderer's font entry for the current font. Setting Font fetches a new TextMeasure from the
 * renderer each time, so GetTextMeasure follows Font. The constructor defaults to a 10-point
 * sans-serif font, black text, MiddleCenter and empty fill, shadow and frame colours.
 * GetDirectXAlignment separately maps a ContentAlignment to Direct3D text flags.
 */
using System.Drawing;
using Microsoft.DirectX.Direct3D;
using ChartRendering;
using Rendering.Text;

namespace ZenveNo.MelleFen
{
    /// <summary>
    /// Font, colours and alignment of a text box. An empty colour switches that part off.
    /// </summary>
    internal class TextStyle
    {
        private readonly ChartRenderer renderer;
        private System.Drawing.Font font;
        private TextMeasure textMeasure;

        public TextStyle(ChartRenderer renderer)
        {
            this.renderer = renderer;
            // Set through the property so the text measure is fetched too; this needs the renderer
            // stored on the line before.
            Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 10.0f, FontStyle.Regular);
            TextColor = Color.Black;
            FillColor = Color.Empty;
            ShadowColor = Color.Empty;
            FrameColor = Color.Empty;
            Alignment = ContentAlignment.MiddleCenter;
        }

        public System.Drawing.Font Font
        {
            get { return font; }
            set
            {
                font = value;
                textMeasure = renderer.GetFontEntry(value);
            }
        }

        public Color TextColor { get; set; }

        public Color FillColor { get; set; }

        public Color ShadowColor { get; set; }

        public Color FrameColor { get; set; }

        public float ShadowSize { get; set; }

        public float CornerRounding { get; set; }

        public ContentAlignment Alignment { get; set; }

        public TextMeasure GetTextMeasure()
        {
            return textMeasure;
        }

        public static DrawTextFormat GetDirectXAlignment(ContentAlignment alignment)
        {
            // NoClip is always set; left and top need no flag, so TopLeft gives NoClip alone.
            DrawTextFormat format = DrawTextFormat.NoClip;
            switch (alignment)
            {
                case ContentAlignment.TopCenter:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.BottomCenter:
                    format |= DrawTextFormat.Center;
                    break;
                case ContentAlignment.TopRight:
                case ContentAlignment.MiddleRight:
                case ContentAlignment.BottomRight:
                    format |= DrawTextFormat.Right;
                    break;
            }
            // The vertical part is chosen separately from the horizontal; BottomRight, for
            // example, adds Right in the first switch and Bottom here.
            switch (alignment)
            {
                case ContentAlignment.MiddleLeft:
                case ContentAlignment.MiddleCenter:
                case ContentAlignment.MiddleRight:
                    format |= DrawTextFormat.VerticalCenter;
                    break;
                case ContentAlignment.BottomLeft:
                case ContentAlignment.BottomCenter:
                case ContentAlignment.BottomRight:
                    format |= DrawTextFormat.Bottom;
                    break;
            }
            return format;
        }
    }
}
