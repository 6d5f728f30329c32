/*
 * Asks for one folder name in a fixed-size dialog with no minimize or maximize buttons. When it is
 * shown with ShowDialog, Enter or OK closes it with DialogResult.OK, and Escape or Cancel closes
 * it with DialogResult.Cancel.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Ralnotec.Desktop
{
    /// <summary>
    /// Asks for the name of a new folder; OK returns DialogResult.OK with the name in FolderName.
    /// </summary>
    public class frmNewFolder : Form
    {
        public frmNewFolder()
        {
            InitializeComponent();
        }

        public string FolderName
        {
            // Spaces at either end are dropped, so a name made only of spaces gives an empty
            // string.
            get { return txtFolderName.Text.Trim(); }
        }

        #region Windows Form Designer generated code

        private Label lblFolderName;
        private TextBox txtFolderName;
        private Button btnOK;
        private Button btnCancel;

        private void InitializeComponent()
        {
            this.lblFolderName = new Label();
            this.txtFolderName = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // lblFolderName
            // 
            this.lblFolderName.AutoSize = true;
            this.lblFolderName.Location = new Point(12, 15);
            this.lblFolderName.Name = "lblFolderName";
            this.lblFolderName.Text = "Folder name:";
            // 
            // txtFolderName
            // 
            this.txtFolderName.Location = new Point(90, 12);
            this.txtFolderName.Name = "txtFolderName";
            this.txtFolderName.Size = new Size(230, 20);
            this.txtFolderName.TabIndex = 0;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(164, 44);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(245, 44);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            // 
            // frmNewFolder
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(334, 79);
            this.Controls.Add(this.lblFolderName);
            this.Controls.Add(this.txtFolderName);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmNewFolder";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "New Folder";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
