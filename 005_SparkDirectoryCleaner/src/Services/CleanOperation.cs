/*
 * Holds the settings of one folder-cleaning job, plus the process that runs it, and works out the
 * job's state from that process. Status, StartTimeUtc and StopTimeUtc all read the Process member,
 * and Status also reads ProcessExitCode, so until these are set Status reports Completed and the
 * times are null. Abort and Wait act on the same process and do nothing when it is absent or has
 * already exited. Equality and hashing use only Path and CleanAction, so the search pattern, age
 * cutoff and Id never affect whether two operations match.
 */
using System;
using Spark.Utils;
using Spark.Utils.Extensions;

namespace Spark.Directory.Cleaner.Services
{
   public class CleanOperation
   {
      /// <summary>
      /// Text settings start empty rather than null, the Id is Guid.Empty and no process is
      /// attached, so a new instance reads as Completed until the exit code or process is set.
      /// </summary>
      public CleanOperation()
      {
         CleanOperationId = Guid.Empty;
         Path = string.Empty;
         SearchPattern = string.Empty;
         Recursive = false;
         CreationTimeUtcOlderThan = null;
         CommandLine = string.Empty;
         Process = null;
         ProcessExitCode = DirectoryCleanerExitCode.Completed;
      }

      public Guid CleanOperationId { get; internal set; }

      public CleanOperationStatus Status
      {
         // A process that has not exited always gives Running, whatever ProcessExitCode holds;
         // otherwise the stored code decides.
         get
         {
            if (Process != null)
            {
               Process.Refresh();

               if (Process.HasExited == false)
               {
                  return CleanOperationStatus.Running;
               }
            }

            switch (ProcessExitCode)
            {
               case DirectoryCleanerExitCode.Aborted:
                  return CleanOperationStatus.Aborted;
               case DirectoryCleanerExitCode.Completed:
                  return CleanOperationStatus.Completed;
            }

            // Any exit code other than Aborted or Completed lands here.
            return CleanOperationStatus.Faulted;
         }
      }

      public bool IsRunning
      {
         get
         {
            return Status == CleanOperationStatus.Running;
         }
      }

      public string Path { get; internal set; }
      public CleanAction CleanAction { get; internal set; }
      public string SearchPattern { get; internal set; }
      public bool Recursive { get; internal set; }
      public DateTime? CreationTimeUtcOlderThan { get; internal set; }
      public string CommandLine { get; internal set; }

      internal SparkProcess Process
      {
         get;
         set;
      }

      public DateTime? StartTimeUtc
      {
         get
         {
            if (Process != null)
            {
               // Any exception while reading the start time is swallowed and becomes null, so this
               // property never throws.
               try
               {
                  return Process.StartTime.ToUniversalTime();
               }
               catch (Exception)
               {
               }
            }

            return null;
         }
      }

      public DateTime? StopTimeUtc
      {
         get
         {
            if (Process != null)
            {
               try
               {
                  // The exit time is only read once the process reports it has exited, so a
                  // running process yields null, as does any exception.
                  if (Process.HasExited)
                  {
                     return Process.ExitTime.ToUniversalTime();
                  }
               }
               catch (Exception)
               {
               }
            }

            return null;
         }
      }

      public DirectoryCleanerExitCode ProcessExitCode { get; internal set; }

      internal void Abort()
      {
         if (Process != null)
         {
            Process.Refresh();

            if (Process.HasExited == false)
            {
               // A process with a main window is asked to close it; one without a window is killed
               // outright.
               if (Process.MainWindowHandle != IntPtr.Zero)
               {
                  Process.CloseMainWindow();
               }
               else
               {
                  Process.Kill();
               }
            }
         }
      }

      public void Wait()
      {
         Wait(-1);
      }

      /// <summary>
      /// Returns true when there is no process, it has already exited, or it ends within the
      /// timeout, and otherwise returns what the timed wait returns; passing -1 waits with no limit
      /// and then returns true.
      /// </summary>
      public bool Wait(int milliseconds)
      {
         if (Process != null)
         {
            Process.Refresh();

            if (Process.HasExited == false)
            {
               if (milliseconds == -1)
               {
                  Process.WaitForExit();
               }
               else
               {
                  return Process.WaitForExit(milliseconds);
               }
            }
         }

         return true;
      }

      public static bool operator ==(CleanOperation a, CleanOperation b)
      {
         // ReferenceEquals and the object casts check for null without calling this operator
         // again; two nulls are equal, a single null is not.
         if (ReferenceEquals(a, b)) return true;
         if ((object)a == null || (object)b == null) return false;
         return a.Path == b.Path && a.CleanAction == b.CleanAction;
      }

      public static bool operator !=(CleanOperation a, CleanOperation b)
      {
         return !(a == b);
      }

      public override bool Equals(object obj)
      {
         // Because the runtime types must match exactly, a derived instance never equals a base
         // one, even with the same Path and CleanAction.
         if (obj == null || GetType() != obj.GetType()) return false;
         CleanOperation otherCleanOperation = (CleanOperation)obj;
         return this == otherCleanOperation;
      }

      public override int GetHashCode()
      {
         // Uses the same two fields as the == operator, so operations that compare equal also get
         // the same hash.
         return HashCodeHelper.GetHashCode(Path, CleanAction);
      }

      public override string ToString()
      {
         // Missing times and a missing cutoff print as NA; reading Status here refreshes the
         // process, just as a direct read does.
         return string.Format(
            "Clean operation Id = {0} - Status = {1} - Path = {2} - CleanAction = {3} - SearchPattern = {4} - Recursive = {5} - CreationTimeUtcOlderThan = {6} - StartTimeUtc = {7} - StopTimeUtc = {8} - CommandLine = {9}",
            CleanOperationId,
            Status,
            Path,
            CleanAction,
            SearchPattern,
            Recursive,
            CreationTimeUtcOlderThan.HasValue ? CreationTimeUtcOlderThan.Value.ToDebugInvariantString() : "NA",
            StartTimeUtc.HasValue ? StartTimeUtc.Value.ToDebugInvariantString() : "NA",
            StopTimeUtc.HasValue ? StopTimeUtc.Value.ToDebugInvariantString() : "NA",
            CommandLine
            );
      }
   }
}
