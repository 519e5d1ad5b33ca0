/*
 * Wraps a PreferencesUserControl as a passive view. The constructor fills the enum combo boxes
 * with the values of their enum types and turns the control's user actions into this interface's
 * events, each raised with this form as sender. A presenter pushes values through write-only
 * properties. Each setter hands its change to ViewTools.BeginInvokeIfRequired with the main form,
 * so the setters may be called from threads other than the main form's. The two standard combo
 * boxes start empty, and their lists come from AvailableToneStandards and
 * AvailableSpeechStandards. ShowDialog and HideDialog show the form modally over the main form and
 * hide it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZALNERO.ABControlPanel.Configuration;
using ZALNERO.ABControlPanel.Extensions;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.SettingsData;

namespace ZALNERO.ABControlPanel.Views
{
   /// <summary>
   /// Borderless dialog around PreferencesUserControl. Values set from code do not raise the change
   /// events: the combo boxes report only user selections and the check boxes only clicks.
   /// </summary>
   internal class PreferencesDialogView : Form, IPreferencesDialogView
   {
      /// <summary>
      /// The owner of the modal dialog and the control whose thread the setters target. HideDialog
      /// enables and focuses it again.
      /// </summary>
      private readonly Form mainForm;

      /// <summary>
      /// The given levels are handed straight to the user control and are not kept by this form.
      /// </summary>
      public PreferencesDialogView(Form mainForm, Levels levels)
      {
         this.mainForm = mainForm;
         // Must run before any other line here, because it creates preferencesUserControl; every
         // later member reads that field.
         InitializeComponent();
         preferencesUserControl.Levels = levels;

         // Items are the boxed enum values in Enum.GetValues order. That lets SelectItem match
         // them by value and lets the handlers below cast SelectedItem back to the enum.
         FillWithValues(preferencesUserControl.ComboBoxIntensityDecreaseWhenChangingFrequency, typeof(IntensityDecreseFrequencySteps));
         FillWithValues(preferencesUserControl.ComboBoxJumpStrategy, typeof(JumpStrategy));
         FillWithValues(preferencesUserControl.ComboBoxButterflyReturnToValue, typeof(ButterflyReturnToValue));
         FillWithValues(preferencesUserControl.ComboBoxSpeechStoreType, typeof(ProtocolExtensions.SpeechStoreType));
         FillWithValues(preferencesUserControl.ComboBoxFilterMode, typeof(FilterMode));

         // SelectionChangeCommitted fires only for a user's choice. The cast reads the chosen
         // item, which is always one of the boxed values added above.
         preferencesUserControl.ComboBoxIntensityDecreaseWhenChangingFrequency.SelectionChangeCommitted += (sender, args) =>
            Raise(IntensityDecreaseWhenChangingFrequencyChanged, new IntensityDecreaseFrequencyStepsEventArgs { Step = (IntensityDecreseFrequencySteps)preferencesUserControl.ComboBoxIntensityDecreaseWhenChangingFrequency.SelectedItem });
         preferencesUserControl.ComboBoxJumpStrategy.SelectionChangeCommitted += (sender, args) =>
            Raise(JumpStrategyChanged, new JumpStrategyEventArgs { JumpStrategy = (JumpStrategy)preferencesUserControl.ComboBoxJumpStrategy.SelectedItem });
         preferencesUserControl.ComboBoxButterflyReturnToValue.SelectionChangeCommitted += (sender, args) =>
            Raise(ButterflyReturnToValueChanged, new ButterflyReturnToValueEventArgs { Value = (ButterflyReturnToValue)preferencesUserControl.ComboBoxButterflyReturnToValue.SelectedItem });
         preferencesUserControl.ComboBoxSpeechStoreType.SelectionChangeCommitted += (sender, args) =>
            Raise(SpeechStoreTypeChanged, new SpeechStoreTypeChangedEventArgs { StoreType = (ProtocolExtensions.SpeechStoreType)preferencesUserControl.ComboBoxSpeechStoreType.SelectedItem });
         preferencesUserControl.ComboBoxFilterMode.SelectionChangeCommitted += (sender, args) =>
            Raise(FilterModeChanged, new FilterModeChangedEventArgs { FilterMode = (FilterMode)preferencesUserControl.ComboBoxFilterMode.SelectedItem });
         // The standard lists hold the strings given to Fill, so SelectedItem is cast to string
         // here.
         preferencesUserControl.ComboBoxToneStandard.SelectionChangeCommitted += (sender, args) =>
            Raise(ToneStandardChanged, new StandardChangedEventArgs { SelectedString = (string)preferencesUserControl.ComboBoxToneStandard.SelectedItem });
         preferencesUserControl.ComboBoxSpeechStandard.SelectionChangeCommitted += (sender, args) =>
            Raise(SpeechStandardChanged, new StandardChangedEventArgs { SelectedString = (string)preferencesUserControl.ComboBoxSpeechStandard.SelectedItem });

         // The click's own EventArgs is forwarded and the new Checked state is not, so a handler
         // must read that state itself if it needs it.
         preferencesUserControl.CheckBoxJumpTo1KhzByOutputChange.Click += (sender, args) => Raise(JumpToOneKHzByOutputChangeClicked, args);
         preferencesUserControl.CheckBoxSetChannel2ToManualAtStore.Click += (sender, args) => Raise(SwitchOffMaskingAtStoreClicked, args);
         preferencesUserControl.CheckBoxSetChannel2ToManualAfFrequencyChange.Click += (sender, args) => Raise(SwitchOffMaskingAtFrequnecyChangedEvent, args);
         preferencesUserControl.CheckBoxIgnoreMouseOverTouchSwitch.Click += (sender, args) => Raise(IgnoreMouseOverTouchSwitchClicked, args);
         preferencesUserControl.CheckBoxSwapArrowsOnIntensityButtons.Click += (sender, args) => Raise(SwapArrowsOnIntensityButtonsClicked, args);
         preferencesUserControl.CheckBoxSwapIntensityKeysOnPcKeyboard.Click += (sender, args) => Raise(SwapIntensityKeysOnPcKeyboardClicked, args);
         // Save and Cancel only raise events. Hiding the form is left to HideDialog.
         preferencesUserControl.ButtonSave.Click += (sender, args) => Raise(SaveClicked, args);
         preferencesUserControl.ButtonCancel.Click += (sender, args) => Raise(CancelClicked, args);
      }

      #region Implementation of IPreferencesDialogView

      /// <summary>
      /// Write-only: the value goes to SelectItem, which selects the matching boxed enum item in
      /// the list.
      /// </summary>
      public IntensityDecreseFrequencySteps IntensityDecreaseWhenChangingFrequency
      {
         set { SelectItem(preferencesUserControl.ComboBoxIntensityDecreaseWhenChangingFrequency, value); }
      }

      public JumpStrategy JumpStrategy
      {
         set { SelectItem(preferencesUserControl.ComboBoxJumpStrategy, value); }
      }

      public ButterflyReturnToValue ButterflyReturnToValue
      {
         set { SelectItem(preferencesUserControl.ComboBoxButterflyReturnToValue, value); }
      }

      public bool JumpToOneKHzByOutputChange
      {
         // Assigning Checked from code does not raise Click, so a value pushed by the presenter
         // does not come back as a JumpToOneKHzByOutputChangeClicked event.
         set { ViewTools.BeginInvokeIfRequired(mainForm, () => preferencesUserControl.CheckBoxJumpTo1KhzByOutputChange.Checked = value); }
      }

      public bool SwitchOffMaskingAtStore
      {
         set { ViewTools.BeginInvokeIfRequired(mainForm, () => preferencesUserControl.CheckBoxSetChannel2ToManualAtStore.Checked = value); }
      }

      public bool SwitchOffMaskingAtFrequnecyChanged
      {
         set { ViewTools.BeginInvokeIfRequired(mainForm, () => preferencesUserControl.CheckBoxSetChannel2ToManualAfFrequencyChange.Checked = value); }
      }

      public bool IgnoreMouseOverTouchSwitch
      {
         set { ViewTools.BeginInvokeIfRequired(mainForm, () => preferencesUserControl.CheckBoxIgnoreMouseOverTouchSwitch.Checked = value); }
      }

      public bool SwapArrowsOnIntensityButtons
      {
         set { ViewTools.BeginInvokeIfRequired(mainForm, () => preferencesUserControl.CheckBoxSwapArrowsOnIntensityButtons.Checked = value); }
      }

      public bool SwapIntensityKeysOnPcKeyboard
      {
         set { ViewTools.BeginInvokeIfRequired(mainForm, () => preferencesUserControl.CheckBoxSwapIntensityKeysOnPcKeyboard.Checked = value); }
      }

      public ProtocolExtensions.SpeechStoreType SpeechStoreType
      {
         set { SelectItem(preferencesUserControl.ComboBoxSpeechStoreType, value); }
      }

      public string SoftwareVersionNumber
      {
         set { ViewTools.BeginInvokeIfRequired(mainForm, () => preferencesUserControl.LabelVersion.Text = value); }
      }

      public bool SaveEnabled
      {
         set { ViewTools.BeginInvokeIfRequired(mainForm, () => preferencesUserControl.ButtonSave.Enabled = value); }
      }

      public bool CancelEnabled
      {
         set { ViewTools.BeginInvokeIfRequired(mainForm, () => preferencesUserControl.ButtonCancel.Enabled = value); }
      }

      /// <summary>
      /// Replaces the whole list, so a standard selected earlier has to be set again through
      /// ToneStandard afterwards.
      /// </summary>
      public IList<string> AvailableToneStandards
      {
         set { Fill(preferencesUserControl.ComboBoxToneStandard, value); }
      }

      public IList<string> AvailableSpeechStandards
      {
         set { Fill(preferencesUserControl.ComboBoxSpeechStandard, value); }
      }

      public FilterMode FilterMode
      {
         set { SelectItem(preferencesUserControl.ComboBoxFilterMode, value); }
      }

      public string ToneStandard
      {
         // Selection looks for an equal string among the items that AvailableToneStandards has
         // filled in.
         set { SelectItem(preferencesUserControl.ComboBoxToneStandard, value); }
      }

      public string SpeechStandard
      {
         set { SelectItem(preferencesUserControl.ComboBoxSpeechStandard, value); }
      }

      public event EventHandler<IntensityDecreaseFrequencyStepsEventArgs> IntensityDecreaseWhenChangingFrequencyChanged;
      public event EventHandler<JumpStrategyEventArgs> JumpStrategyChanged;
      public event EventHandler<ButterflyReturnToValueEventArgs> ButterflyReturnToValueChanged;
      public event EventHandler JumpToOneKHzByOutputChangeClicked;
      public event EventHandler SwitchOffMaskingAtStoreClicked;
      public event EventHandler SwitchOffMaskingAtFrequnecyChangedEvent;
      public event EventHandler IgnoreMouseOverTouchSwitchClicked;
      public event EventHandler SwapArrowsOnIntensityButtonsClicked;
      public event EventHandler SwapIntensityKeysOnPcKeyboardClicked;
      public event EventHandler<SpeechStoreTypeChangedEventArgs> SpeechStoreTypeChanged;
      public event EventHandler SaveClicked;
      public event EventHandler CancelClicked;
      public event EventHandler<FilterModeChangedEventArgs> FilterModeChanged;
      public event EventHandler<StandardChangedEventArgs> ToneStandardChanged;
      public event EventHandler<StandardChangedEventArgs> SpeechStandardChanged;

      /// <summary>
      /// Explicit implementation, because Form's own ShowDialog returns a DialogResult. The modal
      /// call runs inside the delegate passed to BeginInvokeIfRequired, with the main form as
      /// owner.
      /// </summary>
      void IPreferencesDialogView.ShowDialog()
      {
         ViewTools.BeginInvokeIfRequired(mainForm, () => ShowDialog(mainForm));
      }

      public void HideDialog()
      {
         // Returns at once when the dialog is not shown.
         if (!Visible) return;

         // Mono leaves the owner of a modal dialog disabled when the dialog is hidden rather than
         // closed, so the main frame is enabled again here.
         ViewTools.BeginInvokeIfRequired(mainForm, () => { Hide(); mainForm.Enabled = true; });
         mainForm.Focus();
      }

      public void ShowRestartRequiredMessage()
      {
         // The message box is owned by this dialog and uses the form's Text, "Preferences", as its
         // caption.
         ViewTools.BeginInvokeIfRequired(mainForm, () => MessageBox.Show(this, "Restart the program to use the new standard.", Text, MessageBoxButtons.OK, MessageBoxIcon.Information));
      }

      #endregion

      #region Private Methods

      /// <summary>
      /// Skips events that have no subscriber. The handler is read once into the parameter, so the
      /// null check and the call see the same delegate.
      /// </summary>
      private void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
      {
         if (handler != null)
            handler(this, args);
      }

      /// <summary>
      /// Overload for the plain EventHandler events: the check box clicks and Save and Cancel.
      /// </summary>
      private void Raise(EventHandler handler, EventArgs args)
      {
         if (handler != null)
            handler(this, args);
      }

      /// <summary>
      /// Static and synchronous, since it runs in the constructor on the thread that creates the
      /// form.
      /// </summary>
      private static void FillWithValues(ComboBox comboBox, Type enumType)
      {
         foreach (object value in Enum.GetValues(enumType))
            comboBox.Items.Add(value);
      }

      /// <summary>
      /// Clears first, so each call replaces the list rather than appending to it.
      /// </summary>
      private void Fill(ComboBox comboBox, IList<string> items)
      {
         ViewTools.BeginInvokeIfRequired(mainForm, () =>
            {
               comboBox.Items.Clear();
               // AddRange takes an object array, so the strings are cast and copied into one. The
               // list is read when the delegate runs, not when Fill is called.
               comboBox.Items.AddRange(items.Cast<object>().ToArray());
            });
      }

      /// <summary>
      /// Takes object so one helper serves the enum and string properties. The item is matched
      /// against the list by equality.
      /// </summary>
      private void SelectItem(ComboBox comboBox, object item)
      {
         ViewTools.BeginInvokeIfRequired(mainForm, () => comboBox.SelectedItem = item);
      }

      #endregion

#region Windows Forms Designer generated code
      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      protected override void Dispose( bool disposing )
      {
         // Managed resources are released only on an explicit Dispose, not from a finalizer.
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
            this.preferencesUserControl = new ZALNERO.ABControlPanel.Views.PreferencesUserControl();
            this.SuspendLayout();
            // 
            // preferencesUserControl
            // 
            this.preferencesUserControl.Angle = 90;
            this.preferencesUserControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
            this.preferencesUserControl.BackColor1 = System.Drawing.Color.FromArgb(((int)(((byte)(58)))), ((int)(((byte)(112)))), ((int)(((byte)(125)))));
            this.preferencesUserControl.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(98)))), ((int)(((byte)(170)))), ((int)(((byte)(177)))));
            this.preferencesUserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.preferencesUserControl.Name = "preferencesUserControl";
            // 
            // PreferencesDialogView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(560, 360);
            this.Controls.Add(this.preferencesUserControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "PreferencesDialogView";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Preferences";
            this.ResumeLayout(false);

      }
      #endregion

      #region Private Fields
      /// <summary>
      /// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
      /// </summary>
      private System.ComponentModel.IContainer components = null;
      /// <summary>
      /// Created and docked to fill the form in InitializeComponent.
      /// </summary>
      private PreferencesUserControl preferencesUserControl;

      #endregion
   }
}
