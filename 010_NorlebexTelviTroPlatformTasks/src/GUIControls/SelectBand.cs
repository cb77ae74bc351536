using System.Drawing;
using System.Windows.Forms;

namespace Norlebex.TelviTro.Platform.Tasks.GUIControls
{
    /// <summary>
    /// Asks for the channel band: Yes selects the N channels, No the H channels.
    /// </summary>
    internal class SelectBand : Form
    {
        private Label questionLabel;
        private Button yesButton;
        private Button noButton;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public SelectBand()
        {
            InitializeComponent();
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
            this.questionLabel.Text = "Which channel band shall be written to the device?";
            // 
            // yesButton
            // 
            this.yesButton.DialogResult = DialogResult.Yes;
            this.yesButton.Location = new Point(12, 56);
            this.yesButton.Name = "yesButton";
            this.yesButton.Size = new Size(125, 23);
            this.yesButton.TabIndex = 0;
            this.yesButton.Text = "&N band";
            // 
            // noButton
            // 
            this.noButton.DialogResult = DialogResult.No;
            this.noButton.Location = new Point(147, 56);
            this.noButton.Name = "noButton";
            this.noButton.Size = new Size(125, 23);
            this.noButton.TabIndex = 1;
            this.noButton.Text = "&H band";
            // 
            // SelectBand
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
            this.Name = "SelectBand";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Select band";
            this.ResumeLayout(false);
        }
    }
}
