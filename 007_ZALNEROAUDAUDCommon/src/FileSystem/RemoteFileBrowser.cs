/*
 * A modal pick list of names. The constructor fills a one-column list view with the given names,
 * and the caller shows the form and then reads SelectedFile. The OK button, which is also the
 * AcceptButton, sets DialogResult to OK and closes the form. The cancel button is given
 * DialogResult.Cancel and set as the CancelButton.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ZenveNo.UI;
using Common = ZenveNo;

namespace ZALNERO.AUD.AUDCommon.FileSystem
{
    public class RemoteFileBrowser : GradientForm
    {
        private IContainer components;
        private Common.UI.Button m_okButton;
        private Common.UI.Button m_cancelButton;
        private Common.UI.ListView m_filesListView;
        private ColumnHeader m_fileNamesColumn;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RemoteFileBrowser(IEnumerable<string> files)
        {
            InitializeComponent();
            foreach (string file in files)
            {
                this.m_filesListView.Items.Add(file);
            }
        }

        public string SelectedFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only the first selected item counts. With no selection this returns an empty
                // string, so pressing OK without choosing a row still yields "".
                if (this.m_filesListView.SelectedItems.Count > 0)
                {
                    return this.m_filesListView.SelectedItems[0].SubItems[0].Text;
                }
                return "";
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void m_okButton_Click(object sender, System.EventArgs e)
        {
            // Setting DialogResult makes ShowDialog return OK, and callers check this before they
            // read SelectedFile.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            // The components container exists only if designer components were added, so it may be
            // null here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RemoteFileBrowser));
            this.m_okButton = new Common.UI.Button();
            this.m_cancelButton = new Common.UI.Button();
            this.m_filesListView = new Common.UI.ListView();
            this.m_fileNamesColumn = new System.Windows.Forms.ColumnHeader();
            this.SuspendLayout();
            // 
            // m_okButton
            // 
            this.m_okButton.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.m_okButton, "m_okButton");
            this.m_okButton.Name = "m_okButton";
            this.m_okButton.Click += new System.EventHandler(this.m_okButton_Click);
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cancelButton.ImageTransparentColor = System.Drawing.Color.Empty;
            resources.ApplyResources(this.m_cancelButton, "m_cancelButton");
            this.m_cancelButton.Name = "m_cancelButton";
            // 
            // m_filesListView
            // 
            this.m_filesListView.Columns.AddRange(new ColumnHeader[] {
            this.m_fileNamesColumn});
            resources.ApplyResources(this.m_filesListView, "m_filesListView");
            this.m_filesListView.Name = "m_filesListView";
            this.m_filesListView.UseCompatibleStateImageBehavior = false;
            // 
            // m_fileNamesColumn
            // 
            resources.ApplyResources(this.m_fileNamesColumn, "m_fileNamesColumn");
            // 
            // RemoteFileBrowser
            // 
            this.AcceptButton = this.m_okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.m_cancelButton;
            this.Controls.Add(this.m_filesListView);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_okButton);
            this.Name = "RemoteFileBrowser";
            this.ResumeLayout(false);
        }
    }
}
