/*
 * Carries the start and end of an export time range, either given explicitly or derived from the
 * current time.
 */
using System;

using Spark.DAL.Properties;

namespace Spark.Client.Messaging
{
    internal class OpenMultipleExportViewRequest
    {
        public OpenMultipleExportViewRequest()
        {
            // Start is now minus the configured TimeSpan, so a one-hour gap at 14:00 gives a range
            // from 13:00 to 14:00. DateTime.Now is read twice, so the stop time can be a few ticks
            // later.
            StartExportDateTime = DateTime.Now - Settings.Default.BatchExportDefaultStartTimeGapFromDateTimeNow;
            StopExportDateTime = DateTime.Now;
        }

        public OpenMultipleExportViewRequest(DateTime StartExportDateTime, DateTime StopExportDateTime)
        {
            this.StartExportDateTime = StartExportDateTime;
            this.StopExportDateTime = StopExportDateTime;
        }

        public DateTime StartExportDateTime { get; set; }
        public DateTime StopExportDateTime { get; set; }
    }
}
