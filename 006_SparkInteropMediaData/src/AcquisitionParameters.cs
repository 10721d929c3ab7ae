using System;
using System.Collections.Generic;
using PixelFormat = System.Windows.Media.PixelFormat;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Describes how a media source acquires and decodes its streams: the main source, the
    /// video/audio/metadata sources played together, the decoded pixel format, the decoders
    /// and the presenter.
    /// </summary>
    [Serializable]
    public class AcquisitionParameters
    {
        public static readonly ushort DEFAULT_VIDEO_DECODERS_NUMBER = 1;
        public static readonly ushort DEFAULT_VIDEO_DECODERS_QUEUE_SIZE = 10;

        public AcquisitionParameters()
        {
            MainMediaSourceParameters = new MediaSourceParameters();
            VideoMediaSourcesParameters = new List<MediaSourceParameters>();
            AudioMediaSourcesParameters = new List<MediaSourceParameters>();
            MetadataMediaSourcesParameters = new List<MediaSourceParameters>();
            DecodingLibrary = CodecsLibrary.FFmpeg;
            GpuDecoding = CodecsGpuCoding.Disable;
            VideoDecodersNumber = DEFAULT_VIDEO_DECODERS_NUMBER;
            VideoDecodersQueueSize = DEFAULT_VIDEO_DECODERS_QUEUE_SIZE;
        }

        public MediaSourceParameters MainMediaSourceParameters { get; set; }

        public List<MediaSourceParameters> VideoMediaSourcesParameters { get; set; }

        public List<MediaSourceParameters> AudioMediaSourcesParameters { get; set; }

        public List<MediaSourceParameters> MetadataMediaSourcesParameters { get; set; }

        /// <summary>
        /// Gets and sets the pixel format of the decoded frames (default: the decoder's own).
        /// </summary>
        public PixelFormat DecodedFramePixelFormat { get; set; }

        public CodecsLibrary DecodingLibrary { get; set; }

        public CodecsGpuCoding GpuDecoding { get; set; }

        public bool UseMediaFramePresenter { get; set; }

        public bool HardwareRenderingEnabled { get; set; }

        public MediaFramesPresenterStreamParameters MainStreamPresenterParameters { get; set; }

        public ushort VideoDecodersNumber { get; set; }

        public ushort VideoDecodersQueueSize { get; set; }
    }
}
