using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZALNERO.ABControlPanel.Views
{
    partial class PreferencesUserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        } // Dispose(bool disposing)

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencesUserControl));
            this.groupBox1 = new ZenveNo.UI.GroupBox();
            this.buttonSaveLevels = new ZenveNo.UI.Button();
            this.checkBoxSetCh2ToManualWhenfreq = new ZenveNo.UI.CheckBox();
            this.label8 = new ZenveNo.UI.Label();
            this.label3 = new ZenveNo.UI.Label();
            this.label2 = new ZenveNo.UI.Label();
            this.label1 = new ZenveNo.UI.Label();
            this.comboBoxSpeechStoreType = new ZenveNo.UI.ComboBox();
            this.comboBoxButterflyReturnToValue = new ZenveNo.UI.ComboBox();
            this.comboBoxJumpStrategy = new ZenveNo.UI.ComboBox();
            this.comboBoxIntensityDecreaseWhenChangingFrequency = new ZenveNo.UI.ComboBox();
            this.checkBoxJumpTo1KhzByOutputChange = new ZenveNo.UI.CheckBox();
            this.checkBoxSetChannel2ToManualAtStore = new ZenveNo.UI.CheckBox();
            this.checkBoxSwapArrowsOnIntensityButtons = new ZenveNo.UI.CheckBox();
            this.checkBoxSwapIntensityKeysOnPcKeyboard = new ZenveNo.UI.CheckBox();
            this.checkBoxIgnoreMouseOverTouchSwitch = new ZenveNo.UI.CheckBox();
            this.groupBox2 = new ZenveNo.UI.GroupBox();
            this.label6 = new ZenveNo.UI.Label();
            this.label5 = new ZenveNo.UI.Label();
            this.label4 = new ZenveNo.UI.Label();
            this.comboBoxFilterMode = new ZenveNo.UI.ComboBox();
            this.comboBoxSpeechStandard = new ZenveNo.UI.ComboBox();
            this.comboBoxToneStandard = new ZenveNo.UI.ComboBox();
            this.buttonSave = new ZenveNo.UI.Button();
            this.buttonCancel = new ZenveNo.UI.Button();
            this.labelVersion = new ZenveNo.UI.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.CaptionFormat = ZenveNo.UI.Wrap.EveryWord;
            this.groupBox1.CaptionTextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.groupBox1.Controls.Add(this.buttonSaveLevels);
            this.groupBox1.Controls.Add(this.checkBoxSetCh2ToManualWhenfreq);
            this.groupBox1.Controls.Add(this.label8);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.comboBoxSpeechStoreType);
            this.groupBox1.Controls.Add(this.comboBoxButterflyReturnToValue);
            this.groupBox1.Controls.Add(this.comboBoxJumpStrategy);
            this.groupBox1.Controls.Add(this.comboBoxIntensityDecreaseWhenChangingFrequency);
            this.groupBox1.Controls.Add(this.checkBoxJumpTo1KhzByOutputChange);
            this.groupBox1.Controls.Add(this.checkBoxSetChannel2ToManualAtStore);
            this.groupBox1.Controls.Add(this.checkBoxSwapArrowsOnIntensityButtons);
            this.groupBox1.Controls.Add(this.checkBoxSwapIntensityKeysOnPcKeyboard);
            this.groupBox1.Controls.Add(this.checkBoxIgnoreMouseOverTouchSwitch);
            this.groupBox1.MakeRoomForImage = false;
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // buttonSaveLevels
            // 
            resources.ApplyResources(this.buttonSaveLevels, "buttonSaveLevels");
            this.buttonSaveLevels.ImageTransparentColor = System.Drawing.Color.Empty;
            this.buttonSaveLevels.Name = "buttonSaveLevels";
            this.buttonSaveLevels.Click += new System.EventHandler(this.buttonSaveLevels_Click);
            // 
            // checkBoxSetCh2ToManualWhenfreq
            // 
            resources.ApplyResources(this.checkBoxSetCh2ToManualWhenfreq, "checkBoxSetCh2ToManualWhenfreq");
            this.checkBoxSetCh2ToManualWhenfreq.AutoCheck = false;
            this.checkBoxSetCh2ToManualWhenfreq.ForeColor = System.Drawing.Color.White;
            this.checkBoxSetCh2ToManualWhenfreq.Name = "checkBoxSetCh2ToManualWhenfreq";
            this.checkBoxSetCh2ToManualWhenfreq.UseVisualStyleBackColor = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label8.BorderWidth = 1F;
            this.label8.Name = "label8";
            this.label8.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            this.label8.SubIndicatorItem01 = true;
            this.label8.SubText = "";
            this.label8.SubTextColor = System.Drawing.Color.DarkGray;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label3.BorderWidth = 1F;
            this.label3.Name = "label3";
            this.label3.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            this.label3.SubIndicatorItem01 = true;
            this.label3.SubText = "";
            this.label3.SubTextColor = System.Drawing.Color.DarkGray;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label2.BorderWidth = 1F;
            this.label2.Name = "label2";
            this.label2.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            this.label2.SubIndicatorItem01 = true;
            this.label2.SubText = "";
            this.label2.SubTextColor = System.Drawing.Color.DarkGray;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label1.BorderWidth = 1F;
            this.label1.Name = "label1";
            this.label1.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            this.label1.SubIndicatorItem01 = true;
            this.label1.SubText = "";
            this.label1.SubTextColor = System.Drawing.Color.DarkGray;
            // 
            // comboBoxSpeechStoreType
            // 
            this.comboBoxSpeechStoreType.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxSpeechStoreType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.comboBoxSpeechStoreType, "comboBoxSpeechStoreType");
            this.comboBoxSpeechStoreType.FormattingEnabled = true;
            this.comboBoxSpeechStoreType.Name = "comboBoxSpeechStoreType";
            // 
            // comboBoxButterflyReturnToValue
            // 
            this.comboBoxButterflyReturnToValue.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxButterflyReturnToValue.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.comboBoxButterflyReturnToValue, "comboBoxButterflyReturnToValue");
            this.comboBoxButterflyReturnToValue.FormattingEnabled = true;
            this.comboBoxButterflyReturnToValue.Name = "comboBoxButterflyReturnToValue";
            // 
            // comboBoxJumpStrategy
            // 
            this.comboBoxJumpStrategy.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxJumpStrategy.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.comboBoxJumpStrategy, "comboBoxJumpStrategy");
            this.comboBoxJumpStrategy.FormattingEnabled = true;
            this.comboBoxJumpStrategy.Name = "comboBoxJumpStrategy";
            // 
            // comboBoxIntensityDecreaseWhenChangingFrequency
            // 
            this.comboBoxIntensityDecreaseWhenChangingFrequency.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxIntensityDecreaseWhenChangingFrequency.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.comboBoxIntensityDecreaseWhenChangingFrequency, "comboBoxIntensityDecreaseWhenChangingFrequency");
            this.comboBoxIntensityDecreaseWhenChangingFrequency.FormattingEnabled = true;
            this.comboBoxIntensityDecreaseWhenChangingFrequency.Name = "comboBoxIntensityDecreaseWhenChangingFrequency";
            // 
            // checkBoxJumpTo1KhzByOutputChange
            // 
            resources.ApplyResources(this.checkBoxJumpTo1KhzByOutputChange, "checkBoxJumpTo1KhzByOutputChange");
            this.checkBoxJumpTo1KhzByOutputChange.AutoCheck = false;
            this.checkBoxJumpTo1KhzByOutputChange.ForeColor = System.Drawing.Color.White;
            this.checkBoxJumpTo1KhzByOutputChange.Name = "checkBoxJumpTo1KhzByOutputChange";
            this.checkBoxJumpTo1KhzByOutputChange.UseVisualStyleBackColor = false;
            // 
            // checkBoxSetChannel2ToManualAtStore
            // 
            resources.ApplyResources(this.checkBoxSetChannel2ToManualAtStore, "checkBoxSetChannel2ToManualAtStore");
            this.checkBoxSetChannel2ToManualAtStore.AutoCheck = false;
            this.checkBoxSetChannel2ToManualAtStore.ForeColor = System.Drawing.Color.White;
            this.checkBoxSetChannel2ToManualAtStore.Name = "checkBoxSetChannel2ToManualAtStore";
            this.checkBoxSetChannel2ToManualAtStore.UseVisualStyleBackColor = false;
            // 
            // checkBoxSwapArrowsOnIntensityButtons
            // 
            resources.ApplyResources(this.checkBoxSwapArrowsOnIntensityButtons, "checkBoxSwapArrowsOnIntensityButtons");
            this.checkBoxSwapArrowsOnIntensityButtons.AutoCheck = false;
            this.checkBoxSwapArrowsOnIntensityButtons.ForeColor = System.Drawing.Color.White;
            this.checkBoxSwapArrowsOnIntensityButtons.Name = "checkBoxSwapArrowsOnIntensityButtons";
            this.checkBoxSwapArrowsOnIntensityButtons.UseVisualStyleBackColor = false;
            // 
            // checkBoxSwapIntensityKeysOnPcKeyboard
            // 
            resources.ApplyResources(this.checkBoxSwapIntensityKeysOnPcKeyboard, "checkBoxSwapIntensityKeysOnPcKeyboard");
            this.checkBoxSwapIntensityKeysOnPcKeyboard.AutoCheck = false;
            this.checkBoxSwapIntensityKeysOnPcKeyboard.ForeColor = System.Drawing.Color.White;
            this.checkBoxSwapIntensityKeysOnPcKeyboard.Name = "checkBoxSwapIntensityKeysOnPcKeyboard";
            this.checkBoxSwapIntensityKeysOnPcKeyboard.UseVisualStyleBackColor = false;
            // 
            // checkBoxIgnoreMouseOverTouchSwitch
            // 
            resources.ApplyResources(this.checkBoxIgnoreMouseOverTouchSwitch, "checkBoxIgnoreMouseOverTouchSwitch");
            this.checkBoxIgnoreMouseOverTouchSwitch.AutoCheck = false;
            this.checkBoxIgnoreMouseOverTouchSwitch.ForeColor = System.Drawing.Color.White;
            this.checkBoxIgnoreMouseOverTouchSwitch.Name = "checkBoxIgnoreMouseOverTouchSwitch";
            this.checkBoxIgnoreMouseOverTouchSwitch.UseVisualStyleBackColor = false;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.CaptionFormat = ZenveNo.UI.Wrap.EveryWord;
            this.groupBox2.CaptionTextAlign = System.Windows.Forms.HorizontalAlignment.Left;
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.comboBoxFilterMode);
            this.groupBox2.Controls.Add(this.comboBoxSpeechStandard);
            this.groupBox2.Controls.Add(this.comboBoxToneStandard);
            this.groupBox2.MakeRoomForImage = false;
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label6.BorderWidth = 1F;
            this.label6.Name = "label6";
            this.label6.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            this.label6.SubIndicatorItem01 = true;
            this.label6.SubText = "";
            this.label6.SubTextColor = System.Drawing.Color.DarkGray;
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label5.BorderWidth = 1F;
            this.label5.Name = "label5";
            this.label5.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            this.label5.SubIndicatorItem01 = true;
            this.label5.SubText = "";
            this.label5.SubTextColor = System.Drawing.Color.DarkGray;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.label4.BorderWidth = 1F;
            this.label4.Name = "label4";
            this.label4.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            this.label4.SubIndicatorItem01 = true;
            this.label4.SubText = "";
            this.label4.SubTextColor = System.Drawing.Color.DarkGray;
            // 
            // comboBoxFilterMode
            // 
            this.comboBoxFilterMode.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxFilterMode.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.comboBoxFilterMode, "comboBoxFilterMode");
            this.comboBoxFilterMode.FormattingEnabled = true;
            this.comboBoxFilterMode.Name = "comboBoxFilterMode";
            // 
            // comboBoxSpeechStandard
            // 
            this.comboBoxSpeechStandard.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxSpeechStandard.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.comboBoxSpeechStandard, "comboBoxSpeechStandard");
            this.comboBoxSpeechStandard.FormattingEnabled = true;
            this.comboBoxSpeechStandard.Name = "comboBoxSpeechStandard";
            // 
            // comboBoxToneStandard
            // 
            this.comboBoxToneStandard.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxToneStandard.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.comboBoxToneStandard, "comboBoxToneStandard");
            this.comboBoxToneStandard.FormattingEnabled = true;
            this.comboBoxToneStandard.Name = "comboBoxToneStandard";
            // 
            // buttonSave
            // 
            resources.ApplyResources(this.buttonSave, "buttonSave");
            this.buttonSave.ImageTransparentColor = System.Drawing.Color.Empty;
            this.buttonSave.Name = "buttonSave";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.ImageTransparentColor = System.Drawing.Color.Empty;
            this.buttonCancel.Name = "buttonCancel";
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.labelVersion.BorderWidth = 1F;
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            this.labelVersion.SubIndicatorItem01 = true;
            this.labelVersion.SubText = "";
            this.labelVersion.SubTextColor = System.Drawing.Color.DarkGray;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "PreferencesUserControl";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        } // InitializeComponent()

        #endregion

        private ZenveNo.UI.GroupBox groupBox1;
        private ZenveNo.UI.CheckBox checkBoxJumpTo1KhzByOutputChange;
        private ZenveNo.UI.CheckBox checkBoxSetChannel2ToManualAtStore;
        private ZenveNo.UI.CheckBox checkBoxSwapArrowsOnIntensityButtons;
        private ZenveNo.UI.CheckBox checkBoxSwapIntensityKeysOnPcKeyboard;
        private ZenveNo.UI.CheckBox checkBoxIgnoreMouseOverTouchSwitch;
        private ZenveNo.UI.Label label3;
        private ZenveNo.UI.Label label2;
        private ZenveNo.UI.Label label1;
        private ZenveNo.UI.ComboBox comboBoxButterflyReturnToValue;
        private ZenveNo.UI.ComboBox comboBoxJumpStrategy;
        private ZenveNo.UI.ComboBox comboBoxIntensityDecreaseWhenChangingFrequency;
        private ZenveNo.UI.GroupBox groupBox2;
        private ZenveNo.UI.Label label6;
        private ZenveNo.UI.Label label5;
        private ZenveNo.UI.Label label4;
        private ZenveNo.UI.ComboBox comboBoxFilterMode;
        private ZenveNo.UI.ComboBox comboBoxSpeechStandard;
        private ZenveNo.UI.ComboBox comboBoxToneStandard;
        private ZenveNo.UI.Button buttonSave;
        private ZenveNo.UI.Button buttonCancel;
        private ZenveNo.UI.Label labelVersion;
        private ZenveNo.UI.Label label8;
        private ZenveNo.UI.ComboBox comboBoxSpeechStoreType;
        private ZenveNo.UI.CheckBox checkBoxSetCh2ToManualWhenfreq;
        private ZenveNo.UI.Button buttonSaveLevels;

        public ZALNERO.ABControlPanel.Configuration.Levels Levels { get; internal set; }

        public ZenveNo.UI.CheckBox CheckBoxJumpTo1KhzByOutputChange { get { return this.checkBoxJumpTo1KhzByOutputChange; } }
        public ZenveNo.UI.CheckBox CheckBoxSetChannel2ToManualAtStore { get { return this.checkBoxSetChannel2ToManualAtStore; } }
        public ZenveNo.UI.CheckBox CheckBoxSetChannel2ToManualAfFrequencyChange { get { return this.checkBoxSetCh2ToManualWhenfreq; } }
        public ZenveNo.UI.CheckBox CheckBoxSwapIntensityKeysOnPcKeyboard { get { return this.checkBoxSwapIntensityKeysOnPcKeyboard; } }
        public ZenveNo.UI.CheckBox CheckBoxSwapArrowsOnIntensityButtons { get { return this.checkBoxSwapArrowsOnIntensityButtons; } }
        public ZenveNo.UI.CheckBox CheckBoxIgnoreMouseOverTouchSwitch { get { return this.checkBoxIgnoreMouseOverTouchSwitch; } }
        public ZenveNo.UI.ComboBox ComboBoxButterflyReturnToValue { get { return this.comboBoxButterflyReturnToValue; } }
        public ZenveNo.UI.ComboBox ComboBoxJumpStrategy { get { return this.comboBoxJumpStrategy; } }
        public ZenveNo.UI.ComboBox ComboBoxIntensityDecreaseWhenChangingFrequency { get { return this.comboBoxIntensityDecreaseWhenChangingFrequency; } }
        public ZenveNo.UI.ComboBox ComboBoxSpeechStoreType { get { return this.comboBoxSpeechStoreType; } }
        public ZenveNo.UI.ComboBox ComboBoxFilterMode { get { return this.comboBoxFilterMode; } }
        public ZenveNo.UI.ComboBox ComboBoxSpeechStandard { get { return this.comboBoxSpeechStandard; } }
        public ZenveNo.UI.ComboBox ComboBoxToneStandard { get { return this.comboBoxToneStandard; } }
        public ZenveNo.UI.Button ButtonSave { get { return this.buttonSave; } }
        public ZenveNo.UI.Button ButtonCancel { get { return this.buttonCancel; } }
        public ZenveNo.UI.Label LabelVersion { get { return this.labelVersion; } }


        private void buttonSaveLevels_Click(object sender, EventArgs e)
        {
            Levels.Save();
            buttonSaveLevels.Enabled = false;
            buttonSaveLevels.Text = ZALNERO.ABControlPanel.Properties.Resources.SettingsSaved;
        }
    } // partial class PreferencesUserControl

} // namespace ZALNERO.ABControlPanel.Views
