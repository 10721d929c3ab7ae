/*
 * Owns a process-wide switch that is turned off on disposal: both branches of Dispose(bool) call
 * SparkArchive.TurnOffHolderUnsafe, so the outcome does not depend on the disposing flag, and
 * SparkArchive keeps a single static instance of this class.
 */
using System;
using System.Runtime.ExceptionServices;
using Spark.Archive;

namespace Spark.Interop.MediaSources
    {
    /// <summary>
    /// Represents SparkArchive native object holder initializer.
    /// </summary>
    class SparkArchiveHolderInitializer : IDisposable
        {
        /// <summary>
        /// Constructs new instance of SparkArchiveHolderInitializer.
        /// </summary>
        public SparkArchiveHolderInitializer()
            {
            }

        /// <summary>
        /// Turns off SparkArchive native object holder.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
            {
            if (disposing)
                {
                SparkArchive.TurnOffHolderUnsafe();
                }
            else
                {
                SparkArchive.TurnOffHolderUnsafe();
                }
            }

        /// <summary>
        /// Turns off SparkArchive native object holder.
        /// </summary>
        public void Dispose()
            {
            this.Dispose(true);
            // Dispose(true) has already done the teardown, so the runtime is told not to finalize
            // this object.
            GC.SuppressFinalize(this);
            }
       }
    }
