/*
 * One stream a camera offers: its Uid, a display Name, the camera's StreamId for it and the
 * AcquisitionParameters a player opens it with. Clone gives a copy with its own acquisition
 * parameters, so a camera's setEncoderUri can rewrite the copy's Url without touching the source.
 */
using System;
using System.Linq;
using Spark.Interop.MediaData;

namespace Spark.DAL.ObjectModel
{
    public class MediaSourceEncoder : ICloneable
    {
        public MediaSourceEncoder()
        {
            Uid = Guid.Empty;
            Name = string.Empty;
            StreamId = string.Empty;
            AcquisitionParameters = new AcquisitionParameters();
        }

        public Guid Uid { get; set; }

        public string Name { get; set; }

        public string StreamId { get; set; }

        public AcquisitionParameters AcquisitionParameters { get; set; }

        public virtual object Clone()
        {
            var clone = (MediaSourceEncoder)MemberwiseClone();
            var source = AcquisitionParameters;
            if (source != null)
            {
                clone.AcquisitionParameters = new AcquisitionParameters
                {
                    MainMediaSourceParameters = source.MainMediaSourceParameters?.Clone() as MediaSourceParameters,
                    VideoMediaSourcesParameters = source.VideoMediaSourcesParameters?.Select(p => p.Clone() as MediaSourceParameters).ToList(),
                    AudioMediaSourcesParameters = source.AudioMediaSourcesParameters?.Select(p => p.Clone() as MediaSourceParameters).ToList(),
                    MetadataMediaSourcesParameters = source.MetadataMediaSourcesParameters?.Select(p => p.Clone() as MediaSourceParameters).ToList(),
                    DecodedFramePixelFormat = source.DecodedFramePixelFormat,
                    DecodingLibrary = source.DecodingLibrary,
                    GpuDecoding = source.GpuDecoding,
                    UseMediaFramePresenter = source.UseMediaFramePresenter,
                    HardwareRenderingEnabled = source.HardwareRenderingEnabled,
                    MainStreamPresenterParameters = source.MainStreamPresenterParameters,
                    VideoDecodersNumber = source.VideoDecodersNumber,
                    VideoDecodersQueueSize = source.VideoDecodersQueueSize
                };
            }
            return clone;
        }

        public override string ToString()
        {
            return String.Format("{0} ({1}) - StreamId: {2}", Name, Uid, StreamId);
        }
    }
}
