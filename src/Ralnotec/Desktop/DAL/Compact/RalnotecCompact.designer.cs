namespace Ralnotec.Desktop.DAL.Compact
{
	using System;
	using System.Data;
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	
	
	/// <summary>
	/// The LINQ to SQL context over one SQL Server Compact database file (schema version 10).
	/// </summary>
	public partial class RalnotecCompact : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		public RalnotecCompact(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}
		
		public System.Data.Linq.Table<Control> Control
		{
			get
			{
				return this.GetTable<Control>();
			}
		}
		
		public System.Data.Linq.Table<Folders> Folders
		{
			get
			{
				return this.GetTable<Folders>();
			}
		}
		
		public System.Data.Linq.Table<Machines> Machines
		{
			get
			{
				return this.GetTable<Machines>();
			}
		}
		
		public System.Data.Linq.Table<Recordings> Recordings
		{
			get
			{
				return this.GetTable<Recordings>();
			}
		}
		
		public System.Data.Linq.Table<RecordingData> RecordingData
		{
			get
			{
				return this.GetTable<RecordingData>();
			}
		}
		
		public System.Data.Linq.Table<BarData> BarData
		{
			get
			{
				return this.GetTable<BarData>();
			}
		}
		
		public System.Data.Linq.Table<Notes> Notes
		{
			get
			{
				return this.GetTable<Notes>();
			}
		}
		
		public System.Data.Linq.Table<DeviceUsers> DeviceUsers
		{
			get
			{
				return this.GetTable<DeviceUsers>();
			}
		}
		
		public System.Data.Linq.Table<RecordingGroups> RecordingGroups
		{
			get
			{
				return this.GetTable<RecordingGroups>();
			}
		}
		
		public System.Data.Linq.Table<RecordingGroupItems> RecordingGroupItems
		{
			get
			{
				return this.GetTable<RecordingGroupItems>();
			}
		}
	}
	
	[Table(Name="Control")]
	public partial class Control
	{
		
		private int _DatabaseVersion;
		
		[Column(Storage="_DatabaseVersion", DbType="Int NOT NULL")]
		public int DatabaseVersion
		{
			get
			{
				return this._DatabaseVersion;
			}
			set
			{
				this._DatabaseVersion = value;
			}
		}
	}
	
	[Table(Name="Folders")]
	public partial class Folders
	{
		
		private int _FolderID;
		
		private string _FolderName;
		
		private string _Description;
		
		public Folders()
		{
		}
		
		[Column(Storage="_FolderID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int FolderID
		{
			get
			{
				return this._FolderID;
			}
			set
			{
				this._FolderID = value;
			}
		}
		
		[Column(Storage="_FolderName", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string FolderName
		{
			get
			{
				return this._FolderName;
			}
			set
			{
				this._FolderName = value;
			}
		}
		
		[Column(Storage="_Description", DbType="NVarChar(255)")]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				this._Description = value;
			}
		}
	}
	
	[Table(Name="Machines")]
	public partial class Machines
	{
		
		private int _MachineID;
		
		private int _FKFolderID;
		
		private string _MachineName;
		
		private System.Nullable<int> _BarCount;
		
		private System.Nullable<double> _Circumference;
		
		private string _Description;
		
		private System.Nullable<int> _FKAlarmSchemeID;
		
		private EntityRef<Folders> _Folders;
		
		// An unloaded copy of _Folders, kept so that a changed FKFolderID loads its own folder.
		private EntityRef<Folders> _FoldersDeferred;
		
		public Machines()
		{
			this._Folders = default(EntityRef<Folders>);
		}
		
		[Column(Storage="_MachineID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int MachineID
		{
			get
			{
				return this._MachineID;
			}
			set
			{
				this._MachineID = value;
			}
		}
		
		[Column(Storage="_FKFolderID", DbType="Int NOT NULL")]
		public int FKFolderID
		{
			get
			{
				return this._FKFolderID;
			}
			set
			{
				if ((this._FKFolderID != value))
				{
					// A folder loaded for the old key would otherwise write its key back on submit.
					if (this._Folders.HasLoadedOrAssignedValue)
					{
						this._Folders = this._FoldersDeferred;
					}
					this._FKFolderID = value;
				}
			}
		}
		
		[Column(Storage="_MachineName", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string MachineName
		{
			get
			{
				return this._MachineName;
			}
			set
			{
				this._MachineName = value;
			}
		}
		
		[Column(Storage="_BarCount", DbType="Int")]
		public System.Nullable<int> BarCount
		{
			get
			{
				return this._BarCount;
			}
			set
			{
				this._BarCount = value;
			}
		}
		
		[Column(Storage="_Circumference", DbType="Float")]
		public System.Nullable<double> Circumference
		{
			get
			{
				return this._Circumference;
			}
			set
			{
				this._Circumference = value;
			}
		}
		
		[Column(Storage="_Description", DbType="NVarChar(255)")]
		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				this._Description = value;
			}
		}
		
		[Column(Storage="_FKAlarmSchemeID", DbType="Int")]
		public System.Nullable<int> FKAlarmSchemeID
		{
			get
			{
				return this._FKAlarmSchemeID;
			}
			set
			{
				this._FKAlarmSchemeID = value;
			}
		}
		
		[Association(Name="Folders_Machines", Storage="_Folders", ThisKey="FKFolderID", OtherKey="FolderID", IsForeignKey=true)]
		public Folders Folders
		{
			get
			{
				if ((this._Folders.HasLoadedOrAssignedValue == false))
				{
					this._FoldersDeferred = this._Folders;
				}
				return this._Folders.Entity;
			}
			set
			{
				this._Folders.Entity = value;
				if ((value != null))
				{
					this._FKFolderID = value.FolderID;
				}
			}
		}
	}
	
	[Table(Name="Recordings")]
	public partial class Recordings
	{
		
		private int _RecordingID;
		
		private int _FKMachineID;
		
		private System.DateTime _DatetimeCreated;
		
		private System.DateTime _DatetimeLastSaved;
		
		private System.DateTime _DatetimeStart;
		
		private System.DateTime _DatetimeEnd;
		
		private System.Nullable<int> _AutostopBarCount;
		
		private System.Nullable<double> _AutostopCircumference;
		
		private string _Notes;
		
		private string _Comments;
		
		private int _RecordingType;
		
		private string _DeviceID;
		
		private bool _RecordedOneRevolution;
		
		private string _UserCreatedBy;
		
		private EntitySet<RecordingData> _RecordingData;
		
		private EntitySet<BarData> _BarData;
		
		private EntityRef<Machines> _Machines;
		
		// An unloaded copy of _Machines, kept so that a changed FKMachineID loads its own machine.
		private EntityRef<Machines> _MachinesDeferred;
		
		public Recordings()
		{
			this._RecordingData = new EntitySet<RecordingData>(new Action<RecordingData>(this.attach_RecordingData), new Action<RecordingData>(this.detach_RecordingData));
			this._BarData = new EntitySet<BarData>(new Action<BarData>(this.attach_BarData), new Action<BarData>(this.detach_BarData));
			this._Machines = default(EntityRef<Machines>);
		}
		
		[Column(Storage="_RecordingID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int RecordingID
		{
			get
			{
				return this._RecordingID;
			}
			set
			{
				this._RecordingID = value;
			}
		}
		
		[Column(Storage="_FKMachineID", DbType="Int NOT NULL")]
		public int FKMachineID
		{
			get
			{
				return this._FKMachineID;
			}
			set
			{
				if ((this._FKMachineID != value))
				{
					// A machine loaded for the old key would otherwise write its key back on submit.
					if (this._Machines.HasLoadedOrAssignedValue)
					{
						this._Machines = this._MachinesDeferred;
					}
					this._FKMachineID = value;
				}
			}
		}
		
		[Column(Storage="_DatetimeCreated", DbType="DateTime NOT NULL")]
		public System.DateTime DatetimeCreated
		{
			get
			{
				return this._DatetimeCreated;
			}
			set
			{
				this._DatetimeCreated = value;
			}
		}
		
		[Column(Storage="_DatetimeLastSaved", DbType="DateTime NOT NULL")]
		public System.DateTime DatetimeLastSaved
		{
			get
			{
				return this._DatetimeLastSaved;
			}
			set
			{
				this._DatetimeLastSaved = value;
			}
		}
		
		[Column(Storage="_DatetimeStart", DbType="DateTime NOT NULL")]
		public System.DateTime DatetimeStart
		{
			get
			{
				return this._DatetimeStart;
			}
			set
			{
				this._DatetimeStart = value;
			}
		}
		
		[Column(Storage="_DatetimeEnd", DbType="DateTime NOT NULL")]
		public System.DateTime DatetimeEnd
		{
			get
			{
				return this._DatetimeEnd;
			}
			set
			{
				this._DatetimeEnd = value;
			}
		}
		
		[Column(Storage="_AutostopBarCount", DbType="Int")]
		public System.Nullable<int> AutostopBarCount
		{
			get
			{
				return this._AutostopBarCount;
			}
			set
			{
				this._AutostopBarCount = value;
			}
		}
		
		[Column(Storage="_AutostopCircumference", DbType="Float")]
		public System.Nullable<double> AutostopCircumference
		{
			get
			{
				return this._AutostopCircumference;
			}
			set
			{
				this._AutostopCircumference = value;
			}
		}
		
		[Column(Storage="_Notes", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string Notes
		{
			get
			{
				return this._Notes;
			}
			set
			{
				this._Notes = value;
			}
		}
		
		[Column(Storage="_Comments", DbType="NText", UpdateCheck=UpdateCheck.Never)]
		public string Comments
		{
			get
			{
				return this._Comments;
			}
			set
			{
				this._Comments = value;
			}
		}
		
		[Column(Storage="_RecordingType", DbType="Int NOT NULL")]
		public int RecordingType
		{
			get
			{
				return this._RecordingType;
			}
			set
			{
				this._RecordingType = value;
			}
		}
		
		[Column(Storage="_DeviceID", DbType="NVarChar(50)")]
		public string DeviceID
		{
			get
			{
				return this._DeviceID;
			}
			set
			{
				this._DeviceID = value;
			}
		}
		
		[Column(Storage="_RecordedOneRevolution", DbType="Bit NOT NULL")]
		public bool RecordedOneRevolution
		{
			get
			{
				return this._RecordedOneRevolution;
			}
			set
			{
				this._RecordedOneRevolution = value;
			}
		}
		
		[Column(Storage="_UserCreatedBy", DbType="NVarChar(100)")]
		public string UserCreatedBy
		{
			get
			{
				return this._UserCreatedBy;
			}
			set
			{
				this._UserCreatedBy = value;
			}
		}
		
		[Association(Name="Recordings_RecordingData", Storage="_RecordingData", ThisKey="RecordingID", OtherKey="FKRecordingID")]
		public EntitySet<RecordingData> RecordingData
		{
			get
			{
				return this._RecordingData;
			}
			set
			{
				this._RecordingData.Assign(value);
			}
		}
		
		[Association(Name="Recordings_BarData", Storage="_BarData", ThisKey="RecordingID", OtherKey="FKRecordingID")]
		public EntitySet<BarData> BarData
		{
			get
			{
				return this._BarData;
			}
			set
			{
				this._BarData.Assign(value);
			}
		}
		
		[Association(Name="Machines_Recordings", Storage="_Machines", ThisKey="FKMachineID", OtherKey="MachineID", IsForeignKey=true)]
		public Machines Machines
		{
			get
			{
				if ((this._Machines.HasLoadedOrAssignedValue == false))
				{
					this._MachinesDeferred = this._Machines;
				}
				return this._Machines.Entity;
			}
			set
			{
				this._Machines.Entity = value;
				if ((value != null))
				{
					this._FKMachineID = value.MachineID;
				}
			}
		}
		
		private void attach_RecordingData(RecordingData entity)
		{
			entity.Recordings = this;
		}
		
		private void detach_RecordingData(RecordingData entity)
		{
			entity.Recordings = null;
		}
		
		private void attach_BarData(BarData entity)
		{
			entity.Recordings = this;
		}
		
		private void detach_BarData(BarData entity)
		{
			entity.Recordings = null;
		}
	}
	
	[Table(Name="RecordingData")]
	public partial class RecordingData
	{
		
		private int _RecordingDataID;
		
		private int _FKRecordingID;
		
		private double _Position;
		
		private double _MinDisplacement;
		
		private double _MaxDisplacement;
		
		private EntityRef<Recordings> _Recordings;
		
		public RecordingData()
		{
			this._Recordings = default(EntityRef<Recordings>);
		}
		
		[Column(Storage="_RecordingDataID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int RecordingDataID
		{
			get
			{
				return this._RecordingDataID;
			}
			set
			{
				this._RecordingDataID = value;
			}
		}
		
		[Column(Storage="_FKRecordingID", DbType="Int NOT NULL")]
		public int FKRecordingID
		{
			get
			{
				return this._FKRecordingID;
			}
			set
			{
				this._FKRecordingID = value;
			}
		}
		
		[Column(Storage="_Position", DbType="Float NOT NULL")]
		public double Position
		{
			get
			{
				return this._Position;
			}
			set
			{
				this._Position = value;
			}
		}
		
		[Column(Storage="_MinDisplacement", DbType="Float NOT NULL")]
		public double MinDisplacement
		{
			get
			{
				return this._MinDisplacement;
			}
			set
			{
				this._MinDisplacement = value;
			}
		}
		
		[Column(Storage="_MaxDisplacement", DbType="Float NOT NULL")]
		public double MaxDisplacement
		{
			get
			{
				return this._MaxDisplacement;
			}
			set
			{
				this._MaxDisplacement = value;
			}
		}
		
		[Association(Name="Recordings_RecordingData", Storage="_Recordings", ThisKey="FKRecordingID", OtherKey="RecordingID", IsForeignKey=true, DeleteOnNull=true)]
		public Recordings Recordings
		{
			get
			{
				return this._Recordings.Entity;
			}
			set
			{
				Recordings previousValue = this._Recordings.Entity;
				if (((previousValue != value) 
							|| (this._Recordings.HasLoadedOrAssignedValue == false)))
				{
					if ((previousValue != null))
					{
						this._Recordings.Entity = null;
						previousValue.RecordingData.Remove(this);
					}
					this._Recordings.Entity = value;
					if ((value != null))
					{
						value.RecordingData.Add(this);
						this._FKRecordingID = value.RecordingID;
					}
				}
			}
		}
	}
	
	[Table(Name="BarData")]
	public partial class BarData
	{
		
		private int _BarDataID;
		
		private int _FKRecordingID;
		
		private int _Sequence;
		
		private double _MinDisplacement;
		
		private double _MaxDisplacement;
		
		private EntityRef<Recordings> _Recordings;
		
		public BarData()
		{
			this._Recordings = default(EntityRef<Recordings>);
		}
		
		[Column(Storage="_BarDataID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int BarDataID
		{
			get
			{
				return this._BarDataID;
			}
			set
			{
				this._BarDataID = value;
			}
		}
		
		[Column(Storage="_FKRecordingID", DbType="Int NOT NULL")]
		public int FKRecordingID
		{
			get
			{
				return this._FKRecordingID;
			}
			set
			{
				this._FKRecordingID = value;
			}
		}
		
		[Column(Storage="_Sequence", DbType="Int NOT NULL")]
		public int Sequence
		{
			get
			{
				return this._Sequence;
			}
			set
			{
				this._Sequence = value;
			}
		}
		
		[Column(Storage="_MinDisplacement", DbType="Float NOT NULL")]
		public double MinDisplacement
		{
			get
			{
				return this._MinDisplacement;
			}
			set
			{
				this._MinDisplacement = value;
			}
		}
		
		[Column(Storage="_MaxDisplacement", DbType="Float NOT NULL")]
		public double MaxDisplacement
		{
			get
			{
				return this._MaxDisplacement;
			}
			set
			{
				this._MaxDisplacement = value;
			}
		}
		
		[Association(Name="Recordings_BarData", Storage="_Recordings", ThisKey="FKRecordingID", OtherKey="RecordingID", IsForeignKey=true, DeleteOnNull=true)]
		public Recordings Recordings
		{
			get
			{
				return this._Recordings.Entity;
			}
			set
			{
				Recordings previousValue = this._Recordings.Entity;
				if (((previousValue != value) 
							|| (this._Recordings.HasLoadedOrAssignedValue == false)))
				{
					if ((previousValue != null))
					{
						this._Recordings.Entity = null;
						previousValue.BarData.Remove(this);
					}
					this._Recordings.Entity = value;
					if ((value != null))
					{
						value.BarData.Add(this);
						this._FKRecordingID = value.RecordingID;
					}
				}
			}
		}
	}
	
	[Table(Name="Notes")]
	public partial class Notes
	{
		
		private int _NoteID;
		
		private string _Note;
		
		private int _DisplaySequence;
		
		[Column(Storage="_NoteID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int NoteID
		{
			get
			{
				return this._NoteID;
			}
			set
			{
				this._NoteID = value;
			}
		}
		
		[Column(Storage="_Note", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
		public string Note
		{
			get
			{
				return this._Note;
			}
			set
			{
				this._Note = value;
			}
		}
		
		[Column(Storage="_DisplaySequence", DbType="Int NOT NULL")]
		public int DisplaySequence
		{
			get
			{
				return this._DisplaySequence;
			}
			set
			{
				this._DisplaySequence = value;
			}
		}
	}
	
	[Table(Name="DeviceUsers")]
	public partial class DeviceUsers
	{
		
		private int _DeviceUserID;
		
		private string _Name;
		
		private int _DisplaySequence;
		
		[Column(Storage="_DeviceUserID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int DeviceUserID
		{
			get
			{
				return this._DeviceUserID;
			}
			set
			{
				this._DeviceUserID = value;
			}
		}
		
		[Column(Storage="_Name", DbType="NVarChar(100) NOT NULL", CanBeNull=false)]
		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				this._Name = value;
			}
		}
		
		[Column(Storage="_DisplaySequence", DbType="Int NOT NULL")]
		public int DisplaySequence
		{
			get
			{
				return this._DisplaySequence;
			}
			set
			{
				this._DisplaySequence = value;
			}
		}
	}
	
	[Table(Name="RecordingGroups")]
	public partial class RecordingGroups
	{
		
		private int _GroupID;
		
		private System.Guid _RecordGroupGUID;
		
		private int _RecordingGroupType;
		
		[Column(Storage="_GroupID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int GroupID
		{
			get
			{
				return this._GroupID;
			}
			set
			{
				this._GroupID = value;
			}
		}
		
		[Column(Storage="_RecordGroupGUID", DbType="UniqueIdentifier NOT NULL")]
		public System.Guid RecordGroupGUID
		{
			get
			{
				return this._RecordGroupGUID;
			}
			set
			{
				this._RecordGroupGUID = value;
			}
		}
		
		[Column(Storage="_RecordingGroupType", DbType="Int NOT NULL")]
		public int RecordingGroupType
		{
			get
			{
				return this._RecordingGroupType;
			}
			set
			{
				this._RecordingGroupType = value;
			}
		}
	}
	
	[Table(Name="RecordingGroupItems")]
	public partial class RecordingGroupItems
	{
		
		private int _ItemID;
		
		private int _FKGroupID;
		
		private int _FKRecordingID;
		
		private EntityRef<RecordingGroups> _RecordingGroups;
		
		private EntityRef<Recordings> _Recordings;
		
		public RecordingGroupItems()
		{
			this._RecordingGroups = default(EntityRef<RecordingGroups>);
			this._Recordings = default(EntityRef<Recordings>);
		}
		
		[Column(Storage="_ItemID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
		public int ItemID
		{
			get
			{
				return this._ItemID;
			}
			set
			{
				this._ItemID = value;
			}
		}
		
		[Column(Storage="_FKGroupID", DbType="Int NOT NULL")]
		public int FKGroupID
		{
			get
			{
				return this._FKGroupID;
			}
			set
			{
				this._FKGroupID = value;
			}
		}
		
		[Column(Storage="_FKRecordingID", DbType="Int NOT NULL")]
		public int FKRecordingID
		{
			get
			{
				return this._FKRecordingID;
			}
			set
			{
				this._FKRecordingID = value;
			}
		}
		
		// Mapped so that deletes of items are ordered before deletes of their group and recording.
		[Association(Name="RecordingGroups_RecordingGroupItems", Storage="_RecordingGroups", ThisKey="FKGroupID", OtherKey="GroupID", IsForeignKey=true)]
		public RecordingGroups RecordingGroups
		{
			get
			{
				return this._RecordingGroups.Entity;
			}
		}
		
		[Association(Name="Recordings_RecordingGroupItems", Storage="_Recordings", ThisKey="FKRecordingID", OtherKey="RecordingID", IsForeignKey=true)]
		public Recordings Recordings
		{
			get
			{
				return this._Recordings.Entity;
			}
		}
	}
}
