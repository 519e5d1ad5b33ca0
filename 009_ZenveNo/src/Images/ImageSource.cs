using System;
using System.Drawing;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Rendering2;

namespace Images
{
    /// <summary>
    /// A bitmap to draw on a chart, with its Direct3D texture when the chart has a device.
    /// </summary>
    internal class ImageSource : IDisposable
    {
        private readonly Device device;
        private Bitmap bitmap;
        private Texture texture;
        private Vector3 position;

        public ImageSource(Device device)
        {
            this.device = device;
        }

        /// <summary>
        /// The texture; null without a device.
        /// </summary>
        public Texture Image
        {
            get { return texture; }
        }

        public void SetBitmap(Bitmap value)
        {
            bitmap = value;
            if (texture != null)
            {
                texture.Dispose();
                texture = null;
            }
            if (device != null && bitmap != null)
                texture = new Texture(device, bitmap, Usage.None, Pool.Managed);
        }

        public Bitmap GetBitmap()
        {
            return bitmap;
        }

        public Image GetFullImage()
        {
            return bitmap;
        }

        /// <summary>
        /// Sets the top-left pixel where the next draw puts the image.
        /// </summary>
        public void DrawOrDeferRender(int x, int y)
        {
            position = new Vector3(x, y, 0);
        }

        public void DrawScaledOrDeferRender(DrawingStrategy drawingStrategy, double scale)
        {
            if (bitmap != null)
                drawingStrategy.DrawImage(this, position, new Vector3(), scale);
        }

        public void Dispose()
        {
            if (texture != null)
            {
                texture.Dispose();
                texture = null;
            }
        }
    }
}
