/*
 * Fills a Windows Forms TreeView with the source database's folders, machines and recordings as a
 * three-level tree, and reads back which recordings the user has checked. Each node's Tag holds
 * its entity, which the selection methods use to tell recording nodes apart from folder and
 * machine nodes. TreeNodeChecked keeps the check boxes consistent by pushing a node's state down
 * to its children, and up to its parent once all siblings agree. SelectedRecordingCount and
 * GetSelectRecordings walk the whole tree, so LoadSourceRecordingList must run first for them to
 * find anything.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.ErrorLogger;
using System.Linq;

namespace Ralnotec.Desktop.DatabaseExportImport
{
    public class RecordingTreeviewHelper
    {
        private TreeView _treeview;
        private readonly RalnotecCompact _LINQContextSource;

        public RecordingTreeviewHelper(RalnotecCompact LINQContextSource, TreeView treeview)
        {
            _LINQContextSource = LINQContextSource;
            _treeview = treeview;            
        }

        public void LoadSourceRecordingList(ref int folderCount, ref int machineCount, ref int recordingCount)
        {
            // With no source context the method returns before resetting the counters or clearing
            // the tree, so the caller's values and any old nodes stay as they were.
            if (_LINQContextSource == null)
                return;

            folderCount = 0;
            machineCount = 0;
            recordingCount = 0;
            _treeview.Nodes.Clear();

            // Folders and machines are listed by name and recordings newest first;
            // GetSelectRecordings returns recordings in this same order.
            foreach (Folders folder in _LINQContextSource.Folders.OrderBy(folder => folder.FolderName))
            {
                folderCount++;
                var folderNode = new TreeNode(folder.FolderName);
                folderNode.Tag = folder;
                int nodeRecordingCount = folder.GetRecordingCount(_LINQContextSource);
                // Folders and machines with at least one recording are shown in bold, and empty
                // ones in regular type.
                folderNode.NodeFont = new Font("Microsoft Sans Serif", 12, nodeRecordingCount > 0 ? FontStyle.Bold : FontStyle.Regular);
                int folderIndex = _treeview.Nodes.Add(folderNode);
                _treeview.Nodes[folderIndex].Text += string.Empty;

                foreach (Machines machine in _LINQContextSource.Machines.Where(machine => machine.FKFolderID == folder.FolderID).OrderBy(machine => machine.MachineName))
                {
                    machineCount++;
                    var machineNode = new TreeNode(machine.MachineName);
                    nodeRecordingCount = machine.GetRecordingCount(_LINQContextSource);
                    machineNode.NodeFont = new Font("Microsoft Sans Serif", 12, nodeRecordingCount > 0 ? FontStyle.Bold : FontStyle.Regular);
                    machineNode.Tag = machine;
                    int machineIndex = folderNode.Nodes.Add(machineNode);
                    folderNode.Nodes[machineIndex].Text += string.Empty;

                    foreach (Recordings recording in _LINQContextSource.Recordings.Where(recording => recording.FKMachineID == machine.MachineID).OrderByDescending(recording => recording.DatetimeCreated))
                    {
                        recordingCount++;

                        // The label is the creation time plus the type; any RecordingType other
                        // than BarMode is shown as Continuous.
                        var recordingNode = new TreeNode(recording.DatetimeCreated + " (" + (recording.RecordingType == (int)RecordingTypeValue.BarMode ? "Bars)" : "Continuous)"));
                        recordingNode.NodeFont = new Font("Microsoft Sans Serif", 10);
                        recordingNode.Tag = recording;
                        machineNode.Nodes.Add(recordingNode);
                    }
                }
            }
        }

        public void TreeNodeChecked(TreeViewEventArgs e)
        {
            // Only direct children are set here; grandchildren follow only if the check event
            // raised by each assignment leads back into TreeNodeChecked.
            SetChildrenChecked(e.Node, e.Node.Checked);
            if (e.Node.Parent == null)
                return;

            // Check if other nodes at this level are different
            bool allNodesInLevelAreSameState = true;
            foreach (TreeNode siblingNode in e.Node.Parent.Nodes)
            {
                if (siblingNode.Checked != e.Node.Checked)
                {
                    allNodesInLevelAreSameState = false;
                    break;
                }
            }
            // The parent is set only when every sibling matches. With three checked machines,
            // unchecking one leaves the folder checked, and unchecking the remaining two then
            // unchecks it.
            if (allNodesInLevelAreSameState)
                e.Node.Parent.Checked = e.Node.Checked;
        }

        private void SetChildrenChecked(TreeNode treeNode, bool checkedState)
        {
            foreach (TreeNode childNode in treeNode.Nodes)
            {
                if (childNode.Checked != checkedState) // we only do it recursively if not changing node selection
                    childNode.Checked = checkedState;
            }
        }

        public int SelectedRecordingCount
        {
            get
            {
                int count = 0;
                foreach (TreeNode folderNode in _treeview.Nodes)
                {
                    count += CountSelectRecordingRecursive(folderNode);
                }
                return count;
            }
        }

        private int CountSelectRecordingRecursive(TreeNode treeNode)
        {
            int count = 0;
            // Compares the Tag's exact type, so folder and machine nodes are walked through but
            // never counted. A checked recording counts even if its folder or machine is
            // unchecked.
            if (treeNode.Checked && treeNode.Tag.GetType() == typeof (Recordings))
                count++;
            foreach (TreeNode childNode in treeNode.Nodes)
                count += CountSelectRecordingRecursive(childNode);
            return count;
        }

        /// <summary>
        /// Only the top-level folder nodes are set directly; machines and recordings change only if
        /// the check event from each assignment reaches TreeNodeChecked.
        /// </summary>
        public void SetCheckStateAll(bool checkState)
        {
            for (int folderIndex = 0; folderIndex < _treeview.Nodes.Count; folderIndex++)
            {
                TreeNode folderNode = _treeview.Nodes[folderIndex];
                folderNode.Checked = checkState;
            }
        }

        /// <summary>
        /// Returns the Recordings entities of checked recording nodes depth first, so the list
        /// follows tree order; with nothing checked, the list is empty.
        /// </summary>
        public List<Recordings> GetSelectRecordings()
        {
            var recordingList = new List<Recordings>();
            foreach (TreeNode folderNode in _treeview.Nodes)
            {
                recordingList.AddRange(GetSelectRecordingRecursive(folderNode));
            }
            return recordingList;
        }

        private List<Recordings> GetSelectRecordingRecursive(TreeNode treeNode)
        {
            var recordingList = new List<Recordings>();
            if (treeNode.Checked  && treeNode.Tag.GetType() == typeof(Recordings))
                recordingList.Add((Recordings)treeNode.Tag);
            foreach (TreeNode childNode in treeNode.Nodes)
            {
                recordingList.AddRange(GetSelectRecordingRecursive(childNode));
            }
            return recordingList;
        }

    }
}
