using System.Collections.Generic;
using System.Linq;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Contains the results of a module commit operation.
    /// </summary>
    public class ModuleCommitResult
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleCommitResult"/> 
        /// class with the specified module and results.
        /// </summary>
        /// <param name="module">The module that the results are for.</param>
        /// <param name="commitSent">The value that indicates whether the commit command has been actually sent to the module.</param>
        /// <param name="results">The results of the commit operation.</param>
        internal ModuleCommitResult(IModule module, bool commitSent, IEnumerable<CommitResult> results)
        {
            Module = module;
            CommitSent = commitSent;
            Results = results;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the module that the results are for.
        /// </summary>
        public IModule Module { get; private set; }

        /// <summary>
        /// Gets a value that indicates whether the commit command has been actually sent to the module.
        /// </summary>
        public bool CommitSent { get; private set; }

        /// <summary>
        /// Gets the results of the operation.
        /// </summary>
        public IEnumerable<CommitResult> Results { get; private set; }

        /// <summary>
        /// Gets a value that indicates whether at least one the operations described by this class failed.
        /// </summary>
        public bool HasFailures
        {
            get
            {
                return Results.Any(r => r.IsOperationFailed);
            }
        }

        #endregion
    }
}
