/*
 * Chart marker that draws a bitmap at its screen position, shifted by an offset derived from a
 * ContentAlignment and the current scale. UpdateOffset recomputes that offset whenever the bitmap
 * or the scale changes, and both HitTest and UpdateGeometry add it to the base ScreenPosition.
 * When the marker is attached to a chart, the bitmap is moved into a new ImageSource bound to that
 * chart's graphics device. Hit testing, geometry updates and drawing hold a lock on the marker.
 */
namespace ZenveNo.MelleFen
{
    using ChartRendering;
    using Images;
    using Rendering2;
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;

    public class BitmapMarker : Marker
    {
        private ImageSource _bitmap;
        /// <summary>
        /// Pixel shift from the marker's reference point to the bitmap's top-left corner; set only
        /// by UpdateOffset.
        /// </summary>
        private Point _offsetFromReferencePoint;
        private readonly ContentAlignment alignment;
        /// <summary>
        /// Unscaled bitmap size, used as the hit-test rectangle.
        /// </summary>
        private Size _bitmapSize;
        private double _scale;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal BitmapMarker(Chart parent, Bitmap bitmap, bool xPositionMoveable, bool yPositionMoveable, ContentAlignment alignment) : base(parent, xPositionMoveable, yPositionMoveable)
        {
            this.Scale = 1.0;
            this._bitmap.SetBitmap(bitmap);
            this._bitmapSize = bitmap.Size;
            this.alignment = alignment;
            this.UpdateOffset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override bool HitTest(Point Location)
        {
            bool flag;
            lock (this)
            {
                Point screenPosition = base.ScreenPosition;
                screenPosition.Offset(this._offsetFromReferencePoint);
                // The hit area uses the stored unscaled size, whatever the current Scale is.
                Rectangle rectangle = new Rectangle(screenPosition, this._bitmapSize);
                flag = rectangle.Contains(Location);
            }
            return flag;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void UpdateGeometry(DrawingStrategy drawingStrategy)
        {
            lock (this)
            {
                Point screenPosition = base.ScreenPosition;
                screenPosition.Offset(this._offsetFromReferencePoint);
                this._bitmap.DrawOrDeferRender(screenPosition.X, screenPosition.Y);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void Draw(DrawingStrategy drawingStrategy)
        {
            // The base drawing runs before the lock is taken; only the bitmap draw is done under
            // the lock.
            base.Draw(drawingStrategy);
            lock (this)
            {
                this._bitmap.DrawScaledOrDeferRender(drawingStrategy, this.Scale);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void DoDispose()
        {
            base.DoDispose();
            this._bitmap.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateOffset()
        {
            // With no bitmap the previous offset is left unchanged.
            if (this._bitmap.GetBitmap() != null)
            {
                // Horizontal part: at scale 1, left alignment gives 0, center gives -width/2 and
                // right gives -width. At any other scale, left gives (int)(width/scale/1.5) -
                // width/2; for width 60 and scale 2 that is 20 - 30 = -10.
                switch (this.alignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.BottomLeft:
                        this._offsetFromReferencePoint.X = (this.Scale == 1.0) ? 0 : (((int) ((this._bitmap.GetBitmap().Width / this.Scale) / 1.5)) - (this._bitmap.GetBitmap().Width / 2));
                        break;

                    case ContentAlignment.TopCenter:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.BottomCenter:
                        // Integer division: a width of 61 gives an offset of -30.
                        this._offsetFromReferencePoint.X = -this._bitmap.GetBitmap().Width / 2;
                        break;

                    case ContentAlignment.TopRight:
                    case ContentAlignment.MiddleRight:
                    case ContentAlignment.BottomRight:
                        // For width 60 and scale 2 this gives (int)(-60/2/1.5) - 30 = -20 - 30 =
                        // -50.
                        this._offsetFromReferencePoint.X = (this.Scale == 1.0) ? -this._bitmap.GetBitmap().Width : (((int) (((-1.0 * this._bitmap.GetBitmap().Width) / this.Scale) / 1.5)) - (this._bitmap.GetBitmap().Width / 2));
                        break;
                }
                // Vertical part follows the same rules as the horizontal one, with top, middle and
                // bottom in place of left, center and right.
                switch (this.alignment)
                {
                    case ContentAlignment.TopLeft:
                    case ContentAlignment.TopCenter:
                    case ContentAlignment.TopRight:
                        this._offsetFromReferencePoint.Y = (this.Scale == 1.0) ? 0 : (((int) ((this._bitmap.GetBitmap().Height / this.Scale) / 1.5)) - (this._bitmap.GetBitmap().Height / 2));
                        break;

                    case ContentAlignment.MiddleLeft:
                    case ContentAlignment.MiddleCenter:
                    case ContentAlignment.MiddleRight:
                        this._offsetFromReferencePoint.Y = -this._bitmap.GetBitmap().Height / 2;
                        break;

                    case ContentAlignment.BottomLeft:
                    case ContentAlignment.BottomCenter:
                    case ContentAlignment.BottomRight:
                        this._offsetFromReferencePoint.Y = (this.Scale == 1.0) ? -this._bitmap.GetBitmap().Height : (((int) (((-1.0 * this._bitmap.GetBitmap().Height) / this.Scale) / 1.5)) - (this._bitmap.GetBitmap().Height / 2));
                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void AttachToChart(Chart parent)
        {
            // The renderer is fetched before the base attach runs, so it comes from the new parent
            // chart.
            ChartRenderer renderer = parent.GetDeviceHost();
            base.AttachToChart(parent);
            Bitmap bitmap = null;
            // The current bitmap is taken out before its ImageSource is disposed so it can be
            // handed to the replacement.
            if (this._bitmap != null)
            {
                bitmap = this._bitmap.GetBitmap();
                this._bitmap.Dispose();
            }
            // The old source is unregistered and the new one registered, so the base disposal list
            // tracks only the ImageSource now in use.
            base.RemoveDisposable(this._bitmap);
            this._bitmap = new ImageSource(renderer.GraphicsDevice);
            base.AddDisposable(this._bitmap);
            this._bitmap.SetBitmap(bitmap);
        }

        /// <summary>
        /// Write-only: replaces the image, records its size for hit testing, recomputes the
        /// alignment offset and flags the UI as changed.
        /// </summary>
        public Bitmap Bitmap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._bitmap.SetBitmap(value);
                this._bitmapSize = value.Size;
                this.UpdateOffset();
                base.uiChanged = true;
            }
        }

        public System.Drawing.Color TransParentColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Changes the current bitmap in place, so the colour applies only to the image set
                // at that moment; a later Bitmap assignment does not inherit it.
                this._bitmap.GetBitmap().MakeTransparent(value);
                base.uiChanged = true;
            }
        }

        /// <summary>
        /// Changing the scale moves the alignment offset through UpdateOffset; the setter does not
        /// set uiChanged.
        /// </summary>
        public double Scale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this._scale;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this._scale = value;
                this.UpdateOffset();
            }
        }
    }
}
