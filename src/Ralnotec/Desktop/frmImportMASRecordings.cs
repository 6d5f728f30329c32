/*
 * Imports a caller-supplied list of MASRecord items through MASRecordImporter on a
 * BackgroundWorker while this dialog shows progress. Load starts the worker. DoWork imports the
 * records one by one and reports an ImportProgressStatus after each one. ProgressChanged moves the
 * bar and shows the current recording name. RunWorkerCompleted copies the final counts into
 * OKCount and ErrorCount and closes with DialogResult.OK. The RalnotecCompact context given to the
 * constructor is used by the importer on the worker thread.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.ComponentModel;

using Ralnotec.Profiler.ErrorLogger;

using Ralnotec.Desktop;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Desktop.MASDBConverter;

namespace Ralnotec.Desktop
{
    public class frmImportMASRecordings : Form
    {
        /// <summary>
        /// Carries the record list into RunWorkerAsync; DoWork reads it back from e.Argument.
        /// </summary>
        private class BackgroundWorkerArgument
        {
            public List<MASRecord> RecordList;
        }

        /// <summary>
        /// Running tally sent with each progress report and as the final worker result; OKcount
        /// plus ErrorCount is the number of records processed so far.
        /// </summary>
        private class ImportProgressStatus
        {
            public int TotalRecordcount;
            public int OKcount;
            public int ErrorCount;
            public string RecordName;
        }

        /// <summary>
        /// Set only when the worker completes without cancellation or error; otherwise both stay 0.
        /// </summary>
        public int OKCount = 0;
        public int ErrorCount = 0;

        private frmMain _frmMain;
        private RalnotecCompact _LINQContext;

        private List<MASRecord> _recordList;

        private IContainer components = null;
        private Button bntCancel;
        private Label txtImportingRecord;
        private Label lblImportingRecord;
        private ProgressBar prgProgressBar;
        private BackgroundWorker backgroundWorker;

        public frmImportMASRecordings(frmMain FrmMain, RalnotecCompact LINQContext, List<MASRecord> recordList )
        {
            InitializeComponent();
            _frmMain = FrmMain;
            _LINQContext = LINQContext;
            _recordList = recordList;
        }

        private void frmImportMASRecordings_Load(object sender, EventArgs e)
        {
            var arg = new BackgroundWorkerArgument();
            arg.RecordList = _recordList;
            // One bar step per processed record: with 5 records, after 2 imported and 1 failed,
            // the bar shows 3 of 5.
            prgProgressBar.Maximum = _recordList.Count;
            // Guards against a second RunWorkerAsync call, which BackgroundWorker rejects while it
            // is still running.
            if (!backgroundWorker.IsBusy)
            {
                backgroundWorker.RunWorkerAsync(arg);
            }
        }
        private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            var requestBackgroundWorker = sender as BackgroundWorker;
            var workerArgs = (BackgroundWorkerArgument) e.Argument;

            var importer = new MASRecordImporter(_LINQContext);
            var result = new ImportProgressStatus();

            result.TotalRecordcount = workerArgs.RecordList.Count;

            foreach (var record in workerArgs.RecordList)
            {
                // Cancellation is checked only between records, so a record already being imported
                // finishes first.
                if (requestBackgroundWorker.CancellationPending == true)
                {
                    e.Cancel = true;
                    break;
                }
                result.RecordName = record.RecordingName;
                try
                {
                    importer.ImportRecording(record);
                    result.OKcount++;
                }
                catch (Exception ex)
                {
                    // A failing record is logged, shown and counted, and the loop moves on to the
                    // next record.
                    var msg = "Import error for recording '" + record.RecordingName + "': " + ex.Message;
                    ErrorLogger.Instance.WriteLogEntry(msg, ex);
                    MessageBox.Show(msg);
                    result.ErrorCount++;
                }

                // The percentage argument is unused; the handler derives the bar value from the
                // counts in the status object.
                requestBackgroundWorker.ReportProgress(0, result);
            }
            e.Result = result;
        }

        private void backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var progress = (ImportProgressStatus)e.UserState;
            prgProgressBar.Value = progress.ErrorCount + progress.OKcount;
            txtImportingRecord.Text = progress.RecordName;
        }

        private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // On cancellation or an unhandled worker exception, e.Result is not read and the
            // counts keep their defaults.
            if (e.Cancelled || e.Error != null)
            {
                return;
            }
            var result = (ImportProgressStatus)e.Result;
            OKCount = result.OKcount;
            ErrorCount = result.ErrorCount;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void bntCancel_Click(System.Object sender, System.EventArgs e)
        {
            if (backgroundWorker.WorkerSupportsCancellation == true)
            {
                backgroundWorker.CancelAsync();
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(frmImportMASRecordings));
            bntCancel = new Button();
            txtImportingRecord = new Label();
            lblImportingRecord = new Label();
            prgProgressBar = new ProgressBar();
            backgroundWorker = new BackgroundWorker();
            SuspendLayout();

            bntCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            bntCancel.DialogResult = DialogResult.Cancel;
            bntCancel.Location = new Point(374, 124);
            bntCancel.Margin = new Padding(4, 5, 4, 5);
            bntCancel.Name = "bntCancel";
            bntCancel.Size = new Size(138, 37);
            bntCancel.TabIndex = 14;
            bntCancel.Text = "&Cancel";
            bntCancel.UseVisualStyleBackColor = true;
            bntCancel.Click += new EventHandler(bntCancel_Click);

            txtImportingRecord.Location = new Point(106, 29);
            txtImportingRecord.Margin = new Padding(4, 0, 4, 0);
            txtImportingRecord.Name = "txtImportingRecord";
            txtImportingRecord.Size = new Size(375, 21);
            txtImportingRecord.TabIndex = 19;
            txtImportingRecord.Text = "<File Name>";
            txtImportingRecord.TextAlign = ContentAlignment.MiddleLeft;

            lblImportingRecord.AutoSize = true;
            lblImportingRecord.Location = new Point(18, 29);
            lblImportingRecord.Margin = new Padding(4, 0, 4, 0);
            lblImportingRecord.Name = "lblImportingRecord";
            lblImportingRecord.Size = new Size(82, 21);
            lblImportingRecord.TabIndex = 18;
            lblImportingRecord.Text = "Importing:";
            lblImportingRecord.TextAlign = ContentAlignment.MiddleRight;

            prgProgressBar.Location = new Point(18, 70);
            prgProgressBar.Margin = new Padding(4, 5, 4, 5);
            prgProgressBar.Name = "prgProgressBar";
            prgProgressBar.Size = new Size(494, 37);
            prgProgressBar.TabIndex = 17;

            backgroundWorker.WorkerReportsProgress = true;
            backgroundWorker.WorkerSupportsCancellation = true;
            backgroundWorker.DoWork += new DoWorkEventHandler(backgroundWorker_DoWork);
            backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(backgroundWorker_ProgressChanged);
            backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(backgroundWorker_RunWorkerCompleted);

            AutoScaleDimensions = new SizeF(9F, 21F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.CornflowerBlue;
            CancelButton = bntCancel;
            ClientSize = new Size(530, 181);
            ControlBox = false;
            Controls.Add(txtImportingRecord);
            Controls.Add(lblImportingRecord);
            Controls.Add(prgProgressBar);
            Controls.Add(bntCancel);
            Font = new Font("Segoe UI", 12F);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Icon = (Icon)resources.GetObject("$this.Icon");
            Margin = new Padding(4, 5, 4, 5);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmImportMASRecordings";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Importing...";
            TopMost = true;
            Load += new EventHandler(frmImportMASRecordings_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
