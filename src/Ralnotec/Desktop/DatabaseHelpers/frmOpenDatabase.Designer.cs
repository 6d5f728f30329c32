namespace Ralnotec.Desktop.DatabaseHelpers
{
    partial class frmOpenDatabase
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOpenDatabase));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOpen = new System.Windows.Forms.Button();
            this.rdoPrevious = new System.Windows.Forms.RadioButton();
            this.rdoNew = new System.Windows.Forms.RadioButton();
            this.chkPopulateWithSampleData = new System.Windows.Forms.CheckBox();
            this.lblNewFolder = new System.Windows.Forms.Label();
            this.txtNewFolderName = new System.Windows.Forms.TextBox();
            this.btnBrowseFolder = new System.Windows.Forms.Button();
            this.txtNewFileName = new System.Windows.Forms.TextBox();
            this.lblNewFileName = new System.Windows.Forms.Label();
            this.rdoExisting = new System.Windows.Forms.RadioButton();
            this.btnBrowseDatabase = new System.Windows.Forms.Button();
            this.txtOpenDatabaseName = new System.Windows.Forms.TextBox();
            this.lblOpenDBName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cboPreviousDatabaseList = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(556, 328);
            this.btnCancel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(112, 37);
            this.btnCancel.TabIndex = 15;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOpen
            // 
            this.btnOpen.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOpen.Location = new System.Drawing.Point(435, 328);
            this.btnOpen.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnOpen.Name = "btnOpen";
            this.btnOpen.Size = new System.Drawing.Size(112, 37);
            this.btnOpen.TabIndex = 14;
            this.btnOpen.Text = "Open";
            this.btnOpen.UseVisualStyleBackColor = true;
            this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
            // 
            // rdoPrevious
            // 
            this.rdoPrevious.AutoSize = true;
            this.rdoPrevious.Checked = true;
            this.rdoPrevious.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdoPrevious.Location = new System.Drawing.Point(8, 19);
            this.rdoPrevious.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.rdoPrevious.Name = "rdoPrevious";
            this.rdoPrevious.Size = new System.Drawing.Size(236, 29);
            this.rdoPrevious.TabIndex = 0;
            this.rdoPrevious.TabStop = true;
            this.rdoPrevious.Text = "Use a &Previous Database";
            this.rdoPrevious.UseVisualStyleBackColor = true;
            this.rdoPrevious.CheckedChanged += new System.EventHandler(this.rdoPrevious_CheckedChanged);
            // 
            // rdoNew
            // 
            this.rdoNew.AutoSize = true;
            this.rdoNew.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdoNew.Location = new System.Drawing.Point(8, 186);
            this.rdoNew.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.rdoNew.Name = "rdoNew";
            this.rdoNew.Size = new System.Drawing.Size(226, 29);
            this.rdoNew.TabIndex = 7;
            this.rdoNew.Text = "Create a &New Database";
            this.rdoNew.UseVisualStyleBackColor = true;
            this.rdoNew.CheckedChanged += new System.EventHandler(this.rdoNew_CheckedChanged);
            // 
            // chkPopulateWithSampleData
            // 
            this.chkPopulateWithSampleData.AutoSize = true;
            this.chkPopulateWithSampleData.Enabled = false;
            this.chkPopulateWithSampleData.Location = new System.Drawing.Point(144, 304);
            this.chkPopulateWithSampleData.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.chkPopulateWithSampleData.Name = "chkPopulateWithSampleData";
            this.chkPopulateWithSampleData.Size = new System.Drawing.Size(219, 25);
            this.chkPopulateWithSampleData.TabIndex = 13;
            this.chkPopulateWithSampleData.Text = "Populate with example data";
            this.chkPopulateWithSampleData.UseVisualStyleBackColor = true;
            // 
            // lblNewFolder
            // 
            this.lblNewFolder.AutoSize = true;
            this.lblNewFolder.Location = new System.Drawing.Point(82, 225);
            this.lblNewFolder.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblNewFolder.Name = "lblNewFolder";
            this.lblNewFolder.Size = new System.Drawing.Size(54, 21);
            this.lblNewFolder.TabIndex = 8;
            this.lblNewFolder.Text = "Folder";
            this.lblNewFolder.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // txtNewFolderName
            // 
            this.txtNewFolderName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNewFolderName.Enabled = false;
            this.txtNewFolderName.Location = new System.Drawing.Point(146, 220);
            this.txtNewFolderName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtNewFolderName.Name = "txtNewFolderName";
            this.txtNewFolderName.Size = new System.Drawing.Size(474, 29);
            this.txtNewFolderName.TabIndex = 9;
            // 
            // btnBrowseFolder
            // 
            this.btnBrowseFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseFolder.Enabled = false;
            this.btnBrowseFolder.Location = new System.Drawing.Point(628, 216);
            this.btnBrowseFolder.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnBrowseFolder.Name = "btnBrowseFolder";
            this.btnBrowseFolder.Size = new System.Drawing.Size(40, 37);
            this.btnBrowseFolder.TabIndex = 10;
            this.btnBrowseFolder.Text = "...";
            this.btnBrowseFolder.UseVisualStyleBackColor = true;
            this.btnBrowseFolder.Click += new System.EventHandler(this.btnBrowseFolder_Click);
            // 
            // txtNewFileName
            // 
            this.txtNewFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNewFileName.Enabled = false;
            this.txtNewFileName.Location = new System.Drawing.Point(146, 262);
            this.txtNewFileName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtNewFileName.Name = "txtNewFileName";
            this.txtNewFileName.Size = new System.Drawing.Size(474, 29);
            this.txtNewFileName.TabIndex = 12;
            // 
            // lblNewFileName
            // 
            this.lblNewFileName.AutoSize = true;
            this.lblNewFileName.Location = new System.Drawing.Point(56, 267);
            this.lblNewFileName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblNewFileName.Name = "lblNewFileName";
            this.lblNewFileName.Size = new System.Drawing.Size(80, 21);
            this.lblNewFileName.TabIndex = 11;
            this.lblNewFileName.Text = "File Name";
            this.lblNewFileName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // rdoExisting
            // 
            this.rdoExisting.AutoSize = true;
            this.rdoExisting.Font = new System.Drawing.Font("Segoe UI", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rdoExisting.Location = new System.Drawing.Point(8, 100);
            this.rdoExisting.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.rdoExisting.Name = "rdoExisting";
            this.rdoExisting.Size = new System.Drawing.Size(299, 29);
            this.rdoExisting.TabIndex = 3;
            this.rdoExisting.Text = "Browse for an E&xisting Database";
            this.rdoExisting.UseVisualStyleBackColor = true;
            // 
            // btnBrowseDatabase
            // 
            this.btnBrowseDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseDatabase.Location = new System.Drawing.Point(628, 134);
            this.btnBrowseDatabase.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.btnBrowseDatabase.Name = "btnBrowseDatabase";
            this.btnBrowseDatabase.Size = new System.Drawing.Size(40, 37);
            this.btnBrowseDatabase.TabIndex = 6;
            this.btnBrowseDatabase.Text = "...";
            this.btnBrowseDatabase.UseVisualStyleBackColor = true;
            this.btnBrowseDatabase.Click += new System.EventHandler(this.btnBrowseDatabase_Click);
            // 
            // txtOpenDatabaseName
            // 
            this.txtOpenDatabaseName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOpenDatabaseName.Location = new System.Drawing.Point(146, 137);
            this.txtOpenDatabaseName.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.txtOpenDatabaseName.Name = "txtOpenDatabaseName";
            this.txtOpenDatabaseName.Size = new System.Drawing.Size(474, 29);
            this.txtOpenDatabaseName.TabIndex = 5;
            // 
            // lblOpenDBName
            // 
            this.lblOpenDBName.AutoSize = true;
            this.lblOpenDBName.Location = new System.Drawing.Point(57, 142);
            this.lblOpenDBName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblOpenDBName.Name = "lblOpenDBName";
            this.lblOpenDBName.Size = new System.Drawing.Size(74, 21);
            this.lblOpenDBName.TabIndex = 4;
            this.lblOpenDBName.Text = "Database";
            this.lblOpenDBName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(57, 57);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 21);
            this.label1.TabIndex = 1;
            this.label1.Text = "Database";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // cboPreviousDatabaseList
            // 
            this.cboPreviousDatabaseList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cboPreviousDatabaseList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboPreviousDatabaseList.FormattingEnabled = true;
            this.cboPreviousDatabaseList.Location = new System.Drawing.Point(146, 52);
            this.cboPreviousDatabaseList.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.cboPreviousDatabaseList.Name = "cboPreviousDatabaseList";
            this.cboPreviousDatabaseList.Size = new System.Drawing.Size(472, 29);
            this.cboPreviousDatabaseList.TabIndex = 2;
            // 
            // frmOpenDatabase
            // 
            this.AcceptButton = this.btnOpen;
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.CornflowerBlue;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(687, 379);
            this.ControlBox = false;
            this.Controls.Add(this.cboPreviousDatabaseList);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnBrowseDatabase);
            this.Controls.Add(this.txtOpenDatabaseName);
            this.Controls.Add(this.lblOpenDBName);
            this.Controls.Add(this.rdoExisting);
            this.Controls.Add(this.txtNewFileName);
            this.Controls.Add(this.lblNewFileName);
            this.Controls.Add(this.btnBrowseFolder);
            this.Controls.Add(this.txtNewFolderName);
            this.Controls.Add(this.lblNewFolder);
            this.Controls.Add(this.chkPopulateWithSampleData);
            this.Controls.Add(this.rdoNew);
            this.Controls.Add(this.rdoPrevious);
            this.Controls.Add(this.btnOpen);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "frmOpenDatabase";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Open EVOsoft Database";
            this.Load += new System.EventHandler(this.frmOpenDatabase_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOpen;
        private System.Windows.Forms.RadioButton rdoPrevious;
        private System.Windows.Forms.RadioButton rdoNew;
        private System.Windows.Forms.CheckBox chkPopulateWithSampleData;
        private System.Windows.Forms.Label lblNewFolder;
        private System.Windows.Forms.TextBox txtNewFolderName;
        private System.Windows.Forms.Button btnBrowseFolder;
        private System.Windows.Forms.TextBox txtNewFileName;
        private System.Windows.Forms.Label lblNewFileName;
        private System.Windows.Forms.RadioButton rdoExisting;
        private System.Windows.Forms.Button btnBrowseDatabase;
        private System.Windows.Forms.TextBox txtOpenDatabaseName;
        private System.Windows.Forms.Label lblOpenDBName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cboPreviousDatabaseList;
    }
}
