namespace Spark.Cameras.Export
{
    #region Using directives

    #region Using framework directives

    using System;
    using System.Collections.Generic;

    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Provides supports in video exporting. Query allows you to queue export processes and
    /// provides support in management of the selected processes.
    /// </summary>
    public interface IExportProcessManager : IDisposable
    {
        /// <summary>
        /// Get the value indicating whether at least an <see cref="ExportProcess"/>
        /// is in running state in the current manager.
        /// </summary>
        bool IsExportProcessInRunning { get; }

        /// <summary>
        /// Get or set the path of Spark player executable file.
        /// </summary>
        string ExportPlayerPath
        {
            get;
            set;
        }

        /// <summary>
        /// Get or set the path of Spark player folder.
        /// </summary>
        string ExportPlayerLibsPath
        {
            get;
            set;
        }

        /// <summary>
        /// Get all execute export processes.
        /// </summary>
        IEnumerable<ExportProcess> ExportProcesses
        {
            get;
        }

        /// <summary>
        /// Enqueue an export process with specified parameter.
        /// </summary>
        /// <param name="exportProcessParameters">Settings that describes current process.</param>
        void EnqueueExportProcess(ExportProcessParameters exportProcessParameters);

        /// <summary>
        /// Abort specified export process. The process must be in a started state or raise exception.
        /// </summary>
        /// <param name="exportProcess">Process to abort.</param>
        void AbortExportProcess(ExportProcess exportProcess);

        /// <summary>
        /// Abort all export process. All process will be aborted.
        /// </summary>
        void AbortAllExportProcesses();

        /// <summary>
        /// Remove specified export process from processes queue. The process must be aborted
        /// or if in queued state if completed state, else raise exception.
        /// </summary>
        /// <param name="exportProcess">Process to remove.</param>
        void RemoveExportProcess(ExportProcess exportProcess);

        /// <summary>
        /// Remove all export processes based on specified removing criteria.<br/>
        /// Export processes which are in completed state or have an aborted state
        /// will be removed from exports queue.
        /// </summary>
        /// <param name="exportProcesses">Criteria of removing.</param>
        void RemoveExportProcesses(IEnumerable<ExportProcess> exportProcesses);

        bool IsExportingRecordedStream(Guid recordedStreamUid);
    }
    #endregion Methods
}
