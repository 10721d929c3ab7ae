using System;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// The current running status of the source..
    /// </summary>
    [Flags()]
    public enum MediaSourceStatus
    {
        /// <summary>
        /// Indicates that the media source is stopped.
        /// </summary>
        Stopped = 1,
        
        /// <summary>
        /// Indicates that the media source is paused.
        /// </summary>
        Paused = 2,

        /// <summary>
        /// Indicates that the media source is playing.
        /// </summary>
        Playing = 4,

        /// <summary>
        /// sono in fase di scrittura
        /// </summary>
        Starting = 8,

        /// <summary>
        /// sono in fase di stop scrittura
        /// </summary>
        Stopping = 16,

        /// <summary>
        /// sono in fase di pausa scrittura
        /// </summary>
        Pausing  = 32,

        /// <summary>
        /// Indica che c'è stato un problema.
        /// </summary>
        Faulted = Stopped + 64,

        /// <summary>
        /// La sorgente è in stato stopped, ma ha raggiunto la fine del file 
        /// o del websocket in fase di istreaming.
        /// </summary>
        StoppedEndStream = Stopped + 128,

        Unknown = 0,

        MSSTAT_PLAYING = Playing,

        MSSTAT_FAILSTOP = Faulted,

        StopEndStream = StoppedEndStream,

        StoppedAtEndOfStream = StoppedEndStream,

        Uninitialized = 256,

        Idle = 512,

        Opened = 1024,

        Connected = 2048,

        Closed = 4096,

        Buffering = 8192,

        BufferingPaused = 16384,

        Seeking = 32768,

        Exporting = 65536,

        FileNotFound = Stopped + 131072,

        AvailableExpired = 262144,

        Ended = Stopped + 524288,

        EndOfStream = 1048576,

        PausedEndOfStream = Paused + 2097152,

        OK = Playing,

        /// <summary>
        /// The source is open but no frames are coming in.
        /// </summary>
        NO_FRAMES = 4194304,

        /// <summary>
        /// The stream has nothing to give at this time.
        /// </summary>
        STREAM_NOT_AVAILABLE = 8388608,
    }
}
