/*
 * Ties one managed archive object to an unmanaged slot. The constructor normalizes the path, then
 * writes a GCHandle to this object into an 8-byte unmanaged block, and passes that block to
 * InitializeUnsafe and then SetCurrentInstanceUnsafe. Mount completion and mount progress reach
 * subscribers through two events, and each event has a pair of helpers that copy the delegate
 * before invoking it. Static native callback delegates, their GCHandles and a holder initializer
 * are shared by all instances. Disposal runs TurnOff, which stops event handling on the slot, then
 * disposes the mount wait event, and turns off the slot last.
 */
using System;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using Spark.Localization;
using Spark.Interop.MediaSources;
using Spark.Media;
using Spark.Utils;


namespace Spark.Archive
    {
    /// <summary>
    /// Handles a single media archive.
    /// </summary>
    public partial class SparkArchive : IDisposable
        {
        #region Members

        /// <summary>
        /// Path to the archive
        /// </summary>
        private string archivePath;
        
        /// <summary>
        /// Raised when the archive is mounted and enabled.
        /// </summary>
        public event EventHandler OnArchiveMountedAndEnabled;
        /// <summary>
        /// Raises the OnArchiveMountedAndEnabled event (nothing happens without event subscribers)
        /// </summary>
        protected void raise_OnArchiveMountedAndEnabled(object sender, EventArgs e)
            {
            // Reading the field once into a local means a subscriber removed on another thread
            // between the null check and the call cannot cause a NullReferenceException.
            EventHandler handler = this.OnArchiveMountedAndEnabled;

            if (handler != null)
                {
                handler(sender, e);
                }
            }


        /// <summary>
        /// Raised to report the mounting progress (percentage).
        /// </summary>
        public event SparkArchiveMountPercentageEventHandler OnArchiveMountPercentage;
        /// <summary>
        /// Raises the OnArchiveMountPercentage event (nothing happens without event subscribers)
        /// </summary>
        protected void raise_OnArchiveMountPercentage(object sender, SparkArchiveMountPercentageEventArgs e)
            {
            // Same local-copy pattern, but here the caller supplies both sender and arguments,
            // whereas FireOnArchiveMountPercentage builds them itself.
            SparkArchiveMountPercentageEventHandler handler = this.OnArchiveMountPercentage;

            if (handler != null)
                {
                handler(sender, e);
                }
            }

        #endregion

        #region Methods

        /// <summary>
        /// Calls OnArchiveMountedAndEnabled event handlers.
        /// </summary>
        private void FireOnArchiveMountedAndEnabled()
            {
            // Copy to a temporary variable to be thread-safe
            EventHandler handler;
            EventArgs args = EventArgs.Empty;
            handler = OnArchiveMountedAndEnabled;
            if (handler != null)
                {
                handler(this, args);
                }
            }


        /// <summary>
        /// Calls OnArchiveMountPercentage event handlers.
        /// </summary>
        private void FireOnArchiveMountPercentage(UInt16 percentage)
            {
            // Copy to a temporary variable to be thread-safe
            SparkArchiveMountPercentageEventHandler handler;
            // The percentage is wrapped unchanged, with this instance as sender, so a value of 40
            // reaches every handler as 40.
            SparkArchiveMountPercentageEventArgs args = new SparkArchiveMountPercentageEventArgs(percentage);
            handler = OnArchiveMountPercentage;
            if (handler != null)
                {
                handler(this, args);
                }
            }
        #endregion

        #region Public

        /// <summary>
        /// Releases the native resources of the archive.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
            {
            // Both branches call TurnOff, so native teardown runs whether disposing is true or
            // false.
            if (disposing)
                {
                TurnOff();
                }
            else
                {
                TurnOff();
                }
            }

        /// <summary>
        /// Releases the native resources of the archive.
        /// </summary>
        public void Dispose()
            {
            this.Dispose(true);
            GC.SuppressFinalize(this);
            }

        /// <summary>
        /// Gets or sets the path of the archive.
        /// </summary>
        public string ArchivePath
            {
            get { return archivePath; }
            set { this.archivePath = value; }
            }
        
        public static TimeSpan MinimumFindFilter
            {
            // A fixed three-second span, created anew on every read.
            get { return TimeSpan.FromSeconds(3); }
            }

        /// <summary>
        /// Constructs a new SparkArchive object for the given path.
        /// </summary>
        /// <param name="path">File path.</param>
        public unsafe SparkArchive(string path)
            {
            // Remove any trailing backslashes
            string fullPath = System.IO.Path.GetFullPath(path);
            string trimmedPath = fullPath.TrimEnd('\\');
            string rootPath = System.IO.Path.GetPathRoot(fullPath);
            if (trimmedPath.Length < rootPath.Length)
                {
                trimmedPath = rootPath;
                }
            // GetFullPath resolves a relative path first, then TrimEnd strips trailing
            // backslashes, so "C:\media\set\" is stored as "C:\media\set" while a root such as
            // "C:\" keeps its backslash.
            this.archivePath = trimmedPath;

            // The wait event starts signalled only if IsArchiveMounted already reports true at
            // this point.
            archiveMountedEvent = new ManualResetEventSlim(IsArchiveMounted);

            // Eight bytes are enough for one IntPtr in both 32-bit and 64-bit processes, and the
            // GCHandle value is written at the start of the block.
            ArchiveHandleSlot* currentInstance = (ArchiveHandleSlot*)Marshal.AllocHGlobal(8);
            Boolean completed = false;
            ArchiveHandleSlot* initializedInstance;
            try
                {
                if (currentInstance != null)
                    {
                    // The GCHandle keeps this object reachable through the slot. If Alloc throws,
                    // completed stays false and the finally block frees the unmanaged block.
                    IntPtr archiveHandlePtr = (IntPtr)GCHandle.Alloc(this);
                    *(IntPtr*)currentInstance = archiveHandlePtr;
                    initializedInstance = currentInstance;
                    completed = true;
                    }
                else
                    {
                    initializedInstance = null;
                    completed = true;
                    }
                }
            finally
                {
                if (!completed)
                    {
                    Marshal.FreeHGlobal((IntPtr)currentInstance);
                    }
                }
            // The same slot pointer is stored on the instance, so TurnOff later works on the block
            // that was initialized here.
            this.currentInstance = initializedInstance;
            archiveHolderObjectLock = new object();

            // The slot is initialized here before it is registered through
            // SetCurrentInstanceUnsafe.
            InitializeUnsafe(initializedInstance);

            SetCurrentInstanceUnsafe(this.currentInstance);
            }


        /// <summary>
        /// Called to ensure that native resources are released.
        /// </summary>
        private unsafe void TurnOff()
            {
            // Event handling on the slot is turned off before the wait event is disposed and
            // before the slot itself is turned off.
            TurnOffEventHandlingUnsafe(this.currentInstance);

            if (archiveMountedEvent != null)
                {
                archiveMountedEvent.Dispose();
                }

            TurnOffUnsafe(this.currentInstance);
            }

        #endregion

        #region Objects

        /// <summary>
        /// These fields are static, so one native callback delegate per event kind, and the
        /// GCHandle that holds it, are shared by every archive instance.
        /// </summary>
        private static NativeSparkArchiveMountedAndEnabledCallbackDelegate nativeOnSparkArchiveMountedCallbackDelegate = null;
        private static GCHandle nativeOnSparkArchiveMountedCallbackDelegateHandle = new GCHandle();

        private static NativeSparkArchiveMountPercentageCallbackDelegate nativeOnSparkArchiveMountPercentageCallbackDelegate = null;
        private static GCHandle nativeOnSparkArchiveMountPercentageCallbackDelegateHandle = new GCHandle();

        /// <summary>
        /// Created when the class is first used and never replaced; its Dispose turns off the
        /// shared holder.
        /// </summary>
        private static SparkArchiveHolderInitializer holder = new SparkArchiveHolderInitializer();

        /// <summary>
        /// Native slot holding a handle to this instance.
        /// </summary>
        private unsafe ArchiveHandleSlot* currentInstance;

        private object archiveHolderObjectLock;

        /// <summary>
        /// Signalled when the archive is mounted
        /// </summary>
        private ManualResetEventSlim archiveMountedEvent;
        
        #endregion
        }
    }
