/*
 * Windows form that lets the user tick recordings in a source database and pass each one through
 * DatabaseExporter.ExportRecording into a target database, in either an import or an export role.
 * The constructor takes the context that is already open (the target for import, the source for
 * export), and the browse button opens the other database, disposing the context held in that role
 * and filling a folder, machine and recording tree from the source. Tick changes spread down to
 * children and, when all siblings agree, up to the parent, and the status bar shows the ticked
 * recording count. The run button hands the ticked recordings to a BackgroundWorker that reports
 * progress per record and then summarises OK, failed and duplicate results.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Desktop.DatabaseExportImport;
using Ralnotec.Desktop.DatabaseHelpers;
using System.Linq;

#endregion

namespace Ralnotec.Desktop
{
    public class frmImportExportDatabase : Form
    {
        #region OperatingMode enum

        /// <summary>
        /// In both modes records flow from _LINQContextSource to _LINQContextTarget; the mode only
        /// decides which of the two the caller supplies and which the browse dialog replaces, plus
        /// the captions shown.
        /// </summary>
        public enum OperatingMode
        {
            Import,
            Export
        }

        #endregion

        /// <summary>
        /// Set once in the constructor and never changed, so the captions, the browse target and
        /// the message texts stay consistent for the life of the form.
        /// </summary>
        private OperatingMode _OperatingMode;

        /// <summary>
        /// Reassigned at the start of each run; the list handed to the completion handler is the
        /// one built by the worker.
        /// </summary>
        private List<DatabaseExporterResult> exporterResultList;
        /// <summary>
        /// Static, so all instances of the form share these three fonts; bold marks folders and
        /// machines that hold at least one recording.
        /// </summary>
        private static readonly Font _nodeFontRegular = new Font("Microsoft Sans Serif", 12, FontStyle.Regular);
        private static readonly Font _nodeFontBold = new Font("Microsoft Sans Serif", 12, FontStyle.Bold);
        private static readonly Font _recordingNodeFont = new Font("Microsoft Sans Serif", 10, FontStyle.Regular);
        public RalnotecCompact _LINQContextSource;
        public RalnotecCompact _LINQContextTarget;

        #region Constructors

        /// <summary>
        /// The constructor texts overwrite the designer defaults, so they must run after
        /// InitializeComponent. Only an integer cast to OperatingMode outside the two members
        /// reaches the final else.
        /// </summary>
        public frmImportExportDatabase(RalnotecCompact LINQContextTarget, RalnotecCompact LINQContextSource,
                                       OperatingMode operatingMode)
        {
            InitializeComponent();

            progressBar.Visible = false;
            statusLabel.Text = "Ready";
            _LINQContextTarget = LINQContextTarget;
            _LINQContextSource = LINQContextSource;
            _OperatingMode = operatingMode;
            if (_OperatingMode == OperatingMode.Export)
            {
                if (LINQContextSource == null)
                    throw new RalnotecApplicationException("Exporting but no Source Database connection supplied.");
                Text = "Export to BraleRia Database";
                btnImport.Text = "Export Recordings";
                lblOpenDatabaseName.Text = "Export to Database:";
            }
            else if (_OperatingMode == OperatingMode.Import)
            {
                if (LINQContextTarget == null)
                    throw new RalnotecApplicationException("Importing but no Target Database connection supplied.");
                Text = "Import from BraleRia Database";
                btnImport.Text = "Import Recordings";
                lblOpenDatabaseName.Text = "Import from Database:";
            }
            else
                throw new ApplicationException("Invalid Operating Mode param '" + _OperatingMode + "' supplied.");
        }

        #endregion

        #region LoadSourceRecordingList

        /// <summary>
        /// Rebuilds the tree in three levels, folders by name, their machines by name, and each
        /// machine's recordings newest first, with every node's Tag holding its entity so later
        /// walks can tell recordings apart by type. For example, 2 folders, 5 machines and 40
        /// recordings end with "Loaded 2 Folders containing 5 Machines with 40 Recordings.", and
        /// this text is replaced by the selection count as soon as a box is ticked.
        /// </summary>
        private void LoadSourceRecordingList()
        {
            // With no source context there is nothing to list, and the existing tree is left
            // untouched.
            if (_LINQContextSource == null)
                return;

            int folderCount = 0;
            int machineCount = 0;
            int recordingCount = 0;

            trvRecordings.Nodes.Clear();

            foreach (var folder in (from folder in _LINQContextSource.Folders orderby folder.FolderName select folder))
            {
                folderCount++;
                TreeNode folderNode = new TreeNode(folder.FolderName);
                folderNode.Tag = folder;
                var folderRecordingCount = folder.GetRecordingCount(_LINQContextSource);
                folderNode.NodeFont = folderRecordingCount > 0 ? _nodeFontBold : _nodeFontRegular;
                int newFolderNodeIndex = trvRecordings.Nodes.Add(folderNode);
                trvRecordings.Nodes[newFolderNodeIndex].Text += string.Empty;

                foreach (Machines machine in from machine in _LINQContextSource.Machines
                                             where machine.FKFolderID == folder.FolderID
                                             orderby machine.MachineName
                                             select machine)
                {
                    machineCount++;
                    TreeNode machineNode = new TreeNode(machine.MachineName);
                    var machineRecordingCount = machine.GetRecordingCount(_LINQContextSource);
                    machineNode.NodeFont = machineRecordingCount > 0 ? _nodeFontBold : _nodeFontRegular;
                    machineNode.Tag = machine;
                    int newMachineNodeIndex = folderNode.Nodes.Add(machineNode);
                    folderNode.Nodes[newMachineNodeIndex].Text += string.Empty;
                    foreach (
                        var recording in from recording in _LINQContextSource.Recordings
                                         where recording.FKMachineID == machine.MachineID
                                         orderby recording.DatetimeCreated descending
                                         select recording)
                    {
                        recordingCount++;
                        // RecordingType BarMode is labelled Bars; every other value is labelled
                        // Continuous.
                        TreeNode recordingNode = new TreeNode(recording.DatetimeCreated + " (" + (recording.RecordingType == (int)RecordingTypeValue.BarMode ? "Bars)" : "Continuous)"));
                        recordingNode.NodeFont = _recordingNodeFont;
                        recordingNode.Tag = recording;
                        machineNode.Nodes.Add(recordingNode);
                    }
                }
            }
            statusLabel.Text = "Loaded " + folderCount + " Folders containing " + machineCount + " Machines with " +
                               recordingCount + " Recordings.";
        }

        #endregion

        #region After node check

        /// <summary>
        /// Ticking a node sets each child, and every child change raises this handler again, so a
        /// tick on a folder reaches all its recordings. If every sibling then shares the new state
        /// the parent is set too, which climbs the tree; when siblings differ the parent keeps its
        /// current state.
        /// </summary>
        private void trvRecordings_AfterCheck(object sender, TreeViewEventArgs e)
        {
            SetChildrenChecked(e.Node, e.Node.Checked);

            if (e.Node.Parent != null)
            {
                var allNodesInLevelAreSameState = true;
                foreach (TreeNode siblingNode in e.Node.Parent.Nodes)
                {
                    if (siblingNode.Checked != e.Node.Checked)
                    {
                        allNodesInLevelAreSameState = false;
                        break;
                    }
                }
                if (allNodesInLevelAreSameState)
                    e.Node.Parent.Checked = e.Node.Checked;
            }
            DisplaySelectedRecordingCount();
        }


        /// <summary>
        /// The inequality check keeps an upward change from rippling back down: when a parent is
        /// set because all its children already match, none of them is set again.
        /// </summary>
        private void SetChildrenChecked(TreeNode treeNode, bool checkedState)
        {
            foreach (TreeNode childNode in treeNode.Nodes)
                if (childNode.Checked != checkedState)
                    childNode.Checked = checkedState;
            DisplaySelectedRecordingCount();
        }

        #endregion

        #region Events

        private void bntClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void chkExpandAll_CheckedChanged(object sender, EventArgs e)
        {
            if (chkExpandAll.Checked)
                trvRecordings.ExpandAll();
            else
                trvRecordings.CollapseAll();
        }

        private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckStateAll(chkSelectAll.Checked);
            DisplaySelectedRecordingCount();
        }

        /// <summary>
        /// Setting only the top-level folder nodes is enough, since AfterCheck carries the state
        /// down to machines and recordings.
        /// </summary>
        private void SetCheckStateAll(bool checkState)
        {
            for (int folderIndex = 0; folderIndex < trvRecordings.Nodes.Count; folderIndex++)
                trvRecordings.Nodes[folderIndex].Checked = checkState;
        }

        private void DisplaySelectedRecordingCount()
        {
            statusLabel.Text = CountSelectRecordings() + " Recordings selected.";
        }

        /// <summary>
        /// Walks the whole tree and counts only checked nodes whose Tag is exactly a Recordings, so
        /// folder and machine ticks add nothing. A folder with two machines of three ticked
        /// recordings each gives 6.
        /// </summary>
        private int CountSelectRecordings()
        {
            int recordingCount = 0;
            foreach (TreeNode node in trvRecordings.Nodes)
                recordingCount += CountSelectRecordingRecursive(node);
            return recordingCount;
        }

        private int CountSelectRecordingRecursive(TreeNode treeNode)
        {
            int recordingCount = 0;
            if (treeNode.Checked && treeNode.Tag.GetType() == typeof(Recordings))
                recordingCount++;
            foreach (TreeNode childNode in treeNode.Nodes)
                recordingCount += CountSelectRecordingRecursive(childNode);
            return recordingCount;
        }


        /// <summary>
        /// Same walk as the counter, but collects the Recordings entities in tree order: folders by
        /// name, machines by name, recordings newest first.
        /// </summary>
        private List<Recordings> GetSelectRecordings()
        {
            List<Recordings> selectedRecordings = new List<Recordings>();
            foreach (TreeNode node in trvRecordings.Nodes)
            {
                selectedRecordings.AddRange(GetSelectRecordingRecursive(node));
            }
            return selectedRecordings;
        }

        private List<Recordings> GetSelectRecordingRecursive(TreeNode treeNode)
        {
            List<Recordings> selectedRecordings = new List<Recordings>();
            if (treeNode.Checked && treeNode.Tag.GetType() == typeof(Recordings))
                selectedRecordings.Add((Recordings)treeNode.Tag);
            foreach (TreeNode childNode in treeNode.Nodes)
            {
                selectedRecordings.AddRange(GetSelectRecordingRecursive(childNode));
            }
            return selectedRecordings;
        }

        #endregion

        #region ExporterArgs class

        /// <summary>
        /// Carries the selection to the worker through RunWorkerAsync, so the worker does not read
        /// the tree control from its own thread.
        /// </summary>
        private class ExporterArgs
        {
            public List<Recordings> Recordings = new List<Recordings>();
        }

        #endregion

        #region DoExport

        /// <summary>
        /// Import and export share this handler and the same worker. With nothing ticked it stops
        /// before the progress bar is shown or the buttons are disabled.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            List<Recordings> recordings = GetSelectRecordings();
            if (recordings.Count <= 0)
            {
                statusLabel.Text = "No Recordings selected.";
                return;
            }
            if (_OperatingMode == OperatingMode.Export)
                statusLabel.Text = "Exporting...";
            else if (_OperatingMode == OperatingMode.Import)
                statusLabel.Text = "Importing...";
            else
                throw new ApplicationException("Invalid Operating Mode param '" + _OperatingMode + "' supplied.");

            progressBar.Visible = true;
            // Import and browse stay disabled until the run completes, so one run uses the
            // contexts at a time.
            btnImport.Enabled = btnBrowseDatabase.Enabled = false;
            DoExport(recordings);
        }

        /// <summary>
        /// Each run gets a new BackgroundWorker; its progress and completion events are raised back
        /// on the UI thread, where the handlers can update controls.
        /// </summary>
        private void DoExport(List<Recordings> recordings)
        {
            exporterResultList = new List<DatabaseExporterResult>();
            var args = new ExporterArgs();
            args.Recordings = recordings;
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += exportRecordingsBackgroundWorker_DoWork;
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;
            bw.ProgressChanged += ExportProgressUpdate;
            bw.RunWorkerCompleted += ExportImportCompleted;
            bw.RunWorkerAsync(args);
        }

        /// <summary>
        /// Runs off the UI thread. Progress is reported before each record is exported, as (i + 1)
        /// / count * 100 truncated: with 3 recordings that gives 33, 66 and then 100 as the last
        /// one starts. The loop also stops early if cancellation is pending, leaving a partial
        /// result list.
        /// </summary>
        private void exportRecordingsBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var backgroundWorker = sender as BackgroundWorker;
            ExporterArgs args = (ExporterArgs)e.Argument;
            exporterResultList = new List<DatabaseExporterResult>();
            var exporter = new DatabaseExporter(_LINQContextSource, _LINQContextTarget);
            int i = 0;
            for (; (i < args.Recordings.Count) && (!backgroundWorker.CancellationPending); i++)
            {
                Recordings recording = args.Recordings[i];
                // One status per report, as the UI thread reads it after the worker has moved on.
                var recordProgress = new ExportProgressStatus();
                recordProgress.RecordName = recording.Machines.MachineName + " - " + recording.DatetimeCreated;
                backgroundWorker.ReportProgress((int)((i + 1d) / args.Recordings.Count * 100), recordProgress);
                // An exception here ends the worker, and the completion handler takes its error
                // branch instead of counting results.
                DatabaseExporterResult result = exporter.ExportRecording(recording);
                exporterResultList.Add(result);
            }
            e.Result = exporterResultList;
            if (backgroundWorker.CancellationPending)
                e.Cancel = true;
        }

        /// <summary>
        /// UserState is the ExportProgressStatus made in the worker for this report.
        /// </summary>
        private void ExportProgressUpdate(object sender, ProgressChangedEventArgs e)
        {
            var progress = (ExportProgressStatus)e.UserState;
            progressBar.Value = e.ProgressPercentage;
            statusLabel.Text = (_OperatingMode == OperatingMode.Export ? "Exporting " : "Importing ") + progress.RecordName;
        }

        /// <summary>
        /// The buttons are re-enabled before either branch, so a failed run leaves the form usable
        /// for another run or browse.
        /// </summary>
        private void ExportImportCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            progressBar.Visible = false;
            btnImport.Enabled = btnBrowseDatabase.Enabled = true;
            if (e.Error == null)
            {
                // Export results handling
                var results = (List<DatabaseExporterResult>)e.Result;
                // count errors etc
                int cntOk = 0;
                int cntFailed = 0;
                int cntDup = 0;
                foreach (DatabaseExporterResult result in results)
                {
                    switch (result.Result)
                    {
                        case RecordExportResult.OK:
                            cntOk++;
                            break;
                        case RecordExportResult.Failed:
                            cntFailed++;
                            break;
                        case RecordExportResult.Duplicate:
                            cntDup++;
                            break;
                        default:
                            // Any result outside OK, Failed and Duplicate throws here on the UI
                            // thread after the buttons are already re-enabled.
                            throw new RalnotecApplicationException("Unexpected Export Result " + result.Result);
                    }
                }
                MessageBox.Show((_OperatingMode == OperatingMode.Export ? "Export " : "Import ") +
                                " completed:\r\n" + cntOk + " " +
                                (_OperatingMode == OperatingMode.Export ? "exported " : "imported ") + " OK,\r\n" +
                                cntFailed + " failed with errors, \r\n" + cntDup +
                                " already existed in target database.",
                                (_OperatingMode == OperatingMode.Export ? "Export " : "Import ") + " Completed");
                statusLabel.Text = "Ready";
            }
            else
            {
                statusLabel.Text = "Recording " + (_OperatingMode == OperatingMode.Export ? "Export " : "Import ") + " failed";
                MessageBox.Show((_OperatingMode == OperatingMode.Export ? "Export " : "Import ") + " failed: \r\n" +
                                e.Error, "Export Failed");
            }
        }

        #endregion

        #region Button - Browse database

        /// <summary>
        /// On OK the new context takes the browsed role and the tree is reloaded from the source.
        /// In export mode the source from the constructor stays and the list shows its recordings;
        /// in import mode the list shows the newly opened database.
        /// </summary>
        private void btnBrowseDatabase_Click(object sender, EventArgs e)
        {
            var caption = _OperatingMode == OperatingMode.Import ? "Import Recordings from..." : "Export Recordings to...";
            using (var open = new frmOpenDatabase("", caption, false,  _OperatingMode == OperatingMode.Export ))
            {
                if (open.ShowDialog() == DialogResult.OK)
                {
                    // The context browsed to before is replaced, so it is closed.
                    var previous = _OperatingMode == OperatingMode.Export ? _LINQContextTarget : _LINQContextSource;
                    txtOpenDatabaseName.Text = open.DatabaseFilename;
                    if (_OperatingMode == OperatingMode.Export)
                        _LINQContextTarget = DatabaseConnectionHelpers.GetLINQDataContext(open.ConnectionString);
                    else if (_OperatingMode == OperatingMode.Import)
                        _LINQContextSource = DatabaseConnectionHelpers.GetLINQDataContext(open.ConnectionString);
                    else
                        throw new ApplicationException("ShowOpenDatabaseDialog(): Invalid Operating Mode param '" +
                                                       _OperatingMode + "' supplied.");
                    // Disposing after the field is reassigned means a context the caller passed to
                    // the constructor for this role is disposed on the first successful browse.
                    if (previous != null)
                        previous.Dispose();
                    LoadSourceRecordingList();
                }
            }
        }

        #endregion

        #region Windows Form Designer generated code

        private ContextMenuStrip menuStripImport;
        private ToolStripMenuItem mnuDeleteFromDevice;
        private ToolStripMenuItem mnuLeaveOnDevice;
        private IContainer components;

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
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton is the close button, so pressing Enter closes the form instead of starting
        /// a run.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmImportExportDatabase));
            this.bntClose = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lblOpenDatabaseName = new System.Windows.Forms.Label();
            this.menuStripImport = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.mnuDeleteFromDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLeaveOnDevice = new System.Windows.Forms.ToolStripMenuItem();
            this.btnImport = new System.Windows.Forms.Button();
            this.btnBrowseDatabase = new System.Windows.Forms.Button();
            this.txtOpenDatabaseName = new System.Windows.Forms.TextBox();
            this.trvRecordings = new System.Windows.Forms.TreeView();
            this.chkExpandAll = new System.Windows.Forms.CheckBox();
            this.chkSelectAll = new System.Windows.Forms.CheckBox();
            this.statusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.progressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bntClose
            // 
            this.bntClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bntClose.Location = new System.Drawing.Point(301, 490);
            this.bntClose.Name = "bntClose";
            this.bntClose.Size = new System.Drawing.Size(153, 26);
            this.bntClose.TabIndex = 10;
            this.bntClose.Text = "&Close";
            this.bntClose.UseVisualStyleBackColor = true;
            this.bntClose.Click += new System.EventHandler(this.bntClose_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 67);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 16);
            this.label1.TabIndex = 4;
            this.label1.Text = "Select Recordings";
            // 
            // lblOpenDatabaseName
            // 
            this.lblOpenDatabaseName.AutoSize = true;
            this.lblOpenDatabaseName.Location = new System.Drawing.Point(9, 9);
            this.lblOpenDatabaseName.Name = "lblOpenDatabaseName";
            this.lblOpenDatabaseName.Size = new System.Drawing.Size(140, 16);
            this.lblOpenDatabaseName.TabIndex = 0;
            this.lblOpenDatabaseName.Text = "Import from Database:";
            // 
            // menuStripImport
            // 
            this.menuStripImport.Name = "menuStripImport";
            this.menuStripImport.Size = new System.Drawing.Size(61, 4);
            // 
            // mnuDeleteFromDevice
            // 
            this.mnuDeleteFromDevice.Name = "mnuDeleteFromDevice";
            this.mnuDeleteFromDevice.Size = new System.Drawing.Size(32, 19);
            // 
            // mnuLeaveOnDevice
            // 
            this.mnuLeaveOnDevice.Name = "mnuLeaveOnDevice";
            this.mnuLeaveOnDevice.Size = new System.Drawing.Size(32, 19);
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImport.Location = new System.Drawing.Point(142, 490);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(153, 26);
            this.btnImport.TabIndex = 9;
            this.btnImport.Text = "Import Recordings";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnBrowseDatabase
            // 
            this.btnBrowseDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBrowseDatabase.Location = new System.Drawing.Point(427, 35);
            this.btnBrowseDatabase.Name = "btnBrowseDatabase";
            this.btnBrowseDatabase.Size = new System.Drawing.Size(27, 23);
            this.btnBrowseDatabase.TabIndex = 14;
            this.btnBrowseDatabase.Text = "...";
            this.btnBrowseDatabase.UseVisualStyleBackColor = true;
            this.btnBrowseDatabase.Click += new System.EventHandler(this.btnBrowseDatabase_Click);
            // 
            // txtOpenDatabaseName
            // 
            this.txtOpenDatabaseName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtOpenDatabaseName.Location = new System.Drawing.Point(12, 36);
            this.txtOpenDatabaseName.Name = "txtOpenDatabaseName";
            this.txtOpenDatabaseName.ReadOnly = true;
            this.txtOpenDatabaseName.Size = new System.Drawing.Size(409, 22);
            this.txtOpenDatabaseName.TabIndex = 13;
            // 
            // trvRecordings
            // 
            this.trvRecordings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.trvRecordings.CheckBoxes = true;
            this.trvRecordings.FullRowSelect = true;
            this.trvRecordings.Location = new System.Drawing.Point(12, 93);
            this.trvRecordings.Name = "trvRecordings";
            this.trvRecordings.Size = new System.Drawing.Size(442, 391);
            this.trvRecordings.TabIndex = 15;
            this.trvRecordings.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.trvRecordings_AfterCheck);
            // 
            // chkExpandAll
            // 
            this.chkExpandAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkExpandAll.AutoSize = true;
            this.chkExpandAll.Location = new System.Drawing.Point(262, 66);
            this.chkExpandAll.Name = "chkExpandAll";
            this.chkExpandAll.Size = new System.Drawing.Size(91, 20);
            this.chkExpandAll.TabIndex = 16;
            this.chkExpandAll.Text = "Expand All";
            this.chkExpandAll.UseVisualStyleBackColor = true;
            this.chkExpandAll.CheckedChanged += new System.EventHandler(this.chkExpandAll_CheckedChanged);
            // 
            // chkSelectAll
            // 
            this.chkSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chkSelectAll.AutoSize = true;
            this.chkSelectAll.Location = new System.Drawing.Point(364, 66);
            this.chkSelectAll.Name = "chkSelectAll";
            this.chkSelectAll.Size = new System.Drawing.Size(83, 20);
            this.chkSelectAll.TabIndex = 17;
            this.chkSelectAll.Text = "Select All";
            this.chkSelectAll.UseVisualStyleBackColor = true;
            this.chkSelectAll.CheckedChanged += new System.EventHandler(this.chkSelectAll_CheckedChanged);
            // 
            // statusLabel
            // 
            this.statusLabel.AutoSize = false;
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(299, 17);
            this.statusLabel.Spring = true;
            this.statusLabel.Text = "Ready";
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.statusLabel,
            this.progressBar});
            this.statusStrip1.Location = new System.Drawing.Point(0, 529);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(466, 22);
            this.statusStrip1.TabIndex = 11;
            this.statusStrip1.Text = "Ready";
            // 
            // progressBar
            // 
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(150, 16);
            // 
            // frmImportExportDatabase
            // 
            this.AcceptButton = this.bntClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(466, 551);
            this.Controls.Add(this.chkSelectAll);
            this.Controls.Add(this.chkExpandAll);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.trvRecordings);
            this.Controls.Add(this.lblOpenDatabaseName);
            this.Controls.Add(this.btnBrowseDatabase);
            this.Controls.Add(this.txtOpenDatabaseName);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.bntClose);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmImportExportDatabase";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Import from BraleRia Database";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private ToolStripStatusLabel statusLabel;
        private StatusStrip statusStrip1;
        private ToolStripProgressBar progressBar;
        private Button bntClose;
        private Label label1;
        private Label lblOpenDatabaseName;
        private Button btnImport;
        private Button btnBrowseDatabase;
        private TextBox txtOpenDatabaseName;
        private TreeView trvRecordings;
        private CheckBox chkExpandAll;
        private CheckBox chkSelectAll;

        #endregion
    }
}
