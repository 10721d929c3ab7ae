/*
 * Collects the settings for one export: its identity, the destination folder, the devices with
 * their recorded streams, the output format, the time range and retry behaviour. The two retry
 * settings go through setters that silently ignore out-of-range values and keep the previous one.
 * The constructor fills every property with a default, so a new instance never holds null strings
 * or a null device map.
 */
using System;
using System.Collections.Generic;
using Spark.Interop.MediaData;
using Spark.Client.Sdk;

namespace Spark.Cameras.Export
{
  public class ExportProcessParameters
  {
    /// <summary>
    /// These bounds span the whole ushort range, so every attempt count passes the check.
    /// </summary>
    public  static readonly ushort TASK_MIN_RETRY_ATTEMPTS_ON_FAILURE = 0;
    public static readonly ushort TASK_MAX_RETRY_ATTEMPTS_ON_FAILURE = ushort.MaxValue;

    /// <summary>
    /// Retry intervals must lie between 10 and 180 seconds, both ends included.
    /// </summary>
    public static readonly TimeSpan TASK_MIN_RETRY_INTERVAL = TimeSpan.FromSeconds(10.0);
    public static readonly TimeSpan TASK_MAX_RETRY_INTERVAL = TimeSpan.FromSeconds(180.0);

    private ushort taskRetryAttemptsOnFailure;
    private TimeSpan taskRetryInterval;

    public ExportProcessParameters()
    {
      ProcessId = Guid.Empty;
      Name = string.Empty;
      DestinationFolder = string.Empty;
      Devices = new Dictionary<IDevice, IList<IRecordedStream>>();
      UseBufferedRecordedStreams = false;
      EnableVideoOverlay = false;
      FormatType = FormatsType.JPEG_2000;
      StartTime = DateTime.MinValue;
      StopTime = DateTime.MinValue;
      // Assigned through the setters; the minimum values pass the range checks, so the fields
      // start valid rather than at their zero defaults.
      TaskRetryAttemptsOnFailure = TASK_MIN_RETRY_ATTEMPTS_ON_FAILURE;
      TaskRetryInterval = TASK_MIN_RETRY_INTERVAL;
      BlittingFontCachePath = string.Empty;
    }

    #region Export Process Parameters

    public Guid ProcessId { get; set; }

    public string Name { get; set; }

    public string DestinationFolder { get; set; }

    public IDictionary<IDevice, IList<IRecordedStream>> Devices { get; set; }

    public bool UseBufferedRecordedStreams { get; set; }

    public string BlittingFontCachePath { get; set; }

    public bool EnableVideoOverlay { get; set; }

    public FormatsType FormatType { get; set; }

    public DateTime StartTime { get; set; }

    public DateTime StopTime { get; set; }

    public ushort TaskRetryAttemptsOnFailure
    {
      get
      {
        return taskRetryAttemptsOnFailure;
      }
      set
      {
        // An out-of-range value is dropped without an error and the old count stays; with the
        // current bounds no ushort value is ever rejected.
        taskRetryAttemptsOnFailure = (value >= TASK_MIN_RETRY_ATTEMPTS_ON_FAILURE &&
                                      value <= TASK_MAX_RETRY_ATTEMPTS_ON_FAILURE) ? value :
                                     taskRetryAttemptsOnFailure;
      }
    }

    public TimeSpan TaskRetryInterval
    {
      get
      {
        return taskRetryInterval;
      }
      set
      {
        // For example, setting 5 s leaves the previous value (10 s after construction), 60 s is
        // accepted and 180 s is still accepted because the bounds are inclusive.
        taskRetryInterval = (value >= TASK_MIN_RETRY_INTERVAL &&
                             value <= TASK_MAX_RETRY_INTERVAL) ? value : 
                            taskRetryInterval;
      }
    }

    #endregion
  }
}
