/*
 * Draws a rounded, gradient-filled panel split into three columns: left and right channel levels
 * with upper and lower descriptions, and a centre showing either the frequency with the channel 2
 * text or, in speech styles, the score and word count. Every property setter calls Invalidate, so
 * any change repaints. OnPaint does all drawing; OnPaintBackground is empty, so the background is
 * painted only by the base call at the top of OnPaint. Initialize wires the control to the test
 * logic, whose channel 2 events rebuild the channel 2 text on the UI thread.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDHUD.Properties;
using ZALNERO.AUD.AUDLogic.TestLogic;

namespace ZALNERO.AUD.AUDHUD
{
    /// <summary>
    /// The black display in the middle of the HUD: title, the two channel levels with their
    /// descriptions, the frequency or the speech score and word count, channel 2's presentation
    /// and the patient responses.
    /// </summary>
    public class BlackDisplay : Control
    {
        private DisplayStyle style = DisplayStyle.Tone;
        private string title;
        private string descriptionLeftUpper;
        private string descriptionLeftLower;
        private string descriptionRightUpper;
        private string descriptionRightLower;
        private string descriptionCenter;
        private string frequencyUnit;
        private string speechScoreDescription;
        private string wordCountDescription;
        private int levelLeft;
        private int levelRight;
        private int frequency;
        private int speechScore;
        private int wordCount;
        private bool quickSinAided;
        private PatientResponse response;
        private string channel2Text = "";
        private TestLogicBase testLogic;

        public BlackDisplay()
        {
            // User painting with double buffering and ResizeRedraw avoids flicker and repaints on
            // resize; SupportsTransparentBackColor must be on before BackColor can be Transparent.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
            ForeColor = Color.White;
            Font = new Font("Tahoma", 9F);
            // Only a starting size; the layout in OnPaint is computed from the client area.
            Size = new Size(420, 90);
        }

        /// <summary>
        /// Follows channel 2's presentation state and masking of the test logic.
        /// </summary>
        public void Initialize(TestLogicBase testLogicParam)
        {
            testLogic = testLogicParam;
            // Both events lead to UpdateChannel2Text, so the text follows a change of either state
            // or masking.
            testLogic.PresentationStateChannel2Change += OnPresentationStateChannel2Changed;
            testLogic.IsChannel2MaskingChanged += OnIsChannel2MaskingChanged;
            // Builds the text once now so it is right before the first event arrives.
            UpdateChannel2Text();
        }

        #region Properties

        /// <summary>
        /// DefaultValue matches the field's initial Tone, so the designer does not serialize the
        /// default.
        /// </summary>
        [Category("Layout"), DefaultValue(DisplayStyle.Tone)]
        public DisplayStyle Style { get { return style; } set { style = value; Invalidate(); } }

        public string Title { get { return title; } set { title = value; Invalidate(); } }

        public string DescriptionLeftUpper { get { return descriptionLeftUpper; } set { descriptionLeftUpper = value; Invalidate(); } }

        public string DescriptionLeftLower { get { return descriptionLeftLower; } set { descriptionLeftLower = value; Invalidate(); } }

        public string DescriptionRightUpper { get { return descriptionRightUpper; } set { descriptionRightUpper = value; Invalidate(); } }

        public string DescriptionRightLower { get { return descriptionRightLower; } set { descriptionRightLower = value; Invalidate(); } }

        public string DescriptionCenter { get { return descriptionCenter; } set { descriptionCenter = value; Invalidate(); } }

        public string FrequencyUnit { get { return frequencyUnit; } set { frequencyUnit = value; Invalidate(); } }

        public string SpeechScoreDescription { get { return speechScoreDescription; } set { speechScoreDescription = value; Invalidate(); } }

        public string WordCountDescription { get { return wordCountDescription; } set { wordCountDescription = value; Invalidate(); } }

        /// <summary>
        /// int.MinValue shows the channel as off.
        /// </summary>
        public int LevelLeft { get { return levelLeft; } set { levelLeft = value; Invalidate(); } }

        /// <summary>
        /// Same int.MinValue rule as LevelLeft, through LevelText.
        /// </summary>
        public int LevelRight { get { return levelRight; } set { levelRight = value; Invalidate(); } }

        public int Frequency { get { return frequency; } set { frequency = value; Invalidate(); } }

        public int SpeechScore { get { return speechScore; } set { speechScore = value; Invalidate(); } }

        public int WordCount { get { return wordCount; } set { wordCount = value; Invalidate(); } }

        public bool QuickSinAided { get { return quickSinAided; } set { quickSinAided = value; Invalidate(); } }

        /// <summary>
        /// A flags value; each set response bit lights one lamp in OnPaint.
        /// </summary>
        public PatientResponse Response { get { return response; } set { response = value; Invalidate(); } }

        #endregion

        private void OnPresentationStateChannel2Changed(PresentationState presentationState)
        {
            UpdateChannel2Text();
        }

        private void OnIsChannel2MaskingChanged(bool isMasking)
        {
            UpdateChannel2Text();
        }

        private void UpdateChannel2Text()
        {
            // When called off the control's thread, the call is reposted with BeginInvoke and this
            // one returns at once; the work then runs on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(UpdateChannel2Text));
                return;
            }

            string text;
            // Any state without its own resource text falls to the default case and gives an empty
            // string.
            switch (testLogic.PresentationStateChannel2)
            {
                case PresentationState.Manual:
                    text = Resources.BlackDisplay_PaintText_Man;
                    break;
                case PresentationState.Reverse:
                    text = Resources.BlackDisplay_PaintText_Rev;
                    break;
                case PresentationState.Simultanious:
                    text = Resources.BlackDisplay_PaintText_Sim;
                    break;
                case PresentationState.Alternate:
                    text = Resources.BlackDisplay_PaintText_Alt;
                    break;
                default:
                    text = "";
                    break;
            }
            // Masking is put in front with a space; in a state with no text the result ends in
            // that space.
            if (testLogic.IsChannel2Masking)
                text = Resources.BlackDisplay_PaintText_Masking + " " + text;

            channel2Text = text;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Paints the background here, as OnPaintBackground is overridden to do nothing;
            // calling the base method directly still runs the normal background painting.
            base.OnPaintBackground(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            Rectangle area = ClientRectangle;
            // One pixel less keeps the path's right and bottom edges inside the client area.
            area.Width -= 1;
            area.Height -= 1;
            // Too small to lay out, so only the background is drawn.
            if (area.Width < 10 || area.Height < 10) return;

            // The gradient runs top to bottom from dark grey to black.
            using (GraphicsPath path = ZenveNo.UI.Shapes.GetRectanglePath(area, ZenveNo.UI.Corners.All, 8))
            using (var fill = new LinearGradientBrush(area, Color.FromArgb(60, 60, 60), Color.Black, LinearGradientMode.Vertical))
            {
                g.FillPath(fill, path);
            }

            // Example at the default 420 by 90: area 419 by 89, third 139, row 22; the value boxes
            // span y 22 to 66 and the lower descriptions start at 66.
            int third = area.Width / 3;
            int row = area.Height / 4;
            var left = new Rectangle(0, row, third, row * 2);
            var center = new Rectangle(third, row, third, row * 2);
            var right = new Rectangle(third * 2, row, third, row * 2);

            // The big font is bold at twice the control's size; all text turns grey when the
            // control is disabled.
            using (var big = new Font(Font.FontFamily, Font.Size * 2, FontStyle.Bold))
            using (var brush = new SolidBrush(Enabled ? ForeColor : Color.Gray))
            using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                // The title fills the top quarter; null strings are drawn as empty.
                g.DrawString(title ?? "", Font, brush, new Rectangle(0, 0, area.Width, row), format);

                // The upper description box starts half a row down, so its text centres on the
                // line between the title row and the value box.
                g.DrawString(descriptionLeftUpper ?? "", Font, brush, new Rectangle(0, row / 2, third, row), format);
                g.DrawString(LevelText(levelLeft), big, brush, left, format);
                g.DrawString(descriptionLeftLower ?? "", Font, brush, new Rectangle(0, row * 3, third, row), format);

                g.DrawString(descriptionRightUpper ?? "", Font, brush, new Rectangle(third * 2, row / 2, third, row), format);
                g.DrawString(LevelText(levelRight), big, brush, right, format);
                g.DrawString(descriptionRightLower ?? "", Font, brush, new Rectangle(third * 2, row * 3, third, row), format);

                g.DrawString(descriptionCenter ?? "", Font, brush, new Rectangle(third, row / 2, third, row), format);
                // Mix, both speech modes and QuickSin show score and word count; every other style
                // shows the frequency and the channel 2 text.
                switch (style)
                {
                    case DisplayStyle.Mix:
                    case DisplayStyle.SpeechMode1:
                    case DisplayStyle.SpeechMode2:
                    case DisplayStyle.QuickSin:
                        g.DrawString(speechScore + " " + (Resources.ScoreUnit ?? ""), big, brush, center, format);
                        // The two descriptions are joined by two spaces, and the word count
                        // follows after one space.
                        g.DrawString((speechScoreDescription ?? "") + "  " + (wordCountDescription ?? "") + " " + wordCount, Font, brush, new Rectangle(third, row * 3, third, row), format);
                        break;
                    default:
                        g.DrawString(frequency + " " + (frequencyUnit ?? ""), big, brush, center, format);
                        g.DrawString(channel2Text, Font, brush, new Rectangle(third, row * 3, third, row), format);
                        break;
                }
            }

            // The patient response buttons light up in the top corners while held.
            using (var lamp = new SolidBrush(Color.Orange))
            {
                // Lamps are 10-pixel circles, 8 pixels in from the left and right edges of the
                // area.
                if ((response & PatientResponse.Response1) != 0)
                    g.FillEllipse(lamp, 8, 6, 10, 10);
                if ((response & PatientResponse.Response2) != 0)
                    g.FillEllipse(lamp, area.Width - 18, 6, 10, 10);
            }
        }

        /// <summary>
        /// int.MinValue is the off value and shows as two dashes; any other level, negatives
        /// included, prints as a number.
        /// </summary>
        private static string LevelText(int level)
        {
            return level == int.MinValue ? "--" : level.ToString();
        }

        /// <summary>
        /// Empty so the background is painted once, by the base call in OnPaint, not a second time
        /// before it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }
    }
}
