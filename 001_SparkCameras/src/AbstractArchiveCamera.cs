/*
 * Declares the playback, download and capability members that each concrete archive camera must
 * supply, on top of AbstractCamera. Initialize(tag) calls ResolveBaseMediaSource to bind a camera
 * to a stream, so every concrete class defines how that binding happens.
 */
using System;
using Spark.Client.Sdk;
using Spark.Cameras.MediaSources;
using Spark.Cameras.Services.FirmwareUpgrade;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.Reboot;
using Spark.Interop.MediaData;
using Spark.Interop.MediaSources;
using Spark.Media;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Sdk.Cameras.Streams.ArchiveState;
using Spark.Sdk.Cameras.Streams.RecordingControl;
using Spark.Sdk.Cameras.Streams.RecordingSnapshot;
using Spark.Sdk.Cameras.Sys.Time;
using Recording = Spark.Sdk.Cameras.Streams.Archive.Recording;

namespace Spark.Cameras
{
    public abstract partial class AbstractArchiveCamera : AbstractCamera
    {
        #region Public overrided properties

        public override abstract bool IsVirtualPtzSupported { get; }

        public override abstract bool IsManualRecordingSupported { get; }
        #endregion

        #region Public overrided methods

        public override abstract void Play();

        public override abstract void Stop();

        public override abstract void WaitForStop();

        public override abstract void Pause();

        public override abstract void Download();

        public override abstract void StopDownload();

        public override abstract void WaitForStopDownload();
        #endregion

        #region Internal methods

        /// <summary>
        /// A caller that omits fps passes -1 and one that omits thumbnailsNumber passes 0;
        /// implementations receive these values as given.
        /// </summary>
        internal abstract void SetCurrentEncoderParameters(Recording recording, double fps = -1, uint thumbnailsNumber = 0);

        /// <summary>
        /// Initialize(tag) passes in the Uid of the chosen video stream and attaches base-source
        /// events only after this returns.
        /// </summary>
        internal abstract override void ResolveBaseMediaSource(Guid encoderUid);

        #endregion
    }
}
