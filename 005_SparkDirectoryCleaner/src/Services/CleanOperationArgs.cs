/*
 * Event data holding the CleanOperation that the directory cleaner service reports as started or
 * stopped to subscribers.
 */
using System;

namespace Spark.Directory.Cleaner.Services
{
    [Serializable]
    public class CleanOperationArgs : EventArgs
    {
        public CleanOperationArgs( CleanOperation cleanOperation )
        {
            this.CleanOperation = cleanOperation;
        }

        public CleanOperation CleanOperation
        {
            get;
            set;
        }
    }
}
