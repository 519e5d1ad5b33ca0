using ZenveNo.UI;

namespace ZALNERO.ABControlPanel.Views
{
    internal partial class WavefilePresentationView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WavefilePresentationView));
            this.label1 = new ZenveNo.UI.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panelFragments = new ZenveNo.UI.FlowPanel();
            this.comboBoxCds = new ZenveNo.UI.ComboBox();
            this.comboBoxSyllabicType = new ZenveNo.UI.ComboBox();
            this.comboBoxType = new ZenveNo.UI.ComboBox();
            this.comboBoxTrack = new ZenveNo.UI.ComboBox();
            this.buttonStop = new ZenveNo.UI.Button();
            this.buttonPlay = new ZenveNo.UI.Button();
            this.buttonPause = new ZenveNo.UI.Button();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.label1.Name = "label1";
            this.label1.PaintType = ZenveNo.UI.Label.PaintTypes.Vertical;
            this.label1.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Silver;
            this.panel1.Controls.Add(this.panelFragments);
            this.panel1.Controls.Add(this.comboBoxCds);
            this.panel1.Controls.Add(this.comboBoxSyllabicType);
            this.panel1.Controls.Add(this.comboBoxType);
            this.panel1.Controls.Add(this.comboBoxTrack);
            this.panel1.Controls.Add(this.buttonStop);
            this.panel1.Controls.Add(this.buttonPlay);
            this.panel1.Controls.Add(this.buttonPause);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // panelFragments
            // 
            resources.ApplyResources(this.panelFragments, "panelFragments");
            this.panelFragments.Name = "panelFragments";
            // 
            // comboBoxCds
            // 
            this.comboBoxCds.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxCds.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxCds.DropDownWidth = 290;
            resources.ApplyResources(this.comboBoxCds, "comboBoxCds");
            this.comboBoxCds.FormattingEnabled = true;
            this.comboBoxCds.Name = "comboBoxCds";
            // 
            // comboBoxSyllabicType
            // 
            resources.ApplyResources(this.comboBoxSyllabicType, "comboBoxSyllabicType");
            this.comboBoxSyllabicType.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxSyllabicType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxSyllabicType.FormattingEnabled = true;
            this.comboBoxSyllabicType.Name = "comboBoxSyllabicType";
            // 
            // comboBoxType
            // 
            resources.ApplyResources(this.comboBoxType, "comboBoxType");
            this.comboBoxType.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxType.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxType.FormattingEnabled = true;
            this.comboBoxType.Name = "comboBoxType";
            // 
            // comboBoxTrack
            // 
            resources.ApplyResources(this.comboBoxTrack, "comboBoxTrack");
            this.comboBoxTrack.BackColor = System.Drawing.SystemColors.Control;
            this.comboBoxTrack.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.comboBoxTrack.FormattingEnabled = true;
            this.comboBoxTrack.Name = "comboBoxTrack";
            // 
            // buttonStop
            // 
            resources.ApplyResources(this.buttonStop, "buttonStop");
            this.buttonStop.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images.stop_24x24;
            this.buttonStop.ImageTransparentColor = System.Drawing.Color.Empty;
            this.buttonStop.Name = "buttonStop";
            // 
            // buttonPlay
            // 
            resources.ApplyResources(this.buttonPlay, "buttonPlay");
            this.buttonPlay.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images.play_24x24;
            this.buttonPlay.ImageTransparentColor = System.Drawing.Color.Empty;
            this.buttonPlay.Name = "buttonPlay";
            // 
            // buttonPause
            // 
            resources.ApplyResources(this.buttonPause, "buttonPause");
            this.buttonPause.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images.pause_24x24;
            this.buttonPause.ImageTransparentColor = System.Drawing.Color.Empty;
            this.buttonPause.Name = "buttonPause";
            // 
            // WavefilePresentationView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "WavefilePresentationView";
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Label label1;
        private System.Windows.Forms.Panel panel1;
        private FlowPanel panelFragments;
        public Button buttonStop;
        public Button buttonPlay;
        public Button buttonPause;
        private ComboBox comboBoxSyllabicType;
        private ComboBox comboBoxType;
        private ComboBox comboBoxTrack;
        private ComboBox comboBoxCds;
    }
}
