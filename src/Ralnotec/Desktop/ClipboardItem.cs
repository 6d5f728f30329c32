/*
 * Serializable record of the parent and copied folder, machine and recording IDs for a clipboard
 * operation, whose type defaults to Copy.
 */
using System;

namespace Ralnotec.Desktop {
    [Serializable]
    public class ClipboardItem {
        public int ParentFolderID;
        public int ParentMachineID;
        public int CopiedFolderID;
        public int CopiedMachineID;
        public int CopiedRecordingID;
        public bool CopyChildRecordings;
        public ClipboardOperationType operationType = ClipboardOperationType.Copy;
    }
}
