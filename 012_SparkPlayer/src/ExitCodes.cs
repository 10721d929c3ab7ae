using System.Collections.Generic;

namespace Spark.Player
{
    /// <summary>
    /// List of codes returned by an execution of the Spark Player program.
    /// </summary>
    static class ExitCodes
    {
        /// <summary>
        /// The success.
        /// </summary>
        internal static int SUCCESS = 0;

        /// <summary>
        /// The ERRO r_ launchin g_ spar k_ clien t_ process.
        /// </summary>
        internal static int ERROR_LAUNCHING_SPARK_CLIENT_PROCESS = -2;

        /// <summary>
        /// The ERRO r_ anothe r_ instanc e_ i s_ alread y_ running.
        /// </summary>
        internal static int ERROR_ANOTHER_INSTANCE_IS_ALREADY_RUNNING = -3;
        
        /// <summary>
        /// The ERRO r_ calculatin g_ absolut e_ paths.
        /// </summary>
        internal static int ERROR_CALCULATING_ABSOLUTE_PATHS = -4;

        /// <summary>
        /// The ERRO r_ missin g_ prerequisites.
        /// </summary>
        internal static int ERROR_MISSING_PREREQUISITES = -5;
    }
}
