namespace Spark.Directory.Cleaner.Services
{
    public enum CleanOperationStatus
    {
        /// <summary>
        /// The clean operation is starting or running.
        /// </summary>
        Running,
        /// <summary>
        /// The clean operation has completed successfully.
        /// </summary>
        Completed,
        /// <summary>
        /// The clean operation has terminated with an exception.
        /// </summary>
        Faulted,
        /// <summary>
        /// The clean operation has been aborted.
        /// </summary>
        Aborted,
        /// <summary>
        /// The clean operation has run to its end: the folder is gone (the same as <see cref="Completed"/>).
        /// </summary>
        Terminated = Completed
    }
}
