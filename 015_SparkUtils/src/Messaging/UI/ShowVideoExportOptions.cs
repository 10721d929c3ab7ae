/*
 * Message carrying a chosen start and stop time pair to the screen that shows video export
 * options; both values stay settable after construction.
 */
namespace Spark.Utils.Messaging.UI
{
    using System;

    public class ShowVideoExportOptions
    {
        public ShowVideoExportOptions(DateTime startTimeSelected, DateTime stopTimeSelected)
        {
            StartTimeSelected = startTimeSelected;
            StopTimeSelected = stopTimeSelected;
        }

        public DateTime StartTimeSelected { get; set; }
        public DateTime StopTimeSelected { get; set; }
    }
}
