using System.Linq;
using Spark.Client.Sdk.Extensions;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Result of a commit action for a client sdk;
    /// </summary>
    public class ClientCommitResult
    {
        internal ClientCommitResult(IClientSdk client, IEnumerable<ModuleCommitResult> results)
        {
            this.Client = client;
            this.Results = results;
        }

        /// <summary>
        /// Client sdk on which commit action was made.
        /// </summary>
        public IClientSdk Client { get; private set; }

        /// <summary>
        /// Commit results of the modules.
        /// </summary>
        public IEnumerable<ModuleCommitResult> Results { get; private set; }

        /// <summary>
        /// Indicates whether some of the commit modules are failing.
        /// </summary>
        public bool HasFailures
        {
            get
            {
                return Results.Any(r => !r.CommitSent || r.HasFailures);
            }
        }
    }
}
