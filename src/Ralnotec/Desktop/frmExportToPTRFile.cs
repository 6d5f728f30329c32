/*
 * Lets the user pick a target folder and tick recordings from the source database in a checkbox
 * tree, then exports each ticked recording into that folder on a background thread. Load builds a
 * RecordingTreeviewHelper over the source context and the tree, and fills the tree only when a
 * saved default folder exists; choosing a folder through Browse also fills it. Export saves the
 * folder as the new default, collects the ticked recordings from the helper, and hands them with
 * the path to a BackgroundWorker. DoWork runs a PTRFileExporter once per recording and reports
 * progress, and the completion handler tallies the outcomes and re-enables Export.
 */
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System;
using Ralnotec.Desktop.DAL.Compact;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using Ralnotec.Desktop.DatabaseExportImport;

namespace Ralnotec.Desktop
{
    public partial class frmExportToPTRFile : Form
    {
        #region Declarations
        #region Types
        /// <summary>
        /// Carries the folder and the recordings as the single argument of RunWorkerAsync, which
        /// DoWork unpacks.
        /// </summary>
        private class ExporterArgs
        {
            public String ExportFolderPath;
            /// <summary>
            /// DoExport replaces this initial empty list with the caller's list.
            /// </summary>
            public List<Recordings> Recordings = new List<Recordings>();
        }
        #endregion
        #region Constants

        #endregion
        #region Members - Internal
        #endregion
        #region Members - Public
        /// <summary>
        /// Need a reference to the Source LINQ database
        /// </summary>
        public RalnotecCompact _LINQContextSource;
        #endregion
        #region Members - Private
        /// <summary>
        /// Created in Load, and every tree, selection and count operation goes through it, so those
        /// handlers rely on Load having run first.
        /// </summary>
        RecordingTreeviewHelper _recordingTreeviewHelper;
        /// <summary>
        /// Reassigned in DoExport and again on the worker thread in DoWork; the completion handler
        /// reads the list from e.Result instead of this field.
        /// </summary>
        List<DatabaseExporterResult> exporterResultList;
        #endregion
        #endregion
        #region Private Methods
        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="LINQContextSource">Source We are importing Recordings from.</param>
        public frmExportToPTRFile(RalnotecCompact LINQContextSource)
        {
            InitializeComponent();
            // A null context is rejected before the form can be shown, so the Load handler can
            // pass it straight to the helper.
            if (LINQContextSource == null)
            {
                throw new RalnotecApplicationException("Exporting but no Source Database connection supplied.");
            }

            _LINQContextSource = LINQContextSource;
        }
        #endregion
        #region Form Events
        /// <summary>
        /// On Form Load.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmExportToPTRFile_Load(object sender, EventArgs e)
        {
            progressBar.Visible = false;
            statusLabel.Text = "Initialising...";
            Cursor.Current = Cursors.WaitCursor; //set the cursor to a "busy" cursor
            Cursor.Show();
            // Must exist before LoadSourceRecordingList, which delegates the tree filling to it.
            _recordingTreeviewHelper = new RecordingTreeviewHelper(_LINQContextSource, trvRecordings);
            // Disable the treeview until the recordings are loaded.
            trvRecordings.Enabled = false;


            // Holds the folder saved by the previous export run.
            txtExportFolder.Text = DatabaseExportImport.Properties.Settings.Default.ExportRecordingsDefaultFolder;
            // With no saved folder the tree stays empty and disabled until the user browses for
            // one.
            if (txtExportFolder.Text != "")
            {
                LoadSourceRecordingList();
            }

            // Overwrites the loaded-count message that LoadSourceRecordingList writes when a saved
            // folder exists.
            statusLabel.Text = "Ready.";
            Cursor.Current = Cursors.Default; //set the cursor back to the default
            Cursor.Show();
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Load the Source Recordings ito the Treeview Nodes.
        /// </summary>
        private void LoadSourceRecordingList()
        {
            Cursor.Current = Cursors.WaitCursor; //set the cursor to a "busy" cursor
            Cursor.Show();
            int FolderCount = 0;
            int MachineCount = 0;
            int RecordingCount = 0;

            // The helper fills the tree and returns the totals through the refs, which start at
            // zero. For example, 2 folders, 3 machines and 10 recordings produce "Loaded 2 Folders
            // containing 3 Machines with 10 Recordings."
            _recordingTreeviewHelper.LoadSourceRecordingList(ref FolderCount, ref MachineCount, ref RecordingCount);
            statusLabel.Text = "Loaded " + FolderCount.ToString() + " Folders containing " + MachineCount.ToString() + " Machines with " + RecordingCount + " Recordings.";

            // Recordings have been loaded, so the treeview can be used.
            trvRecordings.Enabled = true;
            Cursor.Current = Cursors.Default; //set the cursor back to the default
            Cursor.Show();
        }
        #endregion
        #region Control Events

        private void trvRecordings_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // The helper updates its selection from the node first, so the count shown next
            // reflects this check.
            _recordingTreeviewHelper.TreeNodeChecked(e);
            DisplaySelectedRecordingCount();
        }


