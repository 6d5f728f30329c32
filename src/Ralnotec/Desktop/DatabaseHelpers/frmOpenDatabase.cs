/*
 * Runs a modal dialog where the user picks a database in one of three ways: from a drop-down of
 * recently opened files, by typing or browsing to a file path, or by naming a folder and file for
 * a new database. The constructor loads the recent-file list from application settings and picks
 * the starting mode. SetFieldState then enables only that mode's controls, and it runs again
 * whenever the mode changes. On Open, the file is test-opened or created, then brought up to the
 * current schema version by DoDatabaseVersionCheck, and the recent list is saved with that file
 * first. Callers read ConnectionString, DatabaseFilename, SelectedAction and DialogResult after
 * the dialog closes.
 */
using Ralnotec.Desktop.DAL.Compact;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Ralnotec.Desktop.DatabaseHelpers
{
    public partial class frmOpenDatabase : Form
    {

        #region Class Member Variables
        /// <summary>
        /// Stays empty until Open succeeds at opening or creating a file, so an empty value tells
        /// the caller that nothing was chosen.
        /// </summary>
        private string _connectionString = "";
        /// <summary>
        /// Copied from the constructor argument and read by SetFieldState, which disables the New
        /// mode and its inputs when this is false.
        /// </summary>
        private bool _enableCreateNewOption;
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
        }

        /// <summary>
        /// Reset to Unknown at the start of every Open click and set to one of the other two values
        /// only on a successful path, just before the dialog closes with OK.
        /// </summary>
        public UserAction SelectedAction = UserAction.Unknown;

        /// <summary>
        /// The full path of the opened or created file. Like the connection string, it is set only
        /// on success.
        /// </summary>
        private string _databaseFilename = "";
        public string DatabaseFilename
        {
            get
            {
                return _databaseFilename;
            }
        }

        /// <summary>
        /// A working copy of the saved recent-file list, in saved order, with the newest first. It
        /// fills the drop-down on Load and is reordered and written back to settings after a
        /// successful open.
        /// </summary>
        private List<string> _recentlyOpenedDatabases = new List<string>();
        #endregion

        /// <summary>
        /// An empty defaultDBFullFilePath means there is no default. An empty WindowPrompt keeps
        /// the designer's title. The starting mode is chosen in this priority: an existing default
        /// file, then a missing default file when creation is allowed, then the recent list, then
        /// an empty Existing path.
        /// </summary>
        public frmOpenDatabase(string defaultDBFullFilePath, string WindowPrompt, bool ShowPopulateDataCheckbox, bool EnableCreateNewOption)
        {
            bool HaveValidDefaultDBFilePath;

            InitializeComponent();

            if ((WindowPrompt != ""))
            {
                this.Text = WindowPrompt;
            }

            chkPopulateWithSampleData.Visible = ShowPopulateDataCheckbox;

            _enableCreateNewOption =  EnableCreateNewOption;

            // The setting can be null when no list has ever been saved, so an empty collection
            // stands in for it and the copy loop below does nothing.
            StringCollection PreviouslySavedDatabases = Ralnotec.Desktop.DatabaseHelpers.Properties.Settings.Default.RecentlyOpenedDatabaseFilenameList;
            if (PreviouslySavedDatabases == null)
            {
                PreviouslySavedDatabases = new StringCollection();
            }

            foreach(string Database in PreviouslySavedDatabases)
                _recentlyOpenedDatabases.Add(Database);

            HaveValidDefaultDBFilePath = false;
            if (defaultDBFullFilePath != "")
            {
                // File.Exists returns false, rather than throwing, for a path that is missing or
                // can't be read. A default that doesn't exist therefore falls through to the next
                // branches.
                HaveValidDefaultDBFilePath = File.Exists(defaultDBFullFilePath);
            }

            // The default file exists, so the dialog starts in Existing mode with its path already
            // filled in.
            if (defaultDBFullFilePath != "" && HaveValidDefaultDBFilePath)
            {
                //Open the default file
                rdoExisting.Checked = true;
                rdoPrevious.Checked = false;
                rdoNew.Checked = false;
                txtOpenDatabaseName.Text = defaultDBFullFilePath;
            }
            else if (defaultDBFullFilePath != "" && _enableCreateNewOption)
            {
                //Create a new file with the supplied defaults
                rdoExisting.Checked = false;
                rdoPrevious.Checked = false;
                // The default file doesn't exist but creation is allowed, so the path is split for
                // the New fields. For example, a default of folder\Test.sdf puts "folder" in the
                // folder box and "Test.sdf" in the file name box.
                rdoNew.Checked = true;
                var defaultDBFolder = Path.GetDirectoryName(defaultDBFullFilePath);
                txtNewFolderName.Text = defaultDBFolder;
                var defaultDBFilename = Path.GetFileName(defaultDBFullFilePath);
                txtNewFileName.Text = defaultDBFilename;
            }
            else if (_recentlyOpenedDatabases.Count > 0)
            {
                // With no usable default, the recent list is preferred. The drop-down itself is
                // filled only later, in the Load handler.
                rdoPrevious.Checked = true;
                rdoExisting.Checked = false;
                rdoNew.Checked = false;
            }
            else
            {
                rdoPrevious.Checked = false;
                // Nothing to suggest, so the dialog starts in Existing mode with an empty path for
                // the user to browse or type.
                rdoExisting.Checked = true;
                rdoNew.Checked = false;
                txtOpenDatabaseName.Text = "";

            }

            // Setting Checked above already raised the CheckedChanged handlers. This call makes
            // sure the enabled state also matches when nothing changed from the designer's
            // starting state.
            SetFieldState();
        }

        #region Class Event Handlers
        private void frmOpenDatabase_Load(object sender, EventArgs e)
        {
            // The drop-down is filled here, after construction, and not in the constructor.
            PopulateLastOpenDatabaseList();
        }

        private void PopulateLastOpenDatabaseList()
        {

            foreach(string Database in _recentlyOpenedDatabases)
            {
                // The items are the full paths in list order, so index 0 is the most recently
                // opened file.
                cboPreviousDatabaseList.Items.Add(Database);
            }

            if (_recentlyOpenedDatabases.Count > 0)
            {
                // Selecting the first item means that Open in Previous mode works without any
                // extra click whenever the list is non-empty.
                cboPreviousDatabaseList.SelectedIndex = 0;
            }

            // Runs again so the drop-down's enabled state matches the current mode now that it
            // holds items.
            SetFieldState();
        }

        private void btnOpen_Click(object sender, EventArgs e)
        {
            try
            {
                SelectedAction = UserAction.Unknown;

                // Previous and Existing share the open-and-verify path below. Only the source of
                // the file name differs.
                if (rdoPrevious.Checked || rdoExisting.Checked)
                {
                    // user wants to open an existing EVOsoft Database
                    string DatabaseFilenameToOpen = "";

                    // check if previous or existing is checked and make sure we have a selection
                    if (rdoExisting.Checked)
                    {
                        //  check if open file isn't enabled and they are trying to use it
                        if (rdoExisting.Checked && string.IsNullOrEmpty(txtOpenDatabaseName.Text))
                        {
                            // An empty path stops here with a warning. The dialog stays open and
                            // none of the result fields change.
                            MessageBox.Show("Select a database file to open", "No Database Selected", MessageBoxButtons.OK,
                                MessageBoxIcon.Exclamation);
                            return;
                        }
                        else
                        {
                            DatabaseFilenameToOpen = txtOpenDatabaseName.Text;
                        }
                    }
                    else
                    {
                        // The drop-down uses DropDownList style, so a selection can only be one of
                        // the loaded recent paths. SelectedIndex is -1 only when the list is
                        // empty.
                        if (rdoPrevious.Checked && cboPreviousDatabaseList.SelectedIndex < 0)
                        {
                            MessageBox.Show("Select a database file to open", "No Database Selected",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }
                        else
                        {
                            DatabaseFilenameToOpen = cboPreviousDatabaseList.SelectedItem.ToString();
                        }
                    }

                    string TestConnectionString = "";

                    try
                    {
                        // The connection is test-opened before any field is set. If opening fails,
                        // the message below shows and the dialog stays open with the earlier
                        // connection string and filename unchanged.
                        TestConnectionString = DatabaseConnectionHelpers.BuildConnectionString(DatabaseFilenameToOpen, "");
                        DatabaseConnectionHelpers.OpenDatabase(TestConnectionString);
                        _connectionString = TestConnectionString;
                        _databaseFilename = DatabaseFilenameToOpen;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("Cannot open selected database file '" + DatabaseFilenameToOpen + "':\r\n" + ex.Message, "Cannot Open Database",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    //  check version
                    DoDatabaseVersionCheck();


                    //Save the Database filename for the next time
                    if (_recentlyOpenedDatabases.Contains(_databaseFilename))
                        _recentlyOpenedDatabases.Remove(_databaseFilename);
                    // The recent list is rebuilt with the file just opened first and the rest
                    // after it in their old order. For example, with [A, B, C], opening B saves
                    // [B, A, C], and opening a new D saves [D, A, B, C].
                    List<string> databases = new List<string>();
                    databases.Add(_databaseFilename);
                    databases.AddRange(_recentlyOpenedDatabases.ToArray());
                    StringCollection databasesToSave = new StringCollection();
                    databasesToSave.AddRange(databases.ToArray());
                    Ralnotec.Desktop.DatabaseHelpers.Properties.Settings.Default.RecentlyOpenedDatabaseFilenameList = databasesToSave;
                    // Persists the settings so the next time the dialog is constructed, it reads
                    // this order.
                    Ralnotec.Desktop.DatabaseHelpers.Properties.Settings.Default.Save();

                    SelectedAction = UserAction.ChoseExistingDatabase;
                    DialogResult = DialogResult.OK;
                    Close();
                    return;
                }
                else
                {
                    //  user wants to create a new Database file
                    if (txtNewFolderName.Text == null || txtNewFolderName.Text == "")
                    {
                        MessageBox.Show("Select a folder to create the new database in.", "No Folder Selected",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    if (txtNewFileName.Text == null || txtNewFileName.Text == "")
                    {
                        MessageBox.Show("Specify the name of the new database file.", "No File Name Selected",
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return;
                    }

                    try
                    {
                        // The configured extension is appended to the text box itself when it is
                        // missing. For an extension of .sdf, "Trial" becomes "Trial.sdf", and a
                        // retry won't add it twice because the check then passes.
                        if (!txtNewFileName.Text.EndsWith(Properties.Settings.Default.DefaultFileExtension))
                        {
                            txtNewFileName.Text += Properties.Settings.Default.DefaultFileExtension;
                        }

                        // Path.Combine joins the folder and name, and only that combined string is
                        // checked and used from here on.
                        string FilePathAndFilename = Path.Combine(txtNewFolderName.Text, txtNewFileName.Text);

                        // Only characters that aren't allowed in a path are checked here. Other
                        // problems show up when the database is created and are reported by the
                        // catch below.
                        if (!IsValidFileName(FilePathAndFilename))
                        {
                            MessageBox.Show(FilePathAndFilename + " is not a valid file name", "Invalid File Name",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return;
                        }

                        if (File.Exists(FilePathAndFilename))
                        {
                            // Answering No leaves the dialog open. Answering Yes goes on to
                            // CreateNewDatabase with the same path.
                            if (MessageBox.Show("File " + FilePathAndFilename + " already exists.\nOverwrite it?", "Are you sure?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                                return;
                        }

                        // we think this is a valid filename.  at this point we'll let the connection string thing
                        // determine if it is or not, if we can open it or not, etc.
                        var TestConnectionString = "Data Source=" + FilePathAndFilename;
                        // The connection string for a new file is built inline from the path, not
                        // through BuildConnectionString. DoDatabaseVersionCheck isn't run on this
                        // path.
                        DatabaseConnectionHelpers.CreateNewDatabase(TestConnectionString);
                        _connectionString = TestConnectionString;
                        _databaseFilename = FilePathAndFilename;
                        MessageBox.Show("Database " + FilePathAndFilename + " created OK.", "Database Created",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        SelectedAction = UserAction.CreatedNewDatabase;
                        DialogResult = DialogResult.OK;
                        Close();

                        return;
                    }
                    catch (Exception ex)
                    {
                        // The dialog stays open so the user can correct the folder or name. The
                        // result fields set above are assigned only after creation returns.
                        MessageBox.Show("Cannot create new database file: \n" + ex.Message, "Invalid Folder or File Name", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions not caught inside a branch land here, including the
                // ApplicationExceptions from DoDatabaseVersionCheck. The dialog stays open, with
                // no result set.
                MessageBox.Show("Unable to open Database: " + ex.Message, "Connection Failed");

            }
        }

        /// <summary>
        /// Called after the connection fields are already set. Its ApplicationExceptions escape to
        /// the outer catch in btnOpen_Click, which shows them and leaves the dialog open. These
        /// come from a declined or failed repair, a declined or failed upgrade, or a database newer
        /// than CurrentDBVersion. In that case the recent list is not saved and no result is set.
        /// </summary>
        private void DoDatabaseVersionCheck()
        {
            // The DatabaseHelper is built on a LINQ data context for the connection string that
            // was just test-opened, and it reads the stored version from the control data.
            var dbHelper =
                new DatabaseHelper(DatabaseConnectionHelpers.GetLINQDataContext(_connectionString));
            int DBVersion;
            int CurrentDBVersion = Ralnotec.Desktop.DatabaseHelpers.Properties.Settings.Default.CurrentDBVersion;

            try
            {
                var control = dbHelper.ControlData;
                if (control == null)
                {
                    // A missing control row is turned into version 0 by the catch below, the same
                    // as a database with no version information.
                    throw (new NoControlDataException(""));
                }

                DBVersion = control.DatabaseVersion;
            }
            catch (NoControlDataException)
            {
                // Version 0 sends the file through the repair step before any upgrade.
                DBVersion = 0;
            }

            // Repair only brings the file to version 1; the upgrade steps below then run from there.
            if (DBVersion == 0)
            {
                //  there is no DB version, so either the DB is very very old or needs
                //  a fix.
                if (
                    MessageBox.Show(
                        "Database contains no version information. The system will now attempt to repair the missing version information",
                        "Database Version Information Is Missing", MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) == DialogResult.Cancel)
                {
                    throw (new ApplicationException("Database does not contain valid version information and cannot be opened - Contact Technical Support"));
                }
                else
                {
                    try
                    {
                        // Repair creates the control and bar data tables and stores version 1.
                        // Once the user confirms with OK, the upgrade check below always sees
                        // version 1.
                        using (var dbConnection = new System.Data.SqlServerCe.SqlCeConnection(_connectionString))
                        {
                            dbConnection.Open();
                            DatabaseConnectionHelpers.CreateControlTable(dbConnection);
                            DatabaseConnectionHelpers.CreateBarDataTable(dbConnection);
                            DatabaseConnectionHelpers.SetDBControlVersion(dbConnection, ++DBVersion);
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Unable to repair Database version information - Contact Technical Support\r\n" + ex.Message);
                    }
                }
            }
            // Upgrades run one version at a time, from the stored version up to the
            // CurrentDBVersion setting. Each step opens its own connection, applies its schema
            // change and stores the next version number. For example, a version 3 file with a
            // current version of 6 runs the steps for 3, 4 and 5 and ends at 6. A version higher
            // than the current one is rejected by the final branch.
            if (DBVersion < CurrentDBVersion)
            {

                //  database version is older than the current version

                if (MessageBox.Show("This Database is version " + DBVersion + " and needs to be upgraded to version " + CurrentDBVersion + ".\r\nNOTE: Once the Database has been upgraded, you will not be able to open it using an older version of the software\r\nContinue?",
                        "Database Upgrade Required", MessageBoxButtons.YesNo, MessageBoxIcon.Question) ==
                    DialogResult.No)
                {
                    // Declining the upgrade leaves the file unchanged at its stored version.
                    throw (new ApplicationException("Database needs to be upgraded before it can be used with this version of the software"));
                }

                try
                {
                    //  see if we can upgrade this DB to the current version

                    while (DBVersion < CurrentDBVersion)
                    {

                        // Each branch handles exactly one version and increments DBVersion through
                        // SetDBControlVersion's argument. That increment is what moves the loop
                        // forward, and a branch without it would repeat forever.
                        if (DBVersion == 1)
                        {
                            //    add the notes table
                            using (var dbConnection = new System.Data.SqlServerCe.SqlCeConnection(_connectionString))
                            {
                                dbConnection.Open();
                                DatabaseConnectionHelpers.CreateNotesTable(dbConnection);
                                DatabaseConnectionHelpers.SetDBControlVersion(dbConnection, ++DBVersion);
                            }
                        }
                        else if (DBVersion == 2)
                        {
                            //    add the recording comments column
                            using (var dbConnection = new System.Data.SqlServerCe.SqlCeConnection(_connectionString))
                            {
                                dbConnection.Open();
                                DatabaseConnectionHelpers.AddRecordingCommentsColumn(dbConnection);
                                DatabaseConnectionHelpers.SetDBControlVersion(dbConnection, ++DBVersion);
                            }

                        }
                        else if (DBVersion == 3)
                        {
                            //    add the Recording Recorded One Revolution column
                            using (var dbConnection = new System.Data.SqlServerCe.SqlCeConnection(_connectionString))
                            {
                                dbConnection.Open();
                                DatabaseConnectionHelpers.AddRecordingRecordedOneRevolutionColumn(dbConnection);
                                DatabaseConnectionHelpers.SetDBControlVersion(dbConnection, ++DBVersion);
                            }
                        }
                        else if (DBVersion == 4)
                        {
                            using (var dbConnection = new System.Data.SqlServerCe.SqlCeConnection(_connectionString))
                            {
                                dbConnection.Open();
                                DatabaseConnectionHelpers.CreateDeviceUsersTable(dbConnection);
                                DatabaseConnectionHelpers.SetDBControlVersion(dbConnection, ++DBVersion);
                            }
                        }
                        else if (DBVersion == 5)
                        {
                            using (var dbConnection = new System.Data.SqlServerCe.SqlCeConnection(_connectionString))
                            {
                                dbConnection.Open();
                                DatabaseConnectionHelpers.AddRecordingUserCreatedByColumn(dbConnection);
                                DatabaseConnectionHelpers.SetDBControlVersion(dbConnection, ++DBVersion);
                            }
                        }
                        else if (DBVersion == 6)
                        {
                            using (var dbConnection = new System.Data.SqlServerCe.SqlCeConnection(_connectionString))
                            {
                                dbConnection.Open();
                                DatabaseConnectionHelpers.CreateRecordingGroupsTable(dbConnection);
                                DatabaseConnectionHelpers.CreateRecordingGroupItemsTable(dbConnection);
                                DatabaseConnectionHelpers.SetDBControlVersion(dbConnection, ++DBVersion);
                            }
                        }
                        else if (DBVersion == 7)
                        {
                            using (var dbConnection = new System.Data.SqlServerCe.SqlCeConnection(_connectionString))
                            {
                                dbConnection.Open();
                                DatabaseConnectionHelpers.CreateRecordingGroupItemsTableV8(dbConnection);

                                DatabaseConnectionHelpers.SetDBControlVersion(dbConnection, ++DBVersion);
                            }
                        }
                        else if (DBVersion == 8)
                        {
                            using (var dbConnection = new System.Data.SqlServerCe.SqlCeConnection(_connectionString))
                            {
                                dbConnection.Open();
                                // Step 8 only stores version 9, with no schema change.
                                DatabaseConnectionHelpers.SetDBControlVersion(dbConnection, ++DBVersion);
                            }
                        }
                        else if (DBVersion == 9)
                        {
                            using (var dbConnection = new System.Data.SqlServerCe.SqlCeConnection(_connectionString))
                            {
                                dbConnection.Open();
                                DatabaseConnectionHelpers.RenameBarcountAndCircumferenceColumns(dbConnection);

                                DatabaseConnectionHelpers.SetDBControlVersion(dbConnection, ++DBVersion);
                            }
                        }
                        else
                        {
                            // Any stored version between 1 and the current version that has no
                            // branch above ends the loop here.
                            throw (new ApplicationException("Database version is " + DBVersion +
                                                            " and needs to be upgraded to version " + CurrentDBVersion + " but no upgrade utility is available"));
                        }
                    }
                    // Exceptions from any step, including the no-upgrade-utility one, land in the
                    // catch below and go on to the caller, so the database is not opened.
                    MessageBox.Show("The Database upgrade was completed OK", "Upgrade Successful");
                }
                catch (Exception ex)
                {
                    // The message of the step's exception is added to the general upgrade error
                    // shown to the user.
                    throw new ApplicationException("An error occurred when attempting to upgrade the Database - Contact Technical Support\r\n" + ex.Message);
                }
            }
            else if (DBVersion != CurrentDBVersion)
            {
                //  database version is newer than the current version
                throw(new ApplicationException("Database version is " + DBVersion + " but the latest version supported by this edition of EVOsoft is " + CurrentDBVersion + ": upgrade to a later software version and try again"));
            }
        }

        /// <summary>
        /// Checks for characters that are not allowed in a path
        /// </summary>
        public bool IsValidFileName(string filePath)
        {
            // Every invalid path character is escaped and put inside one regex character class, so
            // a single match anywhere in the string marks the path as invalid. An empty string has
            // no match and returns true.
            var pattern = "[" + Regex.Escape(new string(Path.GetInvalidPathChars())) + "]";
            Regex containsABadCharacter = new Regex(pattern);
            if (containsABadCharacter.IsMatch(filePath)) { return false; }

            return true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer also sets this button's DialogResult and makes it the form's
            // CancelButton, so Escape ends the dialog the same way.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void btnBrowseFolder_Click(object sender, EventArgs e)
        {
            // Cancelling the folder picker leaves the folder text unchanged.
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.ShowNewFolderButton = true;
            if ((fbd.ShowDialog() == DialogResult.OK))
            {
                txtNewFolderName.Text = fbd.SelectedPath;
            }
        }

        /// <summary>
        /// Only the Previous and New buttons have handlers. All three radio buttons sit in the same
        /// container, so a change to Existing also changes one of these two and refreshes the state
        /// that way.
        /// </summary>
        private void rdoPrevious_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            SetFieldState();
        }

        private void rdoNew_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            SetFieldState();
        }
        #endregion

        /// <summary>
        /// Enables the drop-down only in Previous mode, the path box only in Existing mode, and the
        /// folder and file inputs only in New mode when creation is allowed.
        /// </summary>
        private void SetFieldState()
        {
            cboPreviousDatabaseList.Enabled = rdoPrevious.Checked;
            txtOpenDatabaseName.Enabled = rdoExisting.Checked;

            txtNewFolderName.Enabled = (rdoNew.Checked && this._enableCreateNewOption);
            btnBrowseFolder.Enabled = (rdoNew.Checked && this._enableCreateNewOption);
            txtNewFileName.Enabled = (rdoNew.Checked && this._enableCreateNewOption);
            lblNewFileName.Enabled = (rdoNew.Checked && this._enableCreateNewOption);
            lblNewFolder.Enabled = (rdoNew.Checked && this._enableCreateNewOption);

            rdoNew.Enabled = _enableCreateNewOption;

            // The sample-data checkbox follows New mode alone, without the creation flag. Its
            // visibility is set separately from the constructor argument.
            chkPopulateWithSampleData.Enabled = rdoNew.Checked;

            // When creation is disabled but New is checked, the mode is moved to Existing and the
            // state recomputed. Checking Existing clears New in the shared container, so the
            // second call doesn't repeat this branch.
            if (!_enableCreateNewOption && rdoNew.Checked)
            {
                rdoExisting.Checked = true;
                SetFieldState();
            }
            
        }

        private void btnBrowseDatabase_Click(object sender, EventArgs e)
        {
            // Choosing to browse switches the dialog to Existing mode even if the user then
            // cancels the file picker.
            rdoExisting.Checked = true;
            SetFieldState();

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.AddExtension = true;
            // The picker filters on .sdf files but also offers all files. The path is only put
            // into the text box; it is checked when Open is clicked.
            openFileDialog.DefaultExt = "sdf";
            openFileDialog.Filter = "EVOsoft Database files (*.sdf)|*.sdf|All files (*.*)|*.*";
            openFileDialog.Multiselect = false;
            openFileDialog.Title = "Select an EVOsoft Database file to open";
            if ((openFileDialog.ShowDialog() == DialogResult.OK))
            {
                txtOpenDatabaseName.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Unknown is the starting value and stays in place after Cancel or any failed Open.
        /// </summary>
        public enum UserAction
        {
            ChoseExistingDatabase,
            CreatedNewDatabase,
            Unknown
        }
    }
}
