using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Norlebex.TelviTro.Platform.Tasks.GUIControls
{
    /// <summary>
    /// User control to enter and use serial number.
    /// </summary>
    internal class SerialNumberControl : UserControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private TextBox serialNumberTextBox;
        private Button acceptButton;
        private GroupBox serialNumberGroupBox;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SerialNumberControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Event to accept the SerialNumber from the built in textbox.
        /// </summary>
        public event EventHandler AcceptSerialNumber;

        /// <summary>
        /// Get or set the SerialNumber field in the textbox
        /// </summary>
        public String SerialNumber
        {
            get
            {
                // Invoke runs the read on the thread that owns the handle and blocks until it
                // returns. If no handle exists yet, InvokeRequired is false and the text is read
                // on the calling thread.
                if (InvokeRequired)
                {
                    return (String)Invoke(new SimpleReturnDelegate<String>((() => { return serialNumberTextBox.Text; })));
                }
                else
                {
                    return serialNumberTextBox.Text;
                }
            }
            set
            {
                if (InvokeRequired)
                {
                    // Invoke is synchronous, so the text is set before this setter returns; value
                    // is captured by the lambda.
                    Invoke(new SimpleDelegate(() => { serialNumberTextBox.Text = value; }));
                }
                else
                {
                    serialNumberTextBox.Text = value;
                }
            }
        }

        /// <summary>
        /// Get or set the Enabled field. Hides the definition in UserControl.
        /// </summary>
        public Boolean Enabled
        {
            // This hides rather than overrides, so code holding the control as Control or
            // UserControl reaches base.Enabled directly, without marshalling.
            get
            {
                if (InvokeRequired)
                {
                    return (Boolean)Invoke(new SimpleReturnDelegate<Boolean>((() => { return base.Enabled; })));
                }
                else
                {
                    return base.Enabled;
                }
            }
            set
            {
                if (InvokeRequired)
                {
                    Invoke(new SimpleDelegate(() => { base.Enabled = value; }));
                }
                else
                {
                    base.Enabled = value;
                }
            }
        }

        /// <summary>
        /// Called when the accept button is chosen, it raises the AcceptSerialNumber event.
        /// Note: No validation is provided in this version
        /// </summary>
        /// <param name="sender">Sender is the accept button</param>
        /// <param name="e">General Event</param>
        private void AcceptButton_Click(object sender, EventArgs e)
        {
            // The event is null when nothing has subscribed. The sender passed on is this control,
            // not the button.
            if (AcceptSerialNumber != null)
            {
                AcceptSerialNumber(this, e);
            }
        }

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
            // Runs whether or not disposing is true so the base control releases its handle.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.serialNumberTextBox = new TextBox();
            this.acceptButton = new Button();
            this.serialNumberGroupBox = new GroupBox();
            this.serialNumberGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // serialNumberTextBox
            // 
            this.serialNumberTextBox.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.serialNumberTextBox.Location = new Point(6, 21);
            this.serialNumberTextBox.Name = "serialNumberTextBox";
            this.serialNumberTextBox.Size = new Size(399, 20);
            this.serialNumberTextBox.TabIndex = 0;
            // 
            // acceptButton
            // 
            this.acceptButton.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
            this.acceptButton.Location = new Point(411, 19);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new Size(46, 23);
            this.acceptButton.TabIndex = 1;
            this.acceptButton.Text = "&Use";
            this.acceptButton.UseVisualStyleBackColor = true;
            this.acceptButton.Click += new EventHandler(this.AcceptButton_Click);
            // 
            // serialNumberGroupBox
            // 
            this.serialNumberGroupBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.serialNumberGroupBox.Controls.Add(this.serialNumberTextBox);
            this.serialNumberGroupBox.Controls.Add(this.acceptButton);
            this.serialNumberGroupBox.Location = new Point(0, 0);
            this.serialNumberGroupBox.Name = "serialNumberGroupBox";
            this.serialNumberGroupBox.Size = new Size(463, 56);
            this.serialNumberGroupBox.TabIndex = 0;
            this.serialNumberGroupBox.TabStop = false;
            this.serialNumberGroupBox.Text = "Serial &number";
            // 
            // SerialNumberControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.serialNumberGroupBox);
            this.Name = "SerialNumberControl";
            this.Size = new Size(463, 56);
            this.serialNumberGroupBox.ResumeLayout(false);
            this.serialNumberGroupBox.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// This delegate type is used to invoke SerialNumber getter.
        /// </summary>
        /// <typeparam name="T">Return type</typeparam>
        /// <returns>The stored SerialNumber</returns>
        private delegate T SimpleReturnDelegate<T>();

        /// <summary>
        /// This delegate type is used to invoke SerialNumber setter.
        /// </summary>
        private delegate void SimpleDelegate();
    }
}