        private void bntClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void chkExpandAll_CheckedChanged(object sender, EventArgs e)
        {
            if (chkExpandAll.Checked)
            {
                trvRecordings.ExpandAll();
            }
            else
            {
                trvRecordings.CollapseAll();
            }
        }

        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Sets every node through the helper, then refreshes the count to match.
            _recordingTreeviewHelper.SetCheckStateAll(chkSelectAll.Checked);
            DisplaySelectedRecordingCount();
        }
        private void DisplaySelectedRecordingCount()
        {
            statusLabel.Text = _recordingTreeviewHelper.SelectedRecordingCount + " Recordings selected.";
        }
        #region Export
        private void btnExport_Click(object sender, EventArgs e)
        {
            // The folder is saved before the selection is checked, so even a click with nothing
            // ticked stores it as the new default.
            DatabaseExportImport.Properties.Settings.Default.ExportRecordingsDefaultFolder = txtExportFolder.Text;
            DatabaseExportImport.Properties.Settings.Default.Save();

            List<Recordings> selectedRecordings = _recordingTreeviewHelper.GetSelectRecordings();
            // With nothing ticked no worker starts and Export stays enabled.
            if (selectedRecordings.Count == 0)
            {
                statusLabel.Text = "No Recordings selected.";
                return;
            }

            statusLabel.Text = "Exporting...";
            progressBar.Visible = true;
            // Export stays disabled until the run completes, so one worker fills the results at a
            // time.
            btnExport.Enabled = false;
            // Returns at once; results arrive later through ExportCompleted on the UI thread.
            DoExport(selectedRecordings);
        }
        #endregion

