using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Desktop.Properties;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Desktop
{
    /// <summary>
    /// Lists the recordings on the device, imports the checked ones into the open database, then
    /// deletes them from the device or leaves them there, as chosen.
    /// </summary>
    public class frmImportFromDevice : Form
    {
        private readonly IDeviceHandler _deviceHandler;
        private readonly RalnotecCompact _LINQContext;

        public int ImportedCount { get; private set; }
        public int ErrorCount { get; private set; }

        public frmImportFromDevice(IDeviceHandler deviceHandler, RalnotecCompact LINQContext)
        {
            InitializeComponent();
            _deviceHandler = deviceHandler;
            _LINQContext = LINQContext;
            // Every recording on the device is listed and checked by default, so Import takes them
            // all unless the user unchecks some.
            foreach (var deviceFile in _deviceHandler.GetRecordingFileListFromDevice())
            {
                clbRecordings.Items.Add(deviceFile, true);
            }
        }

        private void btnImport_Click(object sender, EventArgs e)
        {
            var helper = new DatabaseHelper(_LINQContext);
            foreach (DeviceFileInformation deviceFile in clbRecordings.CheckedItems)
            {
                try
                {
                    var tempFile = _deviceHandler.CopyDeviceFileToTempPCFile(Path.Combine(Resources.DeviceRecordingFoldername, deviceFile.Filename));
                    helper.ImportRecordingFileToDatabase(tempFile);
                    tempFile.Delete();
                    // The device copy is removed only after the import and the temp-file delete
                    // have succeeded, so a throw before this point leaves it on the device.
                    if (rdoDeleteFromDevice.Checked)
                    {
                        _deviceHandler.DeleteDeviceFile(deviceFile);
                    }
                    ImportedCount++;
                }
                catch (Exception ex)
                {
                    // A failed file is logged and counted, and the loop goes on with the next
                    // checked file.
                    ErrorLogger.Instance.WriteLogEntry("Importing " + deviceFile.Filename + " from the device", ex);
                    ErrorCount++;
                }
            }
            // OK is set even when every file failed, so callers read the two counts for the
            // outcome.
            DialogResult = DialogResult.OK;
        }

        #region Windows Form Designer generated code

        private CheckedListBox clbRecordings;
        private RadioButton rdoDeleteFromDevice;
        private RadioButton rdoLeaveOnDevice;
        private Button btnImport;
        private Button btnCancel;

        private void InitializeComponent()
        {
            this.clbRecordings = new CheckedListBox();
            this.rdoDeleteFromDevice = new RadioButton();
            this.rdoLeaveOnDevice = new RadioButton();
            this.btnImport = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            // 
            // clbRecordings
            // 
            this.clbRecordings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.clbRecordings.CheckOnClick = true;
            this.clbRecordings.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.clbRecordings.Location = new Point(12, 12);
            this.clbRecordings.Name = "clbRecordings";
            this.clbRecordings.Size = new Size(460, 280);
            this.clbRecordings.TabIndex = 0;
            // 
            // rdoDeleteFromDevice
            // 
            this.rdoDeleteFromDevice.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.rdoDeleteFromDevice.AutoSize = true;
            this.rdoDeleteFromDevice.Location = new Point(12, 302);
            this.rdoDeleteFromDevice.Name = "rdoDeleteFromDevice";
            this.rdoDeleteFromDevice.TabIndex = 1;
            this.rdoDeleteFromDevice.Text = "&Delete from device after import";
            // 
            // rdoLeaveOnDevice
            // 
            this.rdoLeaveOnDevice.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.rdoLeaveOnDevice.AutoSize = true;
            this.rdoLeaveOnDevice.Checked = true;
            this.rdoLeaveOnDevice.Location = new Point(12, 325);
            this.rdoLeaveOnDevice.Name = "rdoLeaveOnDevice";
            this.rdoLeaveOnDevice.TabIndex = 2;
            this.rdoLeaveOnDevice.TabStop = true;
            this.rdoLeaveOnDevice.Text = "&Leave on device";
            // 
            // btnImport
            // 
            this.btnImport.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnImport.Location = new Point(236, 356);
            this.btnImport.Name = "btnImport";
            this.btnImport.Size = new Size(115, 26);
            this.btnImport.TabIndex = 3;
            this.btnImport.Text = "&Import";
            this.btnImport.Click += new EventHandler(this.btnImport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(357, 356);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(115, 26);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "&Cancel";
            // 
            // frmImportFromDevice
            // 
            this.AcceptButton = this.btnImport;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(484, 394);
            this.Controls.Add(this.clbRecordings);
            this.Controls.Add(this.rdoDeleteFromDevice);
            this.Controls.Add(this.rdoLeaveOnDevice);
            this.Controls.Add(this.btnImport);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "frmImportFromDevice";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Import Recordings from Device";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
