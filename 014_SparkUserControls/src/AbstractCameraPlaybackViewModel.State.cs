using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Input;
using Spark.Cameras.Export;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Interop.MediaData.Services;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Services;

namespace Spark.UserControls
{
    /// <summary>
    /// The state of the legacy camera playback tile that its pieces use and none of them declares (the services
    /// the constructor keeps, the recordings query and buffering command queues), and the recordings query types.
    /// </summary>
    public abstract partial class AbstractCameraPlaybackViewModel
    {
        #region fields

        /// <summary>Lowest value of the range slider thumbs, and the margin kept around the current time text.</summary>
        protected const double FLUSH_MIN_VALUE = 10.0;

        protected IDevice bufferedCamera;

        protected IBufferingMonitor bufferingMonitor;

        protected IDownloadParametersFactory downloadParametersFactory;

        protected IExportProcessManager exportProcessManager;

        protected IAppConfiguration appConfiguration;

        protected Queue<IBufferingCommand> bufferingCommandsQueue;

        protected object bufferingCommandsQueueLock;

        protected ManualResetEvent bufferingCommandsReadyEvent;

        protected ManualResetEvent bufferingCommandsStopEvent;

        protected Thread bufferingCommandsThread;

        protected Queue<RecordingQueryParameters> recordingsQueryQueue;

        protected object recordingsQueryQueueLock;

        protected ManualResetEvent recordingsQueryReadyEvent;

        protected ManualResetEvent stopRecordingsQueryThreadEvent;

        protected Thread recordingsQueryThread;

        protected ReaderWriterLockSlim currentRecordingsLock;

        protected bool firstRecordingsUpdateAfterCameraReady;

        protected bool isTheFirstRecordingsRequest;

        protected bool suspendBufferedRecordingsQueryUntilTheBufferingStarts;

        protected bool isBufferingStreamsJoined;

        protected bool isUpperRangeTimeValue;

        protected RecordingQueryParameters queryParameters;

        protected bool isDownloadingThreadRunning;

        protected bool isTheFirstTimeWeUpdateIsInRecordingProperty;

        protected TouchPoint initialTouchFlushPoint;

        protected DateTime lastDateTimeOfTouchEvent;

        protected DateTime? goToRecordingStartTime;

        protected DateTime? goToRecordingStopTime;

        protected DateTime previousRecordingStartTime;

        protected DateTime nextRecordingStartTime;

        protected RecordingViewModel previousValueOfActualRecording;

        /// <summary>The camera's time at its last reading (UTC); recordings after it are still being written.</summary>
        protected DateTime lastCameraUtcTimeMeasured;

        #endregion

        #region bindable properties

        public bool IsOpenPopupQuality
        {
            get { return GetPropertyValue(() => IsOpenPopupQuality); }
            set { SetPropertyValue(() => IsOpenPopupQuality, value); }
        }

        #endregion

        #region Recordings Query Types

        [Flags]
        protected enum RecordingsQueryType
        {
            None = 0x00000000,

            Recordings = 0x00000001,

            CameraRecordings = Recordings,

            BufferedRecordings = 0x00000004,

            AllRecordings = CameraRecordings | BufferedRecordings,

            Thumbnails = 0x00000008,

            LastRecording = 0x00000010
        }

        protected class RecordingQueryParameters
        {
            public RecordingsQueryType QueryType { get; set; }

            public DateTime? StartTime { get; set; }

            public DateTime? StopTime { get; set; }

            public Boolean DeleteThumbnailsList { get; set; }

            public Boolean ContainsQueryType(RecordingsQueryType queryType)
            {
                return (QueryType & queryType) == queryType;
            }

            public object Clone()
            {
                return MemberwiseClone();
            }
        }

        /// <summary>A time range of buffered recordings the recordings query thread asks for.</summary>
        protected class BufferedQueryTimeRange
        {
            public BufferedQueryTimeRange(DateTime startTime, DateTime stopTime)
            {
                StartTime = startTime;
                StopTime = stopTime;
            }

            public DateTime StartTime { get; set; }

            public DateTime StopTime { get; set; }
        }

        #endregion
    }
}
