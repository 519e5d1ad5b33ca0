using ZenveNo.UI;
using Common = ZenveNo;

namespace ZALNERO.ABControlPanel.Views
{
	partial class MainView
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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainView));
            this.buttonWeber = new Common.UI.RoundButton();
            this.buttonSpeech = new Common.UI.RoundButton();
            this.panelTestView = new Common.UI.Panel();
            this.buttonTone = new Common.UI.RoundButton();
            this.buttonSettings = new Common.UI.CheckBox();
            this.panel1 = new Common.UI.Panel();
            this.buttonExit = new Common.UI.CheckBox();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonWeber
            // 
            this.buttonWeber.Checked = false;
            this.buttonWeber.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images.Weber_green_33x33;
            this.buttonWeber.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.buttonWeber, "buttonWeber");
            this.buttonWeber.Name = "buttonWeber";
            this.buttonWeber.UseVisualStyleBackColor = false;
            // 
            // buttonSpeech
            // 
            this.buttonSpeech.Checked = false;
            this.buttonSpeech.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images.speech_33x33;
            this.buttonSpeech.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.buttonSpeech, "buttonSpeech");
            this.buttonSpeech.Name = "buttonSpeech";
            this.buttonSpeech.UseVisualStyleBackColor = false;
            // 
            // panelTestView
            // 
            this.panelTestView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(241)))), ((int)(((byte)(244)))));
            resources.ApplyResources(this.panelTestView, "panelTestView");
            this.panelTestView.Name = "panelTestView";
            // 
            // buttonTone
            // 
            this.buttonTone.Checked = false;
            this.buttonTone.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images.note_32x32;
            this.buttonTone.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.buttonTone, "buttonTone");
            this.buttonTone.Name = "buttonTone";
            this.buttonTone.UseVisualStyleBackColor = false;
            // 
            // buttonSettings
            // 
            resources.ApplyResources(this.buttonSettings, "buttonSettings");
            this.buttonSettings.AutoCheck = false;
            this.buttonSettings.ForeColor = System.Drawing.Color.White;
            this.buttonSettings.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images.Setup_24x24;
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.UseVisualStyleBackColor = false;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(60)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this.panel1.Controls.Add(this.buttonExit);
            this.panel1.Controls.Add(this.buttonSettings);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            this.panel1.RoundCorners = Common.UI.Corners.Left;
            // 
            // buttonExit
            // 
            resources.ApplyResources(this.buttonExit, "buttonExit");
            this.buttonExit.AutoCheck = false;
            this.buttonExit.ForeColor = System.Drawing.Color.White;
            this.buttonExit.Image = global::ZALNERO.ABControlPanel.Views.Resources.Images.Exit_24x24;
            this.buttonExit.Name = "buttonExit";
            this.buttonExit.UseVisualStyleBackColor = false;
            // 
            // MainView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
            this.Controls.Add(this.buttonWeber);
            this.Controls.Add(this.buttonSpeech);
            this.Controls.Add(this.panelTestView);
            this.Controls.Add(this.buttonTone);
            this.Controls.Add(this.panel1);
            this.Name = "MainView";
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

		}
        private RoundButton buttonWeber;
        private RoundButton buttonSpeech;
		private Panel panelTestView;
        private RoundButton buttonTone;
        private CheckBox buttonSettings;
        private Panel panel1;
        private CheckBox buttonExit;

		#endregion
	}
}
