/*
 * Shows the machine's hardware ID and the current licence state held by a LicenseManager, and lets
 * the user submit a serial number for activation. Load fills in the hardware ID and calls
 * ShowLicenceStatus. That method runs again after each successful Activate, so the status text and
 * serial box follow the manager's updated state. The main form is told to EnableApp only for an
 * activated licence or a valid trial with days left.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Ralnotec.Desktop;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Desktop
{
    public class frmLicenceControl : Form
    {
        private LicenseManager _licenseManager;
        private frmMain _frmMain;

        private System.ComponentModel.IContainer components = null;
        private Button btnClose;
        private Label lblStatus;
        private Label txtStatus;
        private Label lblHardwareID;
        private TextBox txtHardwareID;
        private Button btnActivate;
        private TextBox txtSerial;
        private Label lblSerialNumber;

        public frmLicenceControl(frmMain FrmMain, LicenseManager licenseManager)
        {
            InitializeComponent();
            _frmMain = FrmMain;
            _licenseManager = licenseManager;
        }

        private void frmLicenceControl_Load(object sender, EventArgs e)
        {
            txtHardwareID.Text = _licenseManager.HardwareID;
            ShowLicenceStatus();
        }
        
        /// <summary>
        /// Picks one of five states: empty SerialNumber, invalid, expired trial, running trial or
        /// activated. Only the last two call _frmMain.EnableApp; the others only set the text, and
        /// nothing here disables the app again.
        /// </summary>
        private void ShowLicenceStatus()
        {
            // Overwrites the serial box with the manager's stored value, replacing whatever the
            // user typed.
            txtSerial.Text = _licenseManager.SerialNumber;

            if (_licenseManager.SerialNumber == "")
            {
                txtStatus.Text = "No valid license found. " +
                                 Properties.Resources.DesktopApplicationName + 
                                 " will run in limited Trial mode.";
            }
            else
            {
                if (_licenseManager.IsValid == true)
                {
                    if (_licenseManager.IsTrial == true)
                    {
                        // A trial with 0 days remaining takes the expired branch.
                        if (_licenseManager.TrialDaysRemaining > 0)
                        {
                            txtStatus.Text = "Trial - Expires in " + _licenseManager.TrialDaysRemaining + " days.";
                            _frmMain.EnableApp();
                        }
                        else
                        {
                            txtStatus.Text = "Trial - Expired on " + _licenseManager.TrialEndDate.ToShortDateString() + ".\r\n" +
                                             "You can try Activation again to see if you Trial has been extended.";
                        }
                    }
                    else
                    {
                        txtStatus.Text = "Activated and valid";
                        _frmMain.EnableApp();
                    }
                }
                else
                {
                    txtStatus.Text = "Licence is not valid";
                }
            }
        }

        private void btnActivate_Click(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                // If Activate throws, ShowLicenceStatus is skipped and the previous status text
                // stays on screen.
                _licenseManager.Activate(txtSerial.Text);

                ShowLicenceStatus();
            }
            catch(Exception ex)
            {
                Cursor.Current = Cursors.Default;

                var msg = "Licence Activation failed: " + "\r\n" +
                            ex.Message;

                ErrorLogger.Instance.WriteLogEntry(msg, ex);
                MessageBox.Show(msg);
            }
            finally
            {
                // Runs on both paths, so the wait cursor is cleared after a successful activation
                // too.
                Cursor.Current = Cursors.Default;
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(frmLicenceControl));
            btnClose = new Button();
            lblStatus = new Label();
            txtStatus = new Label();
            lblHardwareID = new Label();
            txtHardwareID = new TextBox();
            btnActivate = new Button();
            txtSerial = new TextBox();
            lblSerialNumber = new Label();
            SuspendLayout();

            btnClose.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnClose.Location = new Point(524, 130);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(142, 32);
            btnClose.TabIndex = 33;
            btnClose.Text = "&Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Click += new EventHandler(btnClose_Click);

            lblStatus.BackColor = Color.Transparent;
            lblStatus.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblStatus.Location = new Point(11, 46);
            lblStatus.Margin = new Padding(6, 0, 3, 0);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(142, 27);
            lblStatus.TabIndex = 36;
            lblStatus.Text = "Licence Status:";
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;

            txtStatus.BackColor = Color.Transparent;
            txtStatus.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtStatus.Location = new Point(159, 46);
            txtStatus.Margin = new Padding(6, 0, 3, 0);
            txtStatus.Name = "txtStatus";
            txtStatus.Size = new Size(508, 27);
            txtStatus.TabIndex = 37;
            txtStatus.Text = "<status>";
            txtStatus.TextAlign = ContentAlignment.MiddleLeft;

            lblHardwareID.BackColor = Color.Transparent;
            lblHardwareID.Font = new Font("Segoe UI", 14.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblHardwareID.Location = new Point(11, 9);
            lblHardwareID.Margin = new Padding(6, 0, 3, 0);
            lblHardwareID.Name = "lblHardwareID";
            lblHardwareID.Size = new Size(169, 27);
            lblHardwareID.TabIndex = 40;
            lblHardwareID.Text = "Hardware ID:";
            lblHardwareID.TextAlign = ContentAlignment.MiddleLeft;

            txtHardwareID.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtHardwareID.Location = new Point(159, 7);
            txtHardwareID.Name = "txtHardwareID";
            txtHardwareID.ReadOnly = true;
            txtHardwareID.Size = new Size(359, 29);
            txtHardwareID.TabIndex = 43;

            btnActivate.DialogResult = DialogResult.Cancel;
            btnActivate.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            btnActivate.Location = new Point(524, 80);
            btnActivate.Name = "btnActivate";
            btnActivate.Size = new Size(142, 32);
            btnActivate.TabIndex = 46;
            btnActivate.Text = "&Activate";
            btnActivate.UseVisualStyleBackColor = true;
            btnActivate.Click += new EventHandler(btnActivate_Click);

            txtSerial.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtSerial.Location = new Point(159, 82);
            txtSerial.Name = "txtSerial";
            txtSerial.Size = new Size(359, 29);
            txtSerial.TabIndex = 45;

            lblSerialNumber.BackColor = Color.Transparent;
            lblSerialNumber.Font = new Font("Segoe UI", 14.25F);
            lblSerialNumber.Location = new Point(11, 83);
            lblSerialNumber.Margin = new Padding(6, 0, 3, 0);
            lblSerialNumber.Name = "lblSerialNumber";
            lblSerialNumber.Size = new Size(141, 27);
            lblSerialNumber.TabIndex = 44;
            lblSerialNumber.Text = "Serial Number:";
            lblSerialNumber.TextAlign = ContentAlignment.MiddleLeft;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.CornflowerBlue;
            ClientSize = new Size(679, 174);
            ControlBox = false;
            Controls.Add(btnActivate);
            Controls.Add(txtSerial);
            Controls.Add(lblSerialNumber);
            Controls.Add(txtHardwareID);
            Controls.Add(lblHardwareID);
            Controls.Add(txtStatus);
            Controls.Add(lblStatus);
            Controls.Add(btnClose);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmLicenceControl";
            SizeGripStyle = SizeGripStyle.Hide;
            Text = "EVOsoft Licensing ";
            Load += new EventHandler(frmLicenceControl_Load);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
