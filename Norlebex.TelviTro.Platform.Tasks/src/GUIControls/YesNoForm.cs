/*
 * Shows a fixed-size modal question with two buttons; the subclass supplies the title, question
 * and button texts through the protected constructor. ShowDialog returns DialogResult.Yes for the
 * first button or Enter, No for the second button or Escape, and Cancel if the window's close box
 * is used.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Norlebex.TelviTro.Platform.Tasks.GUIControls
{
    /// <summary>
    /// A question with two answers: the first button answers Yes, the second No.
    /// </summary>
    internal class YesNoForm : Form
    {
        private Label questionLabel;
        private Button yesButton;
        private Button noButton;

        /// <summary>
        /// Builds the dialog with its title, the question and the texts of the two buttons.
        /// </summary>
        protected YesNoForm(string title, string question, string yesText, string noText)
        {
            // This call must run first because it creates the label and buttons that the following
            // lines set. An ampersand in a button text marks its Alt-key mnemonic, as in "&N
            // band".
            InitializeComponent();
            this.Text = title;
            this.questionLabel.Text = question;
            this.yesButton.Text = yesText;
            this.noButton.Text = noText;
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.questionLabel = new Label();
            this.yesButton = new Button();
            this.noButton = new Button();
            this.SuspendLayout();
            // 
            // questionLabel
            // 
            this.questionLabel.Location = new Point(12, 9);
            this.questionLabel.Name = "questionLabel";
            this.questionLabel.Size = new Size(260, 40);
            // 
            // yesButton
            // 
            this.yesButton.DialogResult = DialogResult.Yes;
            this.yesButton.Location = new Point(12, 56);
            this.yesButton.Name = "yesButton";
            this.yesButton.Size = new Size(125, 23);
            this.yesButton.TabIndex = 0;
            // 
            // noButton
            // 
            this.noButton.DialogResult = DialogResult.No;
            this.noButton.Location = new Point(147, 56);
            this.noButton.Name = "noButton";
            this.noButton.Size = new Size(125, 23);
            this.noButton.TabIndex = 1;
            // 
            // YesNoForm
            // 
            this.AcceptButton = this.yesButton;
            this.CancelButton = this.noButton;
            this.ClientSize = new Size(284, 91);
            this.Controls.Add(this.questionLabel);
            this.Controls.Add(this.yesButton);
            this.Controls.Add(this.noButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "YesNoForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
