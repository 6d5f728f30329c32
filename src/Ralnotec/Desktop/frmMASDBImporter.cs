/*
 * Lets the user pick a Profiler MAS data file, lists the recordings read from it in a checked
 * list, and hands the checked ones to frmImportMASRecordings for import. Browsing calls
 * OpenMASDatabase, which builds a MASDBFileReader from the current database context and file name,
 * then refills the list with every record checked. Before importing, the form makes sure a
 * database context exists, asking frmMain to open one if needed and keeping it in _LINQContext for
 * later use. The dialog's OK and error counts are then shown in the status bar. Errors from
 * reading or listing are logged, shown and summarised in the status label.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ralnotec.Desktop.MASDBConverter;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.ErrorLogger;
namespace Ralnotec.Desktop
{
    public class frmMASDBImporter : Form
    {
        private frmMain _frmMain;
        /// <summary>
        /// May be null when the form is created. btnImport_Click fills it from frmMain on demand,
        /// and every later import and file read uses that context.
        /// </summary>
        public RalnotecCompact _LINQContext;
        private MASDBFileReader _MASDBFileReader;
        private IContainer components;
        private Button bntClose;
        private CheckedListBox clbRecordingList;
        private Label label1;
        private Label label2;
        private Button btnSelectAll;
        private Button btnSelectNone;
        private ContextMenuStrip menuStripImport;
        private ToolStripMenuItem mnuDeleteFromDevice;
        private ToolStripMenuItem mnuLeaveOnDevice;
        private Button btnImport;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel statusLabel;
        private Button btnBrowseDatabase;
        private TextBox txtOpenDatabaseName;

        public frmMASDBImporter(frmMain FrmMain, RalnotecCompact LINQContext)
        {
            this.InitializeComponent();
            this._frmMain = FrmMain;
            this._LINQContext = LINQContext;
        }


        private void bntClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            SetCheckStateAll(true);
        }

        private void btnSelectNone_Click(object sender, EventArgs e)
        {
            SetCheckStateAll(false);
        }

        /// <summary>
        /// Shared by Select All and Select None. It walks every list index, so it does nothing on
        /// an empty list.
        /// </summary>
        private void SetCheckStateAll(bool checkState)
        {
            for (int index = 0; index < clbRecordingList.Items.Count; index++)
            {
                clbRecordingList.SetItemChecked(index, checkState);
            }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            if (_LINQContext == null)
            {
                _LINQContext = _frmMain.ShowOpenDatabaseDialog("", false);
                if (_LINQContext == null)
                {
                    MessageBox.Show("You must open a database before you can import recordings", "No Open Database");
                    return;
                }
            }
            List<MASRecord> masRecordsList = new List<MASRecord>();
            // The list holds the MASRecord objects themselves, so the checked items cast back
            // directly. With nothing checked, an empty list is still passed to the import dialog.
            foreach (MASRecord masRecord in clbRecordingList.CheckedItems)
            {
                masRecordsList.Add(masRecord);
            }

            using (frmImportMASRecordings frmImportMasRecordings = new frmImportMASRecordings(_frmMain, _LINQContext, masRecordsList))
            {
                // Only Cancel counts as cancelled. Any other result shows the counts read from the
                // dialog before it is disposed.
                if (frmImportMasRecordings.ShowDialog() == DialogResult.Cancel)
                {
                    statusLabel.Text = "Import Cancelled";

                }
                else
                {
                    statusLabel.Text = frmImportMasRecordings.OKCount + " Recordings imported OK, " + frmImportMasRecordings.ErrorCount +
                                       " had errors.";
                }
            }
        }

        private void btnBrowseDatabase_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog fileDialog = new OpenFileDialog())
            {
                fileDialog.AddExtension = true;
                fileDialog.DefaultExt = "mas";
                fileDialog.Filter = "Telveria Profiler MAS Data Files (*.mas)|*.mas|All files (*.*)|*.*";
                fileDialog.Multiselect = false;
                fileDialog.Title = "Select a Telveria Profiler MAS Data File to open";
                if (fileDialog.ShowDialog() == DialogResult.OK)
                {
                    txtOpenDatabaseName.Text = fileDialog.FileName;
                    OpenMASDatabase(fileDialog.FileName);
                }
            }
        }

        private void OpenMASDatabase(string FileName)
        {
            // An empty name only shows a prompt; nothing is read and the list stays as it was.
            if (FileName == "")
            {
                MessageBox.Show("Select a Telveria Profiler MAS Data File to open", "No Data File Selected",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
            else
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    this._MASDBFileReader = new MASDBFileReader(_LINQContext, FileName);
                }
                catch (Exception ex)
                {
                    // Resets the cursor before the message box appears, since the finally block
                    // would only run after the box closes.
                    Cursor.Current = Cursors.Default;
                    string msg = "An error occurred when trying to read the selected Telveria Profiler MAS Data File: " + ex.Message;
                    ErrorLogger.Instance.WriteLogEntry(msg, ex);
                    MessageBox.Show(msg, "Unable to load file",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    statusLabel.Text = "Unable to load recording file.";
                    // Returning here skips the listing step, so the list keeps the recordings from
                    // any earlier file.
                    return;
                }
                finally
                {
                    Cursor.Current = Cursors.Default;
                }

                try
                {
                    // The list is cleared before filling, so an exception while listing leaves it
                    // empty or partly filled. New items are added already checked, so importing
                    // right away takes every recording.
                    clbRecordingList.Items.Clear();
                    List<MASRecord> newRecordings = _MASDBFileReader.ProfileRecords;
                    foreach (MASRecord newRecording in newRecordings)
                    {
                        clbRecordingList.Items.Add(newRecording, true);
                    }
                    statusLabel.Text = "Found " + newRecordings.Count + " recordings to import.";

                }
                catch (Exception ex)
                {
                    string msg = "An error occurred when listing the recordings suitable for import: " + ex.Message;
                    ErrorLogger.Instance.WriteLogEntry(msg, ex);
                    MessageBox.Show(msg, "Unable to list recordings",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    statusLabel.Text = "Unable to list recordings to import.";


                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }



        /// <summary>
        /// Designer layout. Enter triggers Close through AcceptButton, and with the control box
        /// hidden the Close button is the visible way to leave the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMASDBImporter));
            this.bntClose = new Button();
            this.clbRecordingList = new CheckedListBox();
            this.label1 = new Label();
            this.label2 = new Label();
            this.btnSelectAll = new Button();
            this.btnSelectNone = new Button();
            this.menuStripImport = new ContextMenuStrip(this.components);
            this.mnuDeleteFromDevice = new ToolStripMenuItem();
            this.mnuLeaveOnDevice = new ToolStripMenuItem();
            this.btnImport = new Button();
            this.statusStrip1 = new StatusStrip();
            this.statusLabel = new ToolStripStatusLabel();
            this.btnBrowseDatabase = new Button();
            this.txtOpenDatabaseName = new TextBox();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            //  
            // bntClose
            //  
            this.bntClose.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.bntClose.Location = new System.Drawing.Point(519, 394);
            this.bntClose.Name = "bntClose";
            this.bntClose.Size = new System.Drawing.Size(172, 34);
            this.bntClose.TabIndex = 10;
            this.bntClose.Text = "&Close";
            this.bntClose.UseVisualStyleBackColor = true;
            this.bntClose.Click += new System.EventHandler(this.bntClose_Click);
            //  
            // clbRecordingList
            //  
            this.clbRecordingList.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.clbRecordingList.FormattingEnabled = true;
            this.clbRecordingList.Location = new System.Drawing.Point(14, 84);
            this.clbRecordingList.Name = "clbRecordingList";
            this.clbRecordingList.Size = new System.Drawing.Size(673, 292);
            this.clbRecordingList.TabIndex = 7;
            //  
            // label1
            //  
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 50);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(133, 21);
            this.label1.TabIndex = 4;
            this.label1.Text = "Select Recordings";
            //  
            // label2
            //  
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(165, 21);
            this.label2.TabIndex = 0;
            this.label2.Text = "Profiler MAS Data File:";
            //  
            // btnSelectAll
            //  
            this.btnSelectAll.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnSelectAll.Location = new System.Drawing.Point(474, 45);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(104, 31);
            this.btnSelectAll.TabIndex = 5;
            this.btnSelectAll.Text = "Select All";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            //  
            // btnSelectNone
            //  
            this.btnSelectNone.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnSelectNone.Location = new System.Drawing.Point(584, 45);
            this.btnSelectNone.Name = "btnSelectNone";
            this.btnSelectNone.Size = new System.Drawing.Size(104, 31);
            this.btnSelectNone.TabIndex = 6;
            this.btnSelectNone.Text = "Select None";
            this.btnSelectNone.UseVisualStyleBackColor = true;
            this.btnSelectNone.Click += new System.EventHandler(this.btnSelectNone_Click);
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
            this.btnImport.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnImport.Location = new System.Drawing.Point(339, 394);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new System.Drawing.Size(172, 34);
            this.btnImport.TabIndex = 9;
            this.btnImport.Text = "Import Recordings";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            //  
            // statusStrip1
            //  
            this.statusStrip1.Items.AddRange(new ToolStripItem[] {
            this.statusLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 445);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Padding = new Padding(2, 0, 15, 0);
            this.statusStrip1.Size = new System.Drawing.Size(696, 22);
            this.statusStrip1.TabIndex = 11;
            this.statusStrip1.Text = "Ready";
            //  
            // statusLabel
            //  
            this.statusLabel.Name = "statusLabel";
            this.statusLabel.Size = new System.Drawing.Size(39, 17);
            this.statusLabel.Text = "Ready";
            //  
            // btnBrowseDatabase
            //  
            this.btnBrowseDatabase.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnBrowseDatabase.Location = new System.Drawing.Point(657, 8);
            this.btnBrowseDatabase.Name = "btnBrowseDatabase";
            this.btnBrowseDatabase.Size = new System.Drawing.Size(30, 30);
            this.btnBrowseDatabase.TabIndex = 14;
            this.btnBrowseDatabase.Text = "...";
            this.btnBrowseDatabase.UseVisualStyleBackColor = true;
            this.btnBrowseDatabase.Click += new System.EventHandler(this.btnBrowseDatabase_Click);
            //  
            // txtOpenDatabaseName
            //  
            this.txtOpenDatabaseName.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this.txtOpenDatabaseName.Location = new System.Drawing.Point(177, 8);
            this.txtOpenDatabaseName.Name = "txtOpenDatabaseName";
            this.txtOpenDatabaseName.ReadOnly = true;
            this.txtOpenDatabaseName.Size = new System.Drawing.Size(474, 29);
            this.txtOpenDatabaseName.TabIndex = 13;
            //  
            // frmMASDBImporter
            //  
            this.AcceptButton = this.bntClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 21F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.CornflowerBlue;
            this.ClientSize = new System.Drawing.Size(696, 467);
            this.ControlBox = false;
            this.Controls.Add(this.btnBrowseDatabase);
            this.Controls.Add(this.txtOpenDatabaseName);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnSelectNone);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.clbRecordingList);
            this.Controls.Add(this.bntClose);
            this.Font = new System.Drawing.Font("Segoe UI", 12F);
            this.Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(4, 5, 4, 5);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMASDBImporter";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Import Profiler MAS File";
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
