using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZALNERO.AUD.AUDCommon.Enums;
using ZenveNo.UI;
using Common = ZenveNo;

namespace ZALNERO.AUD.AUDHUD.InputOutputControl
{
    public partial class InputOutputControlCh1
    {
        #region Variables

        private IContainer components = null;

        private FlowPanel inputPanel;

        private Common.UI.Label inputLabel;

        private FlowPanel outputPanel;

        private Common.UI.Label outputLabel;

        #endregion Variables

        #region Methods

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources
                = new System.ComponentModel.ComponentResourceManager(
                    typeof(InputOutputControlCh1));
            this.inputPanel = new Common.UI.FlowPanel();
            this.inputLabel = new Common.UI.Label();
            this.outputPanel = new Common.UI.FlowPanel();
            this.outputLabel = new Common.UI.Label();
            this.inputPanel.SuspendLayout();
            this.outputPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // inputPanel
            // 
            this.inputPanel.Controls.Add(this.inputLabel);
            resources.ApplyResources(this.inputPanel, "inputPanel");
            this.inputPanel.Name = "inputPanel";
            // 
            // inputLabel
            // 
            resources.ApplyResources(this.inputLabel, "inputLabel");
            this.inputLabel.ForeColor = System.Drawing.Color.Teal;
            this.inputLabel.Name = "inputLabel";
            this.inputLabel.PaintType = Common.UI.Label.PaintTypes.Text;
            this.inputLabel.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // outputPanel
            // 
            this.outputPanel.Controls.Add(this.outputLabel);
            resources.ApplyResources(this.outputPanel, "outputPanel");
            this.outputPanel.Name = "outputPanel";
            // 
            // outputLabel
            // 
            resources.ApplyResources(this.outputLabel, "outputLabel");
            this.outputLabel.ForeColor = System.Drawing.Color.Teal;
            this.outputLabel.Name = "outputLabel";
            this.outputLabel.PaintType = Common.UI.Label.PaintTypes.Text;
            this.outputLabel.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // InputOutputControlCh1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.inputPanel);
            this.Controls.Add(this.outputPanel);
            this.Name = "InputOutputControlCh1";
            this.inputPanel.ResumeLayout(false);
            this.outputPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Methods
    }
}
