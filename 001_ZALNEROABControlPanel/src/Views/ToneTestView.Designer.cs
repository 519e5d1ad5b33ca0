namespace ZALNERO.ABControlPanel.Views
{
    partial class ToneTestView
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
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToneTestView));
            this.headUpDisplay = new ZALNERO.AUD.AUDHUD.HeadUpDisplay();
            this.panel1 = new ZenveNo.UI.Panel();
            this.buttonStepSize = new ZenveNo.UI.CheckBox();
            this.buttonSynchronize = new ZenveNo.UI.CheckBox();
            this.buttonTalkForward = new ZenveNo.UI.RoundButton();
            this.buttonExtendedRange = new ZenveNo.UI.RoundButton();
            this.panel3 = new ZenveNo.UI.Panel();
            this.panel5 = new ZenveNo.UI.Panel();
            this.radioButtonUCL = new ZenveNo.UI.RadioButton();
            this.radioButtonMCL = new ZenveNo.UI.RadioButton();
            this.radioButtonAIR = new ZenveNo.UI.RadioButton();
            this.label2 = new ZenveNo.UI.Label();
            this.numericUpDownMonitor = new ZenveNo.UI.NumericUpDown();
            this.checkBoxMonitorCh2 = new ZenveNo.UI.CheckBox();
            this.checkBoxMonitorCh1 = new ZenveNo.UI.CheckBox();
            this.panel2 = new ZenveNo.UI.Panel();
            this.panel4 = new ZenveNo.UI.Panel();
            this.checkBoxTalkBack = new ZenveNo.UI.CheckBox();
            this.numericUpDownTalkBack = new ZenveNo.UI.NumericUpDown();
            this.panel1.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // headUpDisplay
            // 
            this.headUpDisplay.BackColor = System.Drawing.Color.Transparent;
            this.headUpDisplay.DescriptionCenter = "Frequency";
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
            this.headUpDisplay.WordCount = 0;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel1.Controls.Add(this.buttonStepSize);
            this.panel1.Controls.Add(this.buttonSynchronize);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.RoundCorners = ((ZenveNo.UI.Corners)((ZenveNo.UI.Corners.TopLeft | ZenveNo.UI.Corners.BottomLeft)));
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
            this.buttonExtendedRange.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images._20db_33x33;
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
            this.panel5.Controls.Add(this.radioButtonUCL);
            this.panel5.Controls.Add(this.radioButtonMCL);
            this.panel5.Controls.Add(this.radioButtonAIR);
            resources.ApplyResources(this.panel5, "panel5");
            this.panel5.Name = "panel5";
            this.panel5.RoundCorners = ((ZenveNo.UI.Corners)((ZenveNo.UI.Corners.TopLeft | ZenveNo.UI.Corners.TopRight)));
            // 
            // radioButtonUCL
            // 
            resources.ApplyResources(this.radioButtonUCL, "radioButtonUCL");
            this.radioButtonUCL.ForeColor = System.Drawing.Color.White;
            this.radioButtonUCL.Name = "radioButtonUCL";
            this.radioButtonUCL.TabStop = true;
            this.radioButtonUCL.UseVisualStyleBackColor = false;
            // 
            // radioButtonMCL
            // 
            resources.ApplyResources(this.radioButtonMCL, "radioButtonMCL");
            this.radioButtonMCL.ForeColor = System.Drawing.Color.White;
            this.radioButtonMCL.Name = "radioButtonMCL";
            this.radioButtonMCL.TabStop = true;
            this.radioButtonMCL.UseVisualStyleBackColor = false;
            // 
            // radioButtonAIR
            // 
            resources.ApplyResources(this.radioButtonAIR, "radioButtonAIR");
            this.radioButtonAIR.ForeColor = System.Drawing.Color.White;
            this.radioButtonAIR.Name = "radioButtonAIR";
            this.radioButtonAIR.TabStop = true;
            this.radioButtonAIR.UseVisualStyleBackColor = false;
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
            this.panel2.RoundCorners = ((ZenveNo.UI.Corners)((ZenveNo.UI.Corners.TopLeft | ZenveNo.UI.Corners.BottomLeft)));
            // 
            // panel4
            // 
            this.panel4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel4.Controls.Add(this.checkBoxTalkBack);
            this.panel4.Controls.Add(this.numericUpDownTalkBack);
            resources.ApplyResources(this.panel4, "panel4");
            this.panel4.Name = "panel4";
            this.panel4.RoundCorners = ((ZenveNo.UI.Corners)((ZenveNo.UI.Corners.TopLeft | ZenveNo.UI.Corners.BottomLeft)));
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
            this.numericUpDownTalkBack.Maximum = 120;
            this.numericUpDownTalkBack.Name = "numericUpDownTalkBack";
            this.numericUpDownTalkBack.Value = 50;
            // 
            // ToneTestView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel4);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.buttonTalkForward);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonExtendedRange);
            this.MaximumSize = new System.Drawing.Size(957, 240);
            this.MinimumSize = new System.Drawing.Size(957, 240);
            this.Name = "ToneTestView";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private ZALNERO.AUD.AUDHUD.HeadUpDisplay headUpDisplay;
        private ZenveNo.UI.Panel panel1;
        private ZenveNo.UI.CheckBox buttonSynchronize;
        private ZenveNo.UI.RoundButton buttonTalkForward;
        private ZenveNo.UI.RoundButton buttonExtendedRange;
        private ZenveNo.UI.Panel panel3;
        private ZenveNo.UI.CheckBox buttonStepSize;
        private ZenveNo.UI.Label label2;
        private ZenveNo.UI.NumericUpDown numericUpDownMonitor;
        private ZenveNo.UI.CheckBox checkBoxMonitorCh2;
        private ZenveNo.UI.CheckBox checkBoxMonitorCh1;
        private ZenveNo.UI.Panel panel2;
        private ZenveNo.UI.Panel panel4;
        private ZenveNo.UI.CheckBox checkBoxTalkBack;
        private ZenveNo.UI.NumericUpDown numericUpDownTalkBack;
        private ZenveNo.UI.Panel panel5;
        private ZenveNo.UI.RadioButton radioButtonAIR;
        private ZenveNo.UI.RadioButton radioButtonUCL;
        private ZenveNo.UI.RadioButton radioButtonMCL;
    }
}
