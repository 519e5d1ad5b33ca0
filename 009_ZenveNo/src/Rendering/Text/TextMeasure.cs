/*
 * Pairs a GDI font with a Direct3D font built from it on the renderer's graphics device, so that
 * text can be measured and drawn through Direct3D while the base font stays available.
 */
using System.Drawing;
using Generic = System.Collections.Generic;
using Microsoft.DirectX.Direct3D;
using ChartRendering;

namespace Rendering.Text
{
    internal class TextMeasure
    {
        private readonly ChartRenderer myRenderer;
        private System.Drawing.Font _NormalFont;
        private Microsoft.DirectX.Direct3D.Font _Font;

        //constructor
        public TextMeasure(ChartRenderer renderer, System.Drawing.Font font)
        {
            myRenderer = renderer;
            _NormalFont = font;
            CreateD3DFont();
        }

        #region getter/setter
        public Microsoft.DirectX.Direct3D.Font GetD3DFont()
        {
            return _Font;
        }
        public System.Drawing.Font GetBaseFont()
        {
            return _NormalFont;
        }
        #endregion


        #region private methods
        /// <summary>
        /// Rebuilds the Direct3D font from the stored base font. With no device the font becomes
        /// null, and GetD3DFont then returns null.
        /// </summary>
        internal void CreateD3DFont()
        {
            if (myRenderer.GraphicsDevice != null)
                _Font = new Microsoft.DirectX.Direct3D.Font(myRenderer.GraphicsDevice, _NormalFont);
            else
                _Font = null;
        }
        #endregion
    }
}
