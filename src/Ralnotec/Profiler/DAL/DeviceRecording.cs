using System;
using System.Collections.Generic;

namespace Ralnotec.Profiler.DAL
{
    /// <summary>
    /// One recording as the device writes it to a recording file. DateTime.MinValue marks a time
    /// that is not set; an empty RecordingGroupID means the recording belongs to no group.
    /// </summary>
    public class DeviceRecording
    {
        public Guid ID { get; set; }
        public string DeviceID { get; set; }
        public string FolderName { get; set; }
        public string MachineName { get; set; }
        public DateTime RecordingDatetimeCreated { get; set; }
        public DateTime RecordingDatetimeLastSaved { get; set; }
        public DateTime RecordingDatetimeStart { get; set; }
        public DateTime RecordingDatetimeEnd { get; set; }
        public string RecordingNotes { get; set; }
        public eRecordingType RecordingType { get; set; }
        public int? AutostopBarCount { get; set; }
        public double? AutostopCircumference { get; set; }
        public bool MeasuredExactlyOneRevolution { get; set; }
        public string UserCreatedBy { get; set; }
        public double MinSensorDisplacement { get; set; }
        public double MaxSensorDisplacement { get; set; }
        public Guid RecordingGroupID { get; set; }
        public List<Sample> RecordingSamples { get; set; }
        public List<Bar> Bars { get; set; }

        public DeviceRecording()
        {
            RecordingSamples = new List<Sample>();
            Bars = new List<Bar>();
        }
    }
}
