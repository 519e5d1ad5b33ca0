using ZenveNo.UI;
using Common = ZenveNo;

namespace ZALNERO.ABControlPanel.Views
{
    internal partial class SpeechTestView
    {
        private System.ComponentModel.IContainer components;
        private global::ZALNERO.AUD.AUDHUD.HeadUpDisplay headUpDisplay;
        private global::ZenveNo.UI.Panel panel1;
        private global::ZenveNo.UI.CheckBox buttonSynchronize;
        private global::ZenveNo.UI.RoundButton buttonTalkForward;
        private global::ZenveNo.UI.RoundButton buttonExtendedRange;
        private global::ZenveNo.UI.Panel panel3;
        private global::ZenveNo.UI.CheckBox buttonStepSize;
        private global::ZenveNo.UI.Label label2;
        private Common.UI.NumericUpDown numericUpDownMonitor;
        private Common.UI.CheckBox checkBoxMonitorCh2;
        private Common.UI.CheckBox checkBoxMonitorCh1;
        private global::ZenveNo.UI.Panel panel2;
        private global::ZenveNo.UI.Panel panel4;
        private global::ZenveNo.UI.CheckBox checkBoxTalkBack;
        private Common.UI.NumericUpDown numericUpDownTalkBack;
        private global::ZenveNo.UI.Panel panel5;
        private global::ZenveNo.UI.RadioButton radioButtonSRT;
        private global::ZenveNo.UI.RadioButton radioButtonMD1;
        private global::ZenveNo.UI.RadioButton radioButtonUCL;
        private global::ZenveNo.UI.RadioButton radioButtonMD2;
        private global::ZenveNo.UI.Panel panel6;
        private ComboBox comboBoxSelectedInputCalibrationControl;
        private Label label1;
        private NumericUpDown numericUpDownSelectedInputCalibrationLevel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof (SpeechTestView));
            this.headUpDisplay = new global::ZALNERO.AUD.AUDHUD.HeadUpDisplay();
            this.panel1 = new global::ZenveNo.UI.Panel();
            this.buttonStepSize = new global::ZenveNo.UI.CheckBox();
            this.buttonSynchronize = new global::ZenveNo.UI.CheckBox();
            this.buttonTalkForward = new ZenveNo.UI.RoundButton();
            this.buttonExtendedRange = new ZenveNo.UI.RoundButton();
            this.panel3 = new global::ZenveNo.UI.Panel();
            this.panel5 = new global::ZenveNo.UI.Panel();
            this.radioButtonMD2 = new global::ZenveNo.UI.RadioButton();
            this.radioButtonMD1 = new global::ZenveNo.UI.RadioButton();
            this.radioButtonUCL = new global::ZenveNo.UI.RadioButton();
            this.radioButtonSRT = new global::ZenveNo.UI.RadioButton();
            this.label2 = new ZenveNo.UI.Label();
            this.numericUpDownMonitor = new ZenveNo.UI.NumericUpDown();
            this.checkBoxMonitorCh2 = new ZenveNo.UI.CheckBox();
            this.checkBoxMonitorCh1 = new ZenveNo.UI.CheckBox();
            this.panel2 = new global::ZenveNo.UI.Panel();
            this.panel4 = new global::ZenveNo.UI.Panel();
            this.checkBoxTalkBack = new ZenveNo.UI.CheckBox();
            this.numericUpDownTalkBack = new ZenveNo.UI.NumericUpDown();
            this.panel6 = new global::ZenveNo.UI.Panel();
            this.comboBoxSelectedInputCalibrationControl = new ComboBox();
            this.label1 = new ZenveNo.UI.Label();
            this.numericUpDownSelectedInputCalibrationLevel = new Common.UI.NumericUpDown();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel6.SuspendLayout();
            this.SuspendLayout();
            // 
            // headUpDisplay
            // 
            this.headUpDisplay.BackColor = System.Drawing.Color.Transparent;
            this.headUpDisplay.DescriptionCenter = "Scoring   /   Store";
            this.headUpDisplay.DisableIncorrectButton = false;
            this.headUpDisplay.Frequency = 1000;
            this.headUpDisplay.IgnoreMouseOverToneSwitch = true;
            this.headUpDisplay.InputOutputChannel1Enabled = true;
            this.headUpDisplay.InputOutputChannel2Enabled = true;
            this.headUpDisplay.LevelLeft = 30;
            this.headUpDisplay.LevelRight = 0;
            resources.ApplyResources(this.headUpDisplay, "headUpDisplay");
            this.headUpDisplay.Name = "headUpDisplay";
            this.headUpDisplay.QuickSinAided = false;
            this.headUpDisplay.ReverseArrows = false;
            this.headUpDisplay.Score = 0;
            this.headUpDisplay.ScorringEnabled = false;
            this.headUpDisplay.Style = ZALNERO.AUD.AUDHUD.DisplayStyle.Mix;
            this.headUpDisplay.WordCount = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel1.Controls.Add(this.buttonStepSize);
            this.panel1.Controls.Add(this.buttonSynchronize);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.RoundCorners = global::ZenveNo.UI.Corners.BottomLeft;
            // 
            // buttonStepSize
            // 
            resources.ApplyResources(this.buttonStepSize, "buttonStepSize");
            this.buttonStepSize.AutoCheck = false;
            this.buttonStepSize.ForeColor = System.Drawing.Color.White;
            this.buttonStepSize.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images.toggle_1_24x24;
            this.buttonStepSize.Name = "buttonStepSize";
            this.buttonStepSize.UseVisualStyleBackColor = false;
            // 
            // buttonSynchronize
            // 
            resources.ApplyResources(this.buttonSynchronize, "buttonSynchronize");
            this.buttonSynchronize.AutoCheck = false;
            this.buttonSynchronize.ForeColor = System.Drawing.Color.White;
            this.buttonSynchronize.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images.Lock_white_24x24;
            this.buttonSynchronize.Name = "buttonSynchronize";
            this.buttonSynchronize.UseVisualStyleBackColor = false;
            // 
            // buttonTalkForward
            // 
            this.buttonTalkForward.Checked = false;
            this.buttonTalkForward.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images.mic_33x33;
            this.buttonTalkForward.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.buttonTalkForward, "buttonTalkForward");
            this.buttonTalkForward.Name = "buttonTalkForward";
            this.buttonTalkForward.UseVisualStyleBackColor = false;
            // 
            // buttonExtendedRange
            //
            this.buttonExtendedRange.Checked = false;
            this.buttonExtendedRange.Image = Views.Resources.Images._20db_33x33;
            this.buttonExtendedRange.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.buttonExtendedRange, "buttonExtendedRange");
            this.buttonExtendedRange.Name = "buttonExtendedRange";
            this.buttonExtendedRange.UseVisualStyleBackColor = false;
            // 
            // panel3
            // 
            this.panel3.BackColor = System.Drawing.Color.White;
            this.panel3.Controls.Add(this.panel5);
            this.panel3.Controls.Add(this.headUpDisplay);
            resources.ApplyResources(this.panel3, "panel3");
            this.panel3.Name = "panel3";
            // 
            // panel5
            // 
            this.panel5.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(134)))), ((int)(((byte)(180)))), ((int)(((byte)(186)))));
            this.panel5.Controls.Add(this.radioButtonMD2);
            this.panel5.Controls.Add(this.radioButtonMD1);
            this.panel5.Controls.Add(this.radioButtonUCL);
            this.panel5.Controls.Add(this.radioButtonSRT);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            this.panel5.RoundCorners = global::ZenveNo.UI.Corners.TopRight;
            // 
            // radioButtonMD2
            // 
            resources.ApplyResources(this.radioButtonMD2, "radioButtonMD2");
            this.radioButtonMD2.ForeColor = System.Drawing.Color.White;
            this.radioButtonMD2.Name = "radioButtonMD2";
            this.radioButtonMD2.TabStop = true;
            this.radioButtonMD2.UseVisualStyleBackColor = false;
            // 
            // radioButtonMD1
            // 
            resources.ApplyResources(this.radioButtonMD1, "radioButtonMD1");
            this.radioButtonMD1.ForeColor = System.Drawing.Color.White;
            this.radioButtonMD1.Name = "radioButtonMD1";
            this.radioButtonMD1.TabStop = true;
            this.radioButtonMD1.UseVisualStyleBackColor = false;
            // 
            // radioButtonUCL
            // 
            resources.ApplyResources(this.radioButtonUCL, "radioButtonUCL");
            this.radioButtonUCL.ForeColor = System.Drawing.Color.White;
            this.radioButtonUCL.Name = "radioButtonUCL";
            this.radioButtonUCL.TabStop = true;
            this.radioButtonUCL.UseVisualStyleBackColor = false;
            // 
            // radioButtonSRT
            // 
            resources.ApplyResources(this.radioButtonSRT, "radioButtonSRT");
            this.radioButtonSRT.ForeColor = System.Drawing.Color.White;
            this.radioButtonSRT.Name = "radioButtonSRT";
            this.radioButtonSRT.TabStop = true;
            this.radioButtonSRT.UseVisualStyleBackColor = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.label2.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // numericUpDownMonitor
            // 
            this.numericUpDownMonitor.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numericUpDownMonitor, "numericUpDownMonitor");
            this.numericUpDownMonitor.ForeColor = System.Drawing.Color.White;
            this.numericUpDownMonitor.IsOff = false;
            this.numericUpDownMonitor.Name = "numericUpDownMonitor";
            // 
            // checkBoxMonitorCh2
            // 
            resources.ApplyResources(this.checkBoxMonitorCh2, "checkBoxMonitorCh2");
            this.checkBoxMonitorCh2.AutoCheck = false;
            this.checkBoxMonitorCh2.ForeColor = System.Drawing.Color.White;
            this.checkBoxMonitorCh2.Name = "checkBoxMonitorCh2";
            this.checkBoxMonitorCh2.UseVisualStyleBackColor = true;
            // 
            // checkBoxMonitorCh1
            // 
            resources.ApplyResources(this.checkBoxMonitorCh1, "checkBoxMonitorCh1");
            this.checkBoxMonitorCh1.AutoCheck = false;
            this.checkBoxMonitorCh1.ForeColor = System.Drawing.Color.White;
            this.checkBoxMonitorCh1.Name = "checkBoxMonitorCh1";
            this.checkBoxMonitorCh1.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel2.Controls.Add(this.label2);
            this.panel2.Controls.Add(this.checkBoxMonitorCh1);
            this.panel2.Controls.Add(this.checkBoxMonitorCh2);
            this.panel2.Controls.Add(this.numericUpDownMonitor);
            resources.ApplyResources(this.panel2, "panel2");
            this.panel2.Name = "panel2";
            this.panel2.RoundCorners = global::ZenveNo.UI.Corners.BottomLeft;
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel4.Controls.Add(this.checkBoxTalkBack);
            this.panel4.Controls.Add(this.numericUpDownTalkBack);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            this.panel4.RoundCorners = global::ZenveNo.UI.Corners.BottomLeft;
            // 
            // checkBoxTalkBack
            // 
            resources.ApplyResources(this.checkBoxTalkBack, "checkBoxTalkBack");
            this.checkBoxTalkBack.AutoCheck = false;
            this.checkBoxTalkBack.ForeColor = System.Drawing.Color.White;
            this.checkBoxTalkBack.Name = "checkBoxTalkBack";
            this.checkBoxTalkBack.UseVisualStyleBackColor = true;
            // 
            // numericUpDownTalkBack
            // 
            this.numericUpDownTalkBack.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numericUpDownTalkBack, "numericUpDownTalkBack");
            this.numericUpDownTalkBack.ForeColor = System.Drawing.Color.White;
            this.numericUpDownTalkBack.IsOff = false;
            this.numericUpDownTalkBack.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numericUpDownTalkBack.Name = "numericUpDownTalkBack";
            this.numericUpDownTalkBack.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // panel6
            // 
            this.panel6.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel6.Controls.Add(this.comboBoxSelectedInputCalibrationControl);
            this.panel6.Controls.Add(this.label1);
            this.panel6.Controls.Add(this.numericUpDownSelectedInputCalibrationLevel);
            resources.ApplyResources(this.panel6, "panel6");
            this.panel6.Name = "panel6";
            this.panel6.RoundCorners = global::ZenveNo.UI.Corners.BottomLeft;
            // 
            // comboBoxSelectedInputCalibrationControl
            // 
            this.comboBoxSelectedInputCalibrationControl.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxSelectedInputCalibrationControl.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            resources.ApplyResources(this.comboBoxSelectedInputCalibrationControl, "comboBoxSelectedInputCalibrationControl");
            this.comboBoxSelectedInputCalibrationControl.FormattingEnabled = true;
            this.comboBoxSelectedInputCalibrationControl.Name = "comboBoxSelectedInputCalibrationControl";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // numericUpDownSelectedInputCalibrationLevel
            // 
            this.numericUpDownSelectedInputCalibrationLevel.BackColor = System.Drawing.Color.Transparent;
            resources.ApplyResources(this.numericUpDownSelectedInputCalibrationLevel, "numericUpDownSelectedInputCalibrationLevel");
            this.numericUpDownSelectedInputCalibrationLevel.ForeColor = System.Drawing.Color.White;
            this.numericUpDownSelectedInputCalibrationLevel.IsOff = false;
            this.numericUpDownSelectedInputCalibrationLevel.Maximum = new decimal(new int[] {
            120,
            0,
            0,
            0});
            this.numericUpDownSelectedInputCalibrationLevel.Name = "numericUpDownSelectedInputCalibrationLevel";
            this.numericUpDownSelectedInputCalibrationLevel.Value = new decimal(new int[] {
            50,
            0,
            0,
            0});
            // 
            // SpeechTestView
            //
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel6);
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.buttonTalkForward);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonExtendedRange);
            this.MaximumSize = new System.Drawing.Size(957, 240);
            this.MinimumSize = new System.Drawing.Size(957, 240);
            this.Name = "SpeechTestView";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel6.ResumeLayout(false);
            this.panel6.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