        private void DoExport(List<Recordings> recordings)
        {
            exporterResultList = new List<DatabaseExporterResult>();

            ExporterArgs arguments = new ExporterArgs();
            arguments.Recordings = recordings;
            arguments.ExportFolderPath = txtExportFolder.Text;
            // A new worker is created for every run and receives the ExporterArgs built above.
            BackgroundWorker exportRecordingsBackgroundWorker = new BackgroundWorker();
            exportRecordingsBackgroundWorker.DoWork += exportRecordingsBackgroundWorker_DoWork;

            //see: http://www.codeproject.com/BURSTINFO/Doing-Tasks-in-the-Background-With-BackgroundWorker.aspx
            exportRecordingsBackgroundWorker.WorkerReportsProgress = true;
            exportRecordingsBackgroundWorker.WorkerSupportsCancellation = true;

            //see: http://www.codeproject.com/BURSTINFO/Doing-Tasks-in-the-Background-With-BackgroundWorker.aspx
            // when the DoWork method in BackgroundWorker calls ReportProgress, the following gets called
            exportRecordingsBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(ExportProgressUpdate);

            //see: http://www.codeproject.com/BURSTINFO/Doing-Tasks-in-the-Background-With-BackgroundWorker.aspx
            // when the DoWork method in BackgroundWorker completes, the following gets called
            exportRecordingsBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ExportCompleted);
            //start the thread
            exportRecordingsBackgroundWorker.RunWorkerAsync(arguments);
        }

        private void exportRecordingsBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            // Arguments
            ExporterArgs args = (ExporterArgs)e.Argument;

            //this method contextually represents the Thread target of the BackgroundWorker 
            //i.e. this is the method that is going to be executed on another thread (different from the main thread)
            exporterResultList = new List<DatabaseExporterResult>();

            DatabaseExporterResult exportResult;
            PTRFileExporter exporter = new PTRFileExporter(_LINQContextSource, args.ExportFolderPath);

            int count = 0;
            // Stops at the end of the list or when cancellation is pending; the check falls
            // between recordings, so an export already in progress always finishes.
            while (count < args.Recordings.Count && !worker.CancellationPending)
            {
                Recordings recording = args.Recordings[count];
                // One status per report, as the UI thread reads it after the worker has moved on.
                ExportProgressStatus progress = new ExportProgressStatus();
                progress.RecordName = recording.Machines.MachineName + " - " + recording.DatetimeCreated.ToString();
                // The percentage is computed from count + 1 before the export itself runs. With 4
                // recordings the reports are 25, 50, 75 and 100, and 100 arrives as the last one
                // starts. With 3 recordings integer truncation gives 33, 66 and 100.
                worker.ReportProgress((int)(((double)(count + 1) / args.Recordings.Count) * 100), progress);
                // Every outcome is added to the list; an exception thrown here ends DoWork and
                // reaches ExportCompleted as e.Error.
                exportResult = exporter.ExportRecording(recording);
                exporterResultList.Add(exportResult);
                count++;
            }
            // Set the result to the results list
            e.Result = exporterResultList;
            if (worker.CancellationPending)//check if cancellation is pending
            {
                //set the cancel parameter passed in the event handler
                //this is important for the event handler to know if the background worker responded to the cancel request or not
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Raised on the UI thread, so the controls can be touched directly; the 0..100 percentages
        /// fit the bar's default range.
        /// </summary>
        private void ExportProgressUpdate(object sender, ProgressChangedEventArgs e)
        {
            //this method contextually represents the event handler to respond when the corresponding background job changes
            ExportProgressStatus progress = (ExportProgressStatus)e.UserState;
            progressBar.Value = e.ProgressPercentage;
            statusLabel.Text = "Exporting " + progress.RecordName;
        }

        private void ExportCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The progress bar is hidden and Export re-enabled before the branches, so both
            // success and error leave the form ready for another run.
            progressBar.Visible = false;
            btnExport.Enabled = true;
            if (e.Error == null)
            {
                List<DatabaseExporterResult> results = (List<DatabaseExporterResult>)e.Result;
                int RecordingsDone = 0;
                int RecordingsFailed = 0;
                int RecordingsDuplicate = 0;
                foreach (DatabaseExporterResult result in results)
                {
                    // An outcome outside the three known values throws here, inside the completion
                    // handler, on the UI thread.
                    switch (result.Result)
                    {
                        case RecordExportResult.OK:
                            RecordingsDone++;
                            break;
                        case RecordExportResult.Failed:
                            RecordingsFailed++;
                            break;
                        case RecordExportResult.Duplicate:
                            RecordingsDuplicate++;
                            break;
                        default:
                            throw new RalnotecApplicationException("Unexpected Export Result " + result.Result);
                    }
                }
                MessageBox.Show("Export completed:\r\n"
                                    + RecordingsDone + " exported OK,\r\n"
                                    + RecordingsFailed + " failed with errors."
                               , "Export Completed");
                statusLabel.Text = "Ready";
            }
            else
            {
                statusLabel.Text = "Recording Export failed";
                // Concatenating the exception gives its ToString text, including the type, message
                // and stack trace.
                MessageBox.Show("Export failed: \r\n" + e.Error, "Export Failed");
            }
        }
        #endregion

        /// <summary>
        /// The dialog starts at the saved folder only if that setting is non-empty and the
        /// directory still exists. A chosen folder is stored in the setting only when Export is
        /// clicked, but it reloads the tree at once.
        /// </summary>
        private void btnBrowseFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog pickExportFolderDialog = new FolderBrowserDialog();
            if (DatabaseExportImport.Properties.Settings.Default.ExportRecordingsDefaultFolder != "" && Directory.Exists(DatabaseExportImport.Properties.Settings.Default.ExportRecordingsDefaultFolder))
            {
                pickExportFolderDialog.SelectedPath = DatabaseExportImport.Properties.Settings.Default.ExportRecordingsDefaultFolder;
            }
            if (pickExportFolderDialog.ShowDialog() == DialogResult.OK)
            {
                txtExportFolder.Text = pickExportFolderDialog.SelectedPath;
                trvRecordings.Enabled = true;
                LoadSourceRecordingList();
            }
        }
        #endregion
        #region Auto Generated Code
        private System.ComponentModel.IContainer components = null;
        private Button bntClose;
        private Label label1;
        private Label lblTargetFolder;
        private ContextMenuStrip menuStripImport;
        private ToolStripMenuItem mnuDeleteFromDevice;
        private ToolStripMenuItem mnuLeaveOnDevice;
        private Button btnExport;
        private Button btnBrowseFolder;
        private TextBox txtExportFolder;
        private TreeView trvRecordings;
        private CheckBox chkExpandAll;
        private CheckBox chkSelectAll;
        private ToolStripStatusLabel statusLabel;
        private StatusStrip statusStrip1;
        private ToolStripProgressBar progressBar;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The folder box is read-only, so the target changes only through Browse or the saved
        /// setting. Close is the AcceptButton, so pressing Enter closes the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmExportToPTRFile));
            this.bntClose = new Button();
            this.label1 = new Label();
            this.lblTargetFolder = new Label();
            this.menuStripImport = new ContextMenuStrip(this.components);
            this.mnuDeleteFromDevice = new ToolStripMenuItem();
            this.mnuLeaveOnDevice = new ToolStripMenuItem();
            this.btnExport = new Button();
            this.btnBrowseFolder = new Button();
            this.txtExportFolder = new TextBox();
            this.trvRecordings = new TreeView();
            this.chkExpandAll = new CheckBox();
            this.chkSelectAll = new CheckBox();
            this.statusLabel = new ToolStripStatusLabel();
            this.statusStrip1 = new StatusStrip();
            this.progressBar = new ToolStripProgressBar();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bntClose
            // 
            this.bntClose.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.bntClose.Location = new Point(301, 490);
            this.bntClose.Name = "bntClose";
            this.bntClose.Size = new Size(153, 26);
            this.bntClose.TabIndex = 10;
            this.bntClose.Text = "&Close";
            this.bntClose.UseVisualStyleBackColor = true;
            this.bntClose.Click += new EventHandler(this.bntClose_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(9, 67);
            this.label1.Name = "label1";
            this.label1.Size = new Size(119, 16);
            this.label1.TabIndex = 4;
            this.label1.Text = "Select Recordings";
            // 
            // lblTargetFolder
            // 
            this.lblTargetFolder.AutoSize = true;
            this.lblTargetFolder.Location = new Point(9, 9);
            this.lblTargetFolder.Name = "lblTargetFolder";
            this.lblTargetFolder.Size = new Size(111, 16);
            this.lblTargetFolder.TabIndex = 0;
            this.lblTargetFolder.Text = "Export To Folder:";
            // 
            // menuStripImport
            // 
            this.menuStripImport.Name = "menuStripImport";
            this.menuStripImport.Size = new Size(61, 4);
            // 
            // mnuDeleteFromDevice
            // 
            this.mnuDeleteFromDevice.Name = "mnuDeleteFromDevice";
            this.mnuDeleteFromDevice.Size = new Size(32, 19);
            // 
            // mnuLeaveOnDevice
            // 
            this.mnuLeaveOnDevice.Name = "mnuLeaveOnDevice";
            this.mnuLeaveOnDevice.Size = new Size(32, 19);
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnExport.Location = new Point(142, 490);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(153, 26);
            this.btnExport.TabIndex = 9;
            this.btnExport.Text = "Export Recordings";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            // 
            // btnBrowseFolder
            // 
            this.btnBrowseFolder.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnBrowseFolder.Location = new Point(427, 35);
            this.btnBrowseFolder.Name = "btnBrowseFolder";
            this.btnBrowseFolder.Size = new Size(27, 23);
            this.btnBrowseFolder.TabIndex = 14;
            this.btnBrowseFolder.Text = "...";
            this.btnBrowseFolder.UseVisualStyleBackColor = true;
            this.btnBrowseFolder.Click += new EventHandler(this.btnBrowseFolder_Click);
            // 
            // txtExportFolder
            // 
            this.txtExportFolder.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txtExportFolder.Location = new Point(12, 36);
            this.txtExportFolder.Name = "txtExportFolder";
            this.txtExportFolder.ReadOnly = true;
            this.txtExportFolder.Size = new Size(409, 22);
            this.txtExportFolder.TabIndex = 13;
            // 
            // trvRecordings
            // 
            this.trvRecordings.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.trvRecordings.CheckBoxes = true;
            this.trvRecordings.FullRowSelect = true;
            this.trvRecordings.Location = new Point(12, 93);
            this.trvRecordings.Name = "trvRecordings";
            this.trvRecordings.Size = new Size(442, 391);
            this.trvRecordings.TabIndex = 15;
            this.trvRecordings.AfterCheck += new TreeViewEventHandler(this.trvRecordings_AfterCheck);
            // 
            // chkExpandAll
            // 
            this.chkExpandAll.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.chkExpandAll.AutoSize = true;
            this.chkExpandAll.Location = new Point(262, 66);
            this.chkExpandAll.Name = "chkExpandAll";
            this.chkExpandAll.Size = new Size(91, 20);
            this.chkExpandAll.TabIndex = 16;
            this.chkExpandAll.Text = "Expand All";
            this.chkExpandAll.UseVisualStyleBackColor = true;
            this.chkExpandAll.CheckedChanged += new EventHandler(this.chkExpandAll_CheckedChanged);
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.Location = new Point(364, 66);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new Size(83, 20);
            this.chkSelectAll.TabIndex = 17;
            this.chkSelectAll.Text = "Select All";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.CheckedChanged += new EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = false;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new Size(299, 17);
            this.statusLabel.Spring = true;
            this.statusLabel.Text = "Ready";
            this.statusLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.statusLabel,
            this.progressBar});
            this.statusStrip1.Location = new Point(0, 529);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new Size(466, 22);
            this.statusStrip1.TabIndex = 11;
            this.statusStrip1.Text = "Ready";
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(150, 16);
            // 
            // frmExportToPTRFile
            // 
            this.AcceptButton = this.bntClose;
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(466, 551);
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.chkExpandAll);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.trvRecordings);
            this.Controls.Add(this.lblTargetFolder);
            this.Controls.Add(this.btnBrowseFolder);
            this.Controls.Add(this.txtExportFolder);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bntClose);
            this.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new Padding(4);
            this.Name = "frmExportToPTRFile";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Export to MMS7000 File";
            this.Load += new EventHandler(this.frmExportToPTRFile_Load);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
