/*
 * Event args that carry the status an export left and the status it moved to.
 */
using System;

namespace Spark.Cameras.Export
{
  public class ExportStatusChangedEventArgs : EventArgs
  {
    public ExportStatusChangedEventArgs(ExportStatus oldStatus, ExportStatus newStatus)
    {
      OldStatus = oldStatus;
      NewStatus = newStatus;
    }

    public ExportStatus OldStatus { get; private set; }

    public ExportStatus NewStatus { get; private set; }
  }
}
