/*
 * Shows a fixed dialog with the progress of an import or export, which the caller drives from
 * outside. The constructor stores the item count and the mode, and the Load handler applies them
 * to the progress bar range and the captions. After that, the caller pushes each step through
 * SetProgressValue and polls CancelClicked to learn whether the user pressed Cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ralnotec.Desktop
{	
	public partial class frmExportImportProgress : Form
	{
        #region Declarations
        /// <summary>
        /// Becomes the progress bar's Maximum on load, so every value later passed to
        /// SetProgressValue must lie between 0 and this count.
        /// </summary>
        int _maxCount = 0;
        /// <summary>
        /// Only ever set to true and never reset, so once Cancel is pressed the flag stays raised
        /// for the life of the form.
        /// </summary>
        bool _cancelClicked = false;

        /// <summary>
        /// Replaced by the constructor argument; the default only shapes the designer captions.
        /// </summary>
        Mode _operatingMode = Mode.Importing;

        #region "Constants"
        #endregion
        #region "Members - Internal"
        #endregion
        #region "Members - Public"
        #endregion
        #region "Members - Private"
        #endregion
        #region "Types"
        public enum Mode
        {
            Importing
            , Exporting
        }
        #endregion
        #endregion
        #region Properties
        #region "Members - Public"
        public bool CancelClicked
        {
            get
            {
                return _cancelClicked;
            }

        }
        #endregion
        #region "Members - Private"
        #endregion

        #endregion
        #region "Private Methods"

        #endregion
        #region "Public Methods"

        #endregion
        #region "Constructor"
        /// <summary>
        /// Only stores the values; they reach the controls when the form loads.
        /// </summary>
        public frmExportImportProgress(int MaxCount, Mode OperatingMode)
        {
            InitializeComponent();
            _maxCount = MaxCount;
            _operatingMode = OperatingMode;
        }
        #endregion
        #region Form Events
        private void frmExportImportProgress_Load(object sender, EventArgs e)
        {
            // ProgressBar rejects a negative Maximum with an ArgumentOutOfRangeException, so a
            // negative MaxCount fails here on load.
            prgProgressBar.Maximum = _maxCount;
            prgProgressBar.Minimum = 0;
            // Any mode other than Importing gets the exporting captions.
            if (_operatingMode == Mode.Importing)
            {
                this.Text = "Importing...";
                lblImportingFilename.Text = "Importing:";
            }
            else
            {
                this.Text = "Exporting...";
                lblImportingFilename.Text = "Exporting:";
            }
        }
        #endregion
        #region Control Events
        /// <summary>
        /// For example, with a MaxCount of 10, a ProgressCount of 5 fills half the bar; the
        /// description text is replaced on every call.
        /// </summary>
        public void SetProgressValue(int ProgressCount, string Description)
        {
            txtImportingFilename.Text = Description;
            // A value outside 0..MaxCount makes ProgressBar throw ArgumentOutOfRangeException
            // after the description has already been updated.
            prgProgressBar.Value = ProgressCount;
        }


        /// <summary>
        /// Only records the request; the caller must read CancelClicked and stop its own work.
        /// </summary>
        private void bntCancel_Click(object sender, EventArgs e)
        {
            _cancelClicked = true;
        }
        #endregion
        #region Auto Generated Code
        private System.ComponentModel.IContainer components = null;
        private Button bntCancel;
        private ProgressBar prgProgressBar;
        private Label lblImportingFilename;
        private Label txtImportingFilename;
        private BackgroundWorker backgroundWorker;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Auto Generated Code
        /// <summary>
        /// The Cancel button is the form's CancelButton, so Escape also clicks it. ControlBox is
        /// off, so the dialog has no window close box.
        /// </summary>
        private void InitializeComponent()
        {
            this.bntCancel = new Button();
            this.prgProgressBar = new ProgressBar();
            this.lblImportingFilename = new Label();
            this.txtImportingFilename = new Label();
            this.backgroundWorker = new BackgroundWorker();
            this.SuspendLayout();
            // 
            // bntCancel
            // 
            this.bntCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.bntCancel.DialogResult = DialogResult.Cancel;
            this.bntCancel.Location = new Point(249, 77);
            this.bntCancel.Name = "bntCancel";
            this.bntCancel.Size = new Size(92, 23);
            this.bntCancel.TabIndex = 13;
            this.bntCancel.Text = "&Cancel";
            this.bntCancel.UseVisualStyleBackColor = true;
            this.bntCancel.Click += new EventHandler(this.bntCancel_Click);
            // 
            // prgProgressBar
            // 
            this.prgProgressBar.Location = new Point(12, 48);
            this.prgProgressBar.Name = "prgProgressBar";
            this.prgProgressBar.Size = new Size(329, 23);
            this.prgProgressBar.TabIndex = 14;
            // 
            // lblImportingFilename
            // 
            this.lblImportingFilename.AutoSize = true;
            this.lblImportingFilename.Location = new Point(12, 18);
            this.lblImportingFilename.Name = "lblImportingFilename";
            this.lblImportingFilename.Size = new Size(53, 13);
            this.lblImportingFilename.TabIndex = 15;
            this.lblImportingFilename.Text = "Importing:";
            this.lblImportingFilename.TextAlign = ContentAlignment.MiddleRight;
            // 
            // txtImportingFilename
            // 
            this.txtImportingFilename.Location = new Point(71, 18);
            this.txtImportingFilename.Name = "txtImportingFilename";
            this.txtImportingFilename.Size = new Size(250, 13);
            this.txtImportingFilename.TabIndex = 16;
            this.txtImportingFilename.Text = "<File Name>";
            this.txtImportingFilename.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // frmExportImportProgress
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.bntCancel;
            this.ClientSize = new Size(353, 112);
            this.ControlBox = false;
            this.Controls.Add(this.txtImportingFilename);
            this.Controls.Add(this.lblImportingFilename);
            this.Controls.Add(this.prgProgressBar);
            this.Controls.Add(this.bntCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Name = "frmExportImportProgress";
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Importing...";
            this.TopMost = true;
            this.Load += new EventHandler(this.frmExportImportProgress_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
