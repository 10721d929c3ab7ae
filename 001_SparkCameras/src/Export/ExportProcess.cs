/*
 * Holds the state of one export run: the parameters it was created with, a status that starts as
 * Scheduled, live statistics, the drive that holds the destination folder and a growing list of
 * messages. Most public getters forward straight to the parameters object. Status, the running
 * task and the message list can be changed only from inside the assembly. The free-space event
 * args carry the sizes behind a low-disk warning and let a handler write back whether to abort.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Spark.Interop.MediaData;
using Spark.Client.Sdk;

namespace Spark.Cameras.Export
{
  /// <summary>
  /// The three byte counts are fixed at construction; AbortExport is the only member a handler can
  /// change, and it writes the decision back through this same instance.
  /// </summary>
  public class ExportNotEnoughFreeSpaceAvailableArgs : EventArgs
  {
    public ExportNotEnoughFreeSpaceAvailableArgs(ulong exportNeededBytes, ulong exportMinFreeBytesToLeaveOnDestinationFolder, ulong exportDestinationFolderFreeBytes, bool abortExport)
    {
      ExportNeededBytes = exportNeededBytes;
      ExportMinFreeBytesToLeaveOnDestinationFolder = exportMinFreeBytesToLeaveOnDestinationFolder;
      ExportDestinationFolderFreeBytes = exportDestinationFolderFreeBytes;
      AbortExport = abortExport;
    }

    public ulong ExportNeededBytes { get; private set; }

    public ulong ExportMinFreeBytesToLeaveOnDestinationFolder { get; private set; }

    public ulong ExportDestinationFolderFreeBytes { get; private set; }

    /// <summary>
    ///   Must be set by the (UI) subscriber to perform the right operation in order to abort or not the export if thers isn't enough disk space.
    /// </summary>
    public bool AbortExport { get; set; }
  }

  public class ExportProcess
  {
    /// <summary>
    /// Null when the destination folder's root could not be resolved, so readers of
    /// DestinationDriveInfo must handle null.
    /// </summary>
    private DriveInfo destinationFolderDriveInfo;
    private IList<ExportMessage> messages;

    public ExportProcess(ExportProcessParameters parameters)
    {
      Parameters = parameters;

      Status = ExportStatus.Scheduled;

      Statistics = new ExportStatistics();

      RunningExportTask = null;

      try
      {
        // A relative folder is first made absolute against the current directory, then cut to its
        // root; for example "D:\Exports\Run1" gives "D:\" and so the D drive.
        destinationFolderDriveInfo = new DriveInfo(Path.GetPathRoot(Path.GetFullPath(Parameters.DestinationFolder)));
      }
      catch (ArgumentException)
      {
        // ArgumentException also covers ArgumentNullException, so a null or empty folder lands
        // here instead of failing construction.
        destinationFolderDriveInfo = null;
      }

      messages = new List<ExportMessage>();
    }

    public ExportProcessParameters Parameters { get; private set; }

    #region Export parameters passthroughs getters

    public Guid ProcessId
    {
      get
      {
        return Parameters.ProcessId;
      }
    }

    public string Name
    {
      get
      {
        return Parameters.Name;
      }
    }

    public string DestinationFolder
    {
      get
      {
        return Parameters.DestinationFolder;
      }
    }

    public IDictionary<IDevice, IList<IRecordedStream>> Devices
    {
      get
      {
        return Parameters.Devices;
      }
    }

    public FormatsType FormatType
    {
      get
      {
        return Parameters.FormatType;
      }
    }

    public DateTime StartTime
    {
      get
      {
        return Parameters.StartTime;
      }
    }

    public DateTime StopTime
    {
      get
      {
        return Parameters.StopTime;
      }
    }

    public DriveInfo DestinationDriveInfo
    {
	    // May be null; see the constructor.
	    get { return destinationFolderDriveInfo;}
    }

    #endregion

    public ExportStatus Status { get; internal set; }

    public bool IsRunning
    {
      get
      {
        // Aborting and Retrying count as running because work is still under way; Scheduled does
        // not, and any other status is treated as finished.
        return Status == ExportStatus.InProgressWithWarnings ||
               Status == ExportStatus.InProgress ||
               Status == ExportStatus.Aborting ||
               Status == ExportStatus.Retrying;
      }
    }

    public bool IsScheduled
    {
      get
      {
        return Status == ExportStatus.Scheduled;
      }
    }

    public bool IsRunningOrScheduled
    {
      get
      {
        return IsRunning || IsScheduled;
      }
    }

    public bool IsAborting
    {
      get
      {
        return Status == ExportStatus.Aborting;
      }
    }

    /// <summary>
    /// Null from construction until internal code assigns a task.
    /// </summary>
    internal ExportTask RunningExportTask { get; set; }

    public ExportStatistics Statistics { get; private set; }

    public IEnumerable<ExportMessage> Messages
    {
      get
      {
        // Returns the live list rather than a copy, so messages added later also show up through
        // this reference.
        return messages;
      }
    }

    internal void AddMessage(ExportMessage message)
    {
      messages.Add(message);
    }
  }
}
