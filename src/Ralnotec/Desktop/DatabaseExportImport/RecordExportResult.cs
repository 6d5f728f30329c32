/*
 * Outcome of exporting one recording: copied, failed, or skipped as already present.
 */
namespace Ralnotec.Desktop.DatabaseExportImport
{
    public enum RecordExportResult
    {
        OK,
        Failed,
        Duplicate
    }
}
