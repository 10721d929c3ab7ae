/*
 * Outcome of a directory operation of DirectoryInfoExtensions: whether it ran to its end or was
 * stopped (cancelled) before.
 */
using System.Threading.Tasks;

namespace Spark.Utils
{
    public class DirectoryOperationResult
    {
        /// <summary>
        /// A completed result.
        /// </summary>
        public DirectoryOperationResult()
            : this(true)
        {
        }

        public DirectoryOperationResult(bool isCompleted)
        {
            IsCompleted = isCompleted;
        }

        /// <summary>
        /// Completed when the parallel loop that did the work ran over every item.
        /// </summary>
        public DirectoryOperationResult(ParallelLoopResult parallelLoopResult)
            : this(parallelLoopResult.IsCompleted)
        {
        }

        public bool IsCompleted { get; set; }
    }
}
