/*
 * Hosts the talk-forward controls in a borderless form that callers drive through
 * ITalkForwardDialogView. Property setters push intensity, maximum, gain and meter values into the
 * embedded user control, routing the work onto the UI thread through ViewTools. User slider moves
 * come back out as TalkForwardIntensityChanged and TalkForwardGainChanged. The intensity and gain
 * setters detach their slider handler around their own writes, so only user changes raise those
 * events. The form is dragged by pressing on its own background, and HideDialog is how it is put
 * away.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ZALNERO.ABControlPanel.Views
{
   internal class TalkForwardDialogView : Form, ITalkForwardDialogView
   {
      /// <summary>
      /// Owner passed to ShowDialog, the control whose thread runs the intensity and show/hide
      /// work, and the form re-enabled on hide.
      /// </summary>
      private readonly Form mainForm;
      /// <summary>
      /// Drag state: set on mouse press, cleared on release, with the press point kept in form
      /// client coordinates.
      /// </summary>
      private bool mouseDown;
      private Point mouseDownLocation;
      /// <summary>
      /// Label text captured once as a format template, so each later update formats the designer
      /// text rather than text that was already formatted.
      /// </summary>
      private readonly string originalIntensityText = "";
      
      public TalkForwardDialogView(Form mainForm)
      {
         this.mainForm = mainForm;
         InitializeComponent();

         originalIntensityText = talkForwardUserControl.LabelIntensity.Text;

         talkForwardUserControl.SliderIntensity.ValueChanged += FireTalkForwardIntensityChangedEvent;
         talkForwardUserControl.VuSliderGain.ValueChanged += FireTalkForwardGainChangedEvent;

         // User close requests are cancelled, including the system close command, so HideDialog is
         // the only way the user makes the dialog go away; an application exit or shutdown is let through.
         FormClosing += (sender, args) => { args.Cancel = args.CloseReason == CloseReason.UserClosing; };

         MouseDown +=
            (sender, args) =>
               {
                  mouseDown = true;
                  mouseDownLocation = args.Location;
               };

         MouseMove +=
            (sender, args) =>
               {
                  if (mouseDown)
                  {
                     // The offset from the press point moves the form, e.g. pressing at client X
                     // 10 and moving to X 14 shifts Left by 4; the form has then moved under the
                     // cursor, so the next offset is again taken from the press point.
                     Left = Location.X + (args.X - mouseDownLocation.X);
                     Top = Location.Y + (args.Y - mouseDownLocation.Y);
                  }
               };

         MouseUp += (sender, args) => mouseDown = false;
      }

      #region Implementation of ITalkForwardDialogView

      public double TalkForwardIntensity
      {
         set
         {
            ViewTools.BeginInvokeIfRequired(mainForm,
                                            () =>
                                               {
                                                  // Unhooking around the write keeps a value pushed in
                                                  // from outside from being echoed back as a user
                                                  // change.
                                                  talkForwardUserControl.SliderIntensity.ValueChanged -= FireTalkForwardIntensityChangedEvent;
                                                  talkForwardUserControl.SliderIntensity.Value = (int)value;
                                                  talkForwardUserControl.SliderIntensity.ValueChanged += FireTalkForwardIntensityChangedEvent;
                                               });

            // The value fills the {0} placeholder of the captured label text, if it has one; with
            // no placeholder the text stays unchanged.
            ViewTools.BeginInvokeIfRequired(mainForm,
                                            () =>
                                            talkForwardUserControl.LabelIntensity.Text = string.Format(originalIntensityText, value));
         }
      }

      public double VuMeterLevel
      {
         set
         {
            // The (int) cast truncates toward zero, so 12.7 shows as 12 and -3.9 as -3.
            ViewTools.BeginInvokeIfRequired(this, () => { talkForwardUserControl.VuSliderGain.ValueOutput = (int) value; });
         }
      }

      public double TalkForwardMaxIntensity
      {
         set
         {
            // Unlike the other setters this uses InvokeIfRequired, so the new maximum is applied
            // synchronously.
            ViewTools.InvokeIfRequired(this,
                                       () =>
                                       talkForwardUserControl.SliderIntensity.Maximum = (int)value);
         }
      }

      public double TalkForwardGain
      {
         set
         {
            // The handler is detached for the whole synchronous invoke and reattached afterwards,
            // so the gain write raises no TalkForwardGainChanged.
            talkForwardUserControl.VuSliderGain.ValueChanged -= FireTalkForwardGainChangedEvent;
            ViewTools.InvokeIfRequired(this,
                                       () =>
                                       talkForwardUserControl.VuSliderGain.Value = (int)value);
            talkForwardUserControl.VuSliderGain.ValueChanged += FireTalkForwardGainChangedEvent;
         }
      }
      public event EventHandler<TalkForwardIntensityChangedEventArgs> TalkForwardIntensityChanged;
      public event EventHandler<TalkForwardIntensityChangedEventArgs> TalkForwardGainChanged;

      event EventHandler ITalkForwardDialogView.CloseClicked
      {
         // Subscribers are attached straight to the button's Click, so the sender they receive is
         // the close button, not this view.
         add { talkForwardUserControl.ButtonClose.Click += value; }
         remove { talkForwardUserControl.ButtonClose.Click -= value; }
      }

      void ITalkForwardDialogView.ShowDialog()
      {
         // Shows the form modally with mainForm as owner, with the call routed through mainForm.
         ViewTools.BeginInvokeIfRequired(mainForm, () => ShowDialog(mainForm));
      }

      #endregion

      #region Public Methods

      public void HideDialog()
      {
         // Hiding an already hidden dialog does nothing, including skipping the focus change.
         if (!Visible) return;

         // Mono leaves the owner of a modal dialog disabled when the dialog is hidden rather than
         // closed, so the main frame is enabled again here.
         ViewTools.BeginInvokeIfRequired(mainForm, () => { Hide(); mainForm.Enabled = true; });
         mainForm.Focus();
      }

      #endregion

      private void FireTalkForwardGainChangedEvent(object sender, EventArgs eventArgs)
      {
         // Level carries the slider's integer value; the intensity event uses the same argument
         // type.
         if (TalkForwardGainChanged != null)
            TalkForwardGainChanged(this,
                                   new TalkForwardIntensityChangedEventArgs {Level = talkForwardUserControl.VuSliderGain.Value});
      }

      private void FireTalkForwardIntensityChangedEvent(object sender, EventArgs eventArgs)
      {
         if (TalkForwardIntensityChanged != null)
            TalkForwardIntensityChanged(this,
                                        new TalkForwardIntensityChangedEventArgs { Level = talkForwardUserControl.SliderIntensity.Value });
      }

#region Windows Forms Designer generated code
      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         // Components are released only on an explicit dispose, not from a finalizer.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TalkForwardDialogView));
            this.label1 = new ZenveNo.UI.Label();
            this.talkForwardUserControl = new ZALNERO.ABControlPanel.Views.TalkForwardUserControl();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.label1.Name = "label1";
            this.label1.PaintType = ZenveNo.UI.Label.PaintTypes.Label1;
            this.label1.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // talkForwardUserControl
            // 
            this.talkForwardUserControl.Angle = 90;
            this.talkForwardUserControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
            this.talkForwardUserControl.BackColor1 = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(112)))), ((int)(((byte)(125)))));
            this.talkForwardUserControl.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(98)))), ((int)(((byte)(170)))), ((int)(((byte)(177)))));
            resources.ApplyResources(this.talkForwardUserControl, "talkForwardUserControl");
            this.talkForwardUserControl.Name = "talkForwardUserControl";
            // 
            // TalkForwardDialogView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.Controls.Add(this.talkForwardUserControl);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TalkForwardDialogView";
            this.ResumeLayout(false);
            this.PerformLayout();

      }
      #endregion

      #region Private Fields
      private System.ComponentModel.IContainer components = null;
      private ZenveNo.UI.Label label1;
      /// <summary>
      /// The embedded control whose sliders, label and close button this view wires up.
      /// </summary>
      private TalkForwardUserControl talkForwardUserControl;

      #endregion
    }
}
