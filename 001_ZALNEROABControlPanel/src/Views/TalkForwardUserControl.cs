/*
 * Builds the talk-forward panel from the designer and exposes its intensity label, intensity
 * slider, gain VU slider and close button through read-only properties. The owning dialog view
 * uses these to hook events and set values; this class adds no behaviour of its own.
 */
using System.Drawing;
using ZenveNo.UI;
namespace ZALNERO.ABControlPanel.Views
{
   internal class TalkForwardUserControl : GradientUserControl
   {
      public TalkForwardUserControl()
      {
         InitializeComponent();
      }

      #region Public Properties

      /// <summary>
      /// Its designer text is read once by the dialog as a format template.
      /// </summary>
      public Label LabelIntensity
      {
         get { return labelIntensity; }
      }

      public VUSlider VuSliderGain
      {
         get { return vuSliderGain; }
      }

      public Slider SliderIntensity
      {
         get { return sliderIntensity; }
      }

      public Button ButtonClose
      {
         get { return buttonClose; }
      }

      #endregion

      #region Windows Forms Designer generated code

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         // Components are released only on an explicit dispose.
         if( disposing )
         {
            if (components != null)
            {
               components.Dispose();
            }
         }
         base.Dispose( disposing );
      }

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TalkForwardUserControl));
         this.vuSliderGain = new ZenveNo.UI.VUSlider();
         this.labelIntensity = new ZenveNo.UI.Label();
         this.sliderIntensity = new ZenveNo.UI.Slider();
         this.buttonClose = new ZenveNo.UI.Button();
         this.SuspendLayout();
         // 
         // vuSliderGain
         // 
         resources.ApplyResources(this.vuSliderGain, "vuSliderGain");
         this.vuSliderGain.ForeColor = System.Drawing.Color.White;
         this.vuSliderGain.Name = "vuSliderGain";
         this.vuSliderGain.TabStop = true;
         this.vuSliderGain.ValueOutput = -30;
         // 
         // labelIntensity
         // 
         resources.ApplyResources(this.labelIntensity, "labelIntensity");
         this.labelIntensity.Name = "labelIntensity";
         this.labelIntensity.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
         // 
         // sliderIntensity
         // 
         this.sliderIntensity.BackColor = System.Drawing.Color.Transparent;
         resources.ApplyResources(this.sliderIntensity, "sliderIntensity");
         this.sliderIntensity.ForeColor = System.Drawing.Color.White;
         this.sliderIntensity.Maximum = 110;
         this.sliderIntensity.Minimum = 50;
         this.sliderIntensity.Name = "sliderIntensity";
         this.sliderIntensity.TabStop = true;
         this.sliderIntensity.Value = 100;
         // 
         // buttonClose
         // 
         this.buttonClose.ImageTransparentColor = System.Drawing.Color.Empty;
         resources.ApplyResources(this.buttonClose, "buttonClose");
         this.buttonClose.Name = "buttonClose";
         // 
         // TalkForwardUserControl
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
         this.Controls.Add(this.buttonClose);
         this.Controls.Add(this.labelIntensity);
         this.Controls.Add(this.sliderIntensity);
         this.Controls.Add(this.vuSliderGain);
         this.Name = "TalkForwardUserControl";
         this.ResumeLayout(false);
         this.PerformLayout();
      }
      #endregion

      #region Private Fields
      private System.ComponentModel.IContainer components = null;
      private ZenveNo.UI.VUSlider vuSliderGain;
      protected ZenveNo.UI.Label labelIntensity;
      /// <summary>
      /// The designer sets a range of 50 to 110 with a starting value of 100;
      /// TalkForwardMaxIntensity can change the maximum at run time.
      /// </summary>
      protected ZenveNo.UI.Slider sliderIntensity;
      private ZenveNo.UI.Button buttonClose;

      #endregion
   }
}
