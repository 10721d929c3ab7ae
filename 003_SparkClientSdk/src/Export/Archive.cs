/*
 * Wraps an exported archive resource around a SparkArchive that is created on first use and
 * operates on the directory of the archive's one volume. Mount, Unmount and IsMounted each try to
 * create that SparkArchive first; if the volume path is blank or its directory does not exist,
 * Mount and Unmount do nothing and IsMounted reports false. Mount-state events from SparkArchive
 * are copied into IsEnabled and into every volume's IsMounted and MountingPercentage. Dispose
 * unhooks those handlers before disposing the SparkArchive, and DataErase throws
 * NotSupportedException.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;

using Spark.Archive;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("archive")]
    internal class Archive : Resource, IExportedArchive
    {
        private static readonly ILog log = LogManager.GetLogger("Spark.Export");

        /// <summary>
        /// The five defaults are passed unchanged to MountArchive; nothing in this class changes
        /// them.
        /// </summary>
        private static readonly UInt16 DEFAULT_NUMBER_FILES_PER_FOLDER = 1024;
        private static readonly UInt16 DEFAULT_PATH_DEPTH = 0;
        /// <summary>
        /// 32 * 1024 * 1024 = 33,554,432 bytes for each data file.
        /// </summary>
        private static readonly UInt32 DEFAULT_DATA_FILE_SIZE = 32 * 1024 * 1024;
        private static readonly Boolean DEFAULT_PREALLOCATED_SPACE = false;
        /// <summary>
        /// 1024 * 1024 * 1024 = 1,073,741,824 bytes to leave free on the disk.
        /// </summary>
        private static readonly UInt64 DEFAULT_MIN_FREE_BYTES_TO_LEAVE_ON_DISK = (UInt64)1024 * (UInt64)1024 * (UInt64)1024;

        /// <summary>
        /// Stays null until CheckAndCreateSparkArchive finds an existing directory, and is set back
        /// to null by Dispose.
        /// </summary>
        private SparkArchive archive;
        private Boolean disposed;

        public Archive(ResourcesFactory resourcesFactory)
           : base(resourcesFactory)
        {
            this.archive = null;
            this.disposed = false;
        }

        #region IArchive, ILiveDataArchive, IPlaybackDataArchive Members

        public IEnumerable<IVolume> Volumes { get { return GetResources<Volume>(); } }

        public IVolume CreateVolume()
        {
            // Rejects a second volume, because GetArchivePath reads only the first volume.
            if (Volumes.Any())
                throw new InvalidOperationException(String.Format("On export client SDK implementation we can have only one volume for each archive. Archive {0} (Uid: {1}).", DisplayName, Uid));

            return CreateResource<Volume>(null);
        }

        [ElementName("enabled")]
        public Boolean IsEnabled
        {
            get
            {
                return GetBooleanStatusValue(() => IsEnabled, false);
            }
            set
            {
                SetBooleanStatusValue(() => IsEnabled, value);
            }
        }

        /// <summary>
        /// Event that reports that status '<see cref="IsEnabled"/>' has changed.
        /// </summary>
        public event BooleanStatusEventHandler OnEnabledStatusChanged;

        /// <summary>
        /// Method that fires event <see cref="OnEnabledStatusChanged"/>.
        /// </summary>
        /// <param name="e">Instance <see cref="StatusEventArgs"/></param>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // The event is raised only for the IsEnabled status, but the base class still receives
            // every status.
            if (e.Status.IsNamed(() => IsEnabled))
            {
                if (OnEnabledStatusChanged != null)
                    OnEnabledStatusChanged(this, e.ToBooleanStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }

        #endregion

        #region IRecordingDataArchive Members

        public IEnumerable<IDevice> FindRelatedDevices()
        {
            // Returns this archive related devices.
            return client.FindArchiveDevices(this);
        }

        #endregion

        #region IPlaybackDataArchive Members

        /// <summary>
        /// Gives the first volume's path, or an empty string when there is no volume, which
        /// CheckAndCreateSparkArchive takes to mean there is no archive yet.
        /// </summary>
        public string GetArchivePath()
        {
            var volume = Volumes.FirstOrDefault();
            if (volume != null)
                return volume.Path;

            return String.Empty;
        }
        public void Mount()
        {
            CheckAndCreateSparkArchive();

            // Mounts only when the archive is not mounted already, so a repeated call does
            // nothing.
            if (archive != null && !archive.IsArchiveMounted)
                archive.MountArchive(DEFAULT_MIN_FREE_BYTES_TO_LEAVE_ON_DISK, DEFAULT_DATA_FILE_SIZE, DEFAULT_PATH_DEPTH, DEFAULT_NUMBER_FILES_PER_FOLDER, DEFAULT_PREALLOCATED_SPACE);
        }
        public void Unmount()
        {
            CheckAndCreateSparkArchive();

            if (archive != null && archive.IsArchiveMounted)
                archive.UnmountArchive();
        }

        /// <summary>
        /// Reading this property can create the SparkArchive and subscribe its handlers.
        /// </summary>
        public Boolean IsMounted
        {
            get
            {
                CheckAndCreateSparkArchive();

                return archive != null && archive.IsArchiveMounted;
            }
        }

        #endregion

        #region Private stuff ...

        private void CheckAndCreateSparkArchive()
        {
            // Runs only once: after the first successful creation, later calls keep the same
            // instance.
            if (archive == null)
            {
                var archivePath = GetArchivePath();
                if (!String.IsNullOrWhiteSpace(archivePath))
                {
                    if (Directory.Exists(archivePath))
                    {
                        archive = new SparkArchive(archivePath);
                        archive.OnArchiveMountedAndEnabled += Archive_OnArchiveMountedAndEnabled;
                        archive.OnArchiveMountPercentage += Archive_OnArchiveMountPercentage;

                        // Brings IsEnabled and the volume state in line with whatever mount state
                        // the existing archive already reports.
                        SetArchiveMounted(archive.IsArchiveMounted, archive.IsArchiveMounting);
                    }
                }
            }
        }

        private void Archive_OnArchiveMountedAndEnabled(object sender, EventArgs e)
        {
            log.Info(String.Format("Archive '{0}' - successfully MOUNTED and ENABLED - (Path: {1})", DisplayName, GetArchivePath()));
            // Sets mounting to false, so every volume's percentage is set to 100.
            SetArchiveMounted(true, false);
        }

        private void Archive_OnArchiveMountPercentage(object sender, SparkArchiveMountPercentageEventArgs e)
        {
            log.Info(String.Format("Archive '{0}' - mounting [{1:d2}%]", DisplayName, e.Percentage));
            // Every volume receives the same percentage.
            GetResources<Volume>().ForEach((v => { v.MountingPercentage = e.Percentage; }));
        }

        private void SetArchiveMounted(Boolean mounted, Boolean mounting)
        {
            IsEnabled = mounted;
            // For example, (false, true) marks the volumes unmounted but leaves their percentage
            // as it is, (true, false) sets 100, and (false, false) sets 0.
            GetResources<Volume>().ForEach((v => { v.IsMounted = mounted; if (!mounting) v.MountingPercentage = mounted ? 100UL : 0UL; }));
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // The handlers are removed before Dispose, so the mounted-and-enabled event
                    // that Dispose raises cannot reach this object while it is being torn down.
                    if (archive != null)
                    {
                        // Unsubscribe since disposing SparkArchive the property OnArchiveMountedAndEnabled will be invoked.
                        archive.OnArchiveMountedAndEnabled -= Archive_OnArchiveMountedAndEnabled;
                        archive.OnArchiveMountPercentage -= Archive_OnArchiveMountPercentage;
                        archive.Dispose();
                    }
                }

                // Cleared even when disposing is false, though in that case the SparkArchive
                // itself is not disposed.
                archive = null;

                this.disposed = true;
            }

            // The base class is called on every Dispose, including repeated calls after disposed
            // is set.
            base.Dispose(disposing);
        }

        #endregion

        #region Offline form: operations that need a server are not available in an exported package

        /// <summary>
        /// An exported archive cannot erase data, so this throws whatever arguments are passed.
        /// </summary>
        public System.Threading.Tasks.Task<ArchiveDataEraseResult> DataErase(System.Collections.Generic.List<System.Guid> recordedStreamsGuid, System.DateTime startime, System.DateTime stoptime)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
