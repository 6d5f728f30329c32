namespace Ralnotec.Desktop.DatabaseExportImport
{
    /// <summary>
    /// The values stored in Recordings.RecordingType; BarMode marks a recording of bar data.
    /// </summary>
    public enum RecordingTypeValue
    {
        BarMode = 1
    }
}
