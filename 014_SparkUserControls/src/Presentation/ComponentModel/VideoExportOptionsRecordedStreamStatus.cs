namespace Spark.UserControls.Presentation.ComponentModel
{
    /// <summary>
    /// What the export options know of a recorded stream: not checked yet, not exportable by the user,
    /// without recordings in the chosen range, or with recordings to export.
    /// </summary>
    public enum VideoExportOptionsRecordedStreamStatus
    {
        Unknown,
        NoExportPrivilege,
        NoRecordingsAvailable,
        RecordingsAvailable
    }
}
