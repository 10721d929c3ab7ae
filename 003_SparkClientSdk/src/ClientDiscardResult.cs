using Spark.Client.Sdk.Extensions;
using System.Linq;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Result of a discard action for a client sdk;
    /// </summary>
    public class ClientDiscardResult
    {
        internal ClientDiscardResult(IClientSdk client, IEnumerable<ModuleDiscardResult> results)
        {
            this.Client = client;
            this.Results = results;
        }

        /// <summary>
        /// Client sdk on which discard action was made.
        /// </summary>
        public IClientSdk Client { get; private set; }

        /// <summary>
        /// Discard results of the modules.
        /// </summary>
        public IEnumerable<ModuleDiscardResult> Results { get; private set; }

        /// <summary>
        /// Indicates whether some of the discard modules are failing.
        /// </summary>
        public bool HasFailures
        {
            get
            {
                return Results.Any(r => !r.DiscardSent || r.HasFailures);
            }
        }
    }
}
