using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ZALNERO.ABControlPanel.Views
{
    partial class SimulationModeUserControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimulationModeUserControl));
            this.label1 = new ZenveNo.UI.Label();
            this.buttonSimulationMode = new ZenveNo.UI.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            this.label1.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonSimulationMode
            // 
            this.buttonSimulationMode.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.buttonSimulationMode, "buttonSimulationMode");
            this.buttonSimulationMode.Name = "buttonSimulationMode";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(28)))), ((int)(((byte)(28)))), ((int)(((byte)(28)))));
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonSimulationMode);
            this.Name = "SimulationModeUserControl";
            this.ResumeLayout(false);
            this.PerformLayout();

        } // InitializeComponent()

        #endregion

        private ZenveNo.UI.Label label1;
        private ZenveNo.UI.Button buttonSimulationMode;


        public ZenveNo.UI.Button ButtonSimulationMode { get { return this.buttonSimulationMode; } }

    } // partial class SimulationModeUserControl 

} // namespace ZALNERO.ABControlPanel.Views
