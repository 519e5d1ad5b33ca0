/*
 * A borderless, always-on-top window with no control box that the user can drag by pressing and
 * moving the mouse on it. It also intercepts one custom window message (0x0425), hands its WParam
 * to the assigned MessageProcessor, and returns that processor's integer result as the message
 * result. Every other message, or that message when no processor is set, goes to the default Form
 * handling.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AuditBaseCommunication;
using ZenveNo.UI;

namespace ZALNERO.ABControlPanel.Views
{
    internal class MainFrame : Form, IFrame, IMessageReceiver
    {
        #region Properties

        /// <summary>
        /// The getter is private, so only WndProc reads the processor; while it is null, message
        /// 0x0425 falls through to base.WndProc.
        /// </summary>
        public IMessageProcessor MessageProcessor { private get; set; }

        #endregion

        #region Attributes

        private IContainer components;
        private ZenveNo.UI.Label label1;
        #endregion
        #region Initialization
        public MainFrame()
        {
            InitializeComponent();
            // The press point is stored in client coordinates, so it stays the form-relative grab
            // point for the whole drag.
            MouseDown += delegate(object sender, MouseEventArgs args)
                {
                    mouseDown = true;
                    mouseDownLocation = args.Location;
                };

            MouseMove += delegate(object sender, MouseEventArgs args)
                {
                    if (mouseDown)
                    {
                        // The form moves by the cursor's offset from the grab point, e.g. grabbed
                        // at (10,5) and moved to (14,8) shifts the form by (4,3), which brings the
                        // grab point back under the cursor.
                        Left = Location.X + (args.X - mouseDownLocation.X);
                        Top = Location.Y + (args.Y - mouseDownLocation.Y);
                    }
                };
            MouseUp += delegate(object sender, MouseEventArgs args)
            {
                mouseDown = false;
            };
        }
        #endregion
        #region Public Methods
        void IFrame.Close()
        {
            Close();
        }
        #endregion
        #region Processing Messages
        //process other windows messages
        [System.Security.Permissions.PermissionSet(System.Security.Permissions.SecurityAction.Demand, Name = "FullTrust")]
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0425 && MessageProcessor != null)//custom message
            {
                // WParam is narrowed to int, and the processor's int result is wrapped in an
                // IntPtr as the reply seen by the sender.
                m.Result = new IntPtr(MessageProcessor.ProcessMessage((int)m.WParam));
            }
            else
            {
                base.WndProc(ref m);
            }
        }
        #endregion
        #region IDisposable
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainFrame));
            this.label1 = new ZenveNo.UI.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.label1.Name = "label1";
            this.label1.PaintType = ZenveNo.UI.Label.PaintTypes.Outline;
            this.label1.RequiredIndicatorAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // MainFrame
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MainFrame";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #region DragAndDrop
        /// <summary>
        /// True only between MouseDown and MouseUp; MouseMove moves the form only while it is set.
        /// </summary>
        private bool mouseDown;
        private Point mouseDownLocation;
        #endregion
    }
}
