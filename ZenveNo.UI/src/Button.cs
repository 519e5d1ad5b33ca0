/*
 * A flat WinForms button painted translucent white, with white text and a Colors.Shadow border.
 * When ImageTransparentColor is set, the first paint after a Bitmap image is assigned makes that
 * colour transparent in the bitmap itself. The bitmap is then remembered, so it is processed only
 * once.
 */
using System.Drawing;
using System.Windows.Forms;

namespace ZenveNo.UI
{
    /// <summary>
    /// Flat button whose image is drawn with ImageTransparentColor made transparent.
    /// </summary>
    public class Button : System.Windows.Forms.Button
    {
        private Image transparentImage;

        public Button()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderColor = Colors.Shadow;
            BackColor = Color.FromArgb(40, Color.White);
            ForeColor = Color.White;
        }

        public Color ImageTransparentColor { get; set; }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            if (!ImageTransparentColor.IsEmpty && Image is Bitmap bitmap && !ReferenceEquals(bitmap, transparentImage))
            {
                bitmap.MakeTransparent(ImageTransparentColor);
                transparentImage = bitmap;
            }
            base.OnPaint(pevent);
        }
    }
}
