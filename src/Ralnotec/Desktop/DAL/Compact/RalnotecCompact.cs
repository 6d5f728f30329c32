using System.Linq;

namespace Ralnotec.Desktop.DAL.Compact
{
    public partial class Folders
    {
        // Copies the stored values, not the key: the copy is a new row.
        public Folders(Folders folder) : this()
        {
            FolderName = folder.FolderName;
            Description = folder.Description;
        }

        // The number of recordings on all machines in this folder
        public int GetRecordingCount(RalnotecCompact db)
        {
            return (from r in db.Recordings
                    join m in db.Machines on r.FKMachineID equals m.MachineID
                    where m.FKFolderID == FolderID
                    select r).Count();
        }
    }

    public partial class Machines
    {
        // Copies the stored values, not the key: the copy is a new row.
        public Machines(Machines machine) : this()
        {
            FKFolderID = machine.FKFolderID;
            MachineName = machine.MachineName;
            BarCount = machine.BarCount;
            Circumference = machine.Circumference;
            Description = machine.Description;
            FKAlarmSchemeID = machine.FKAlarmSchemeID;
        }

        public int GetRecordingCount(RalnotecCompact db)
        {
            return db.Recordings.Count(r => r.FKMachineID == MachineID);
        }
    }

    public partial class Recordings
    {
        // The folder that holds this recording's machine
        public Folders GetFolder(RalnotecCompact db)
        {
            return (from m in db.Machines
                    join f in db.Folders on m.FKFolderID equals f.FolderID
                    where m.MachineID == FKMachineID
                    select f).First();
        }

        // The highest sample position, or 0 when the recording has no samples
        public double GetMaxPosition(RalnotecCompact db)
        {
            return db.RecordingData.Where(rd => rd.FKRecordingID == RecordingID).Max(rd => (double?)rd.Position) ?? 0D;
        }

        // The samples' displacements in position order
        public double[] GetDisplacementArray(RalnotecCompact db)
        {
            return SamplesInPositionOrder(db).Select(rd => rd.MaxDisplacement).ToArray();
        }

        // The samples' positions in position order
        public double[] GetPositionArray(RalnotecCompact db)
        {
            return SamplesInPositionOrder(db).Select(rd => rd.Position).ToArray();
        }

        private IQueryable<RecordingData> SamplesInPositionOrder(RalnotecCompact db)
        {
            return db.RecordingData.Where(rd => rd.FKRecordingID == RecordingID).OrderBy(rd => rd.Position);
        }
    }

    public partial class RecordingData
    {
        // A sample's displacement is its highest reading (the device stores Min = Max).
        public double NominalDisplacement
        {
            get { return MaxDisplacement; }
        }
    }

    public partial class BarData
    {
        // A bar's height is its highest reading.
        public double NominalDisplacement
        {
            get { return MaxDisplacement; }
        }
    }
}
