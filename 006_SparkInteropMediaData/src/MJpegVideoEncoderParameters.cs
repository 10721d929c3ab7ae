using System;
using System.Collections.Generic;

using Spark.Utils;

namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Describes MJPEG encoder settings with a single Quality value, stored by name through the base class helpers.
    /// </summary>
    [Serializable]
    public class MJpegVideoEncoderParameters : VideoEncoderParameters
    {
        public static readonly byte MJPEG_MAX_PARALLEL_ENCODERS = 1;
        public static readonly uint DEFAULT_QUALITY = 1;

        private static readonly String ENCODER_PARAM_MJPEG_QUALITY = "MJPEG_quality";

        public MJpegVideoEncoderParameters() :
            base(VideoCodecIds.MJPG)
        {
            Quality = DEFAULT_QUALITY;
        }

        public override byte MaxVideoEncodersNumber
        {
            get
            {
                return MJPEG_MAX_PARALLEL_ENCODERS;
            }
        }

        public uint Quality
        {
            get
            {
                return GetSpecificParameter(ENCODER_PARAM_MJPEG_QUALITY, DEFAULT_QUALITY);
            }

            set
            {
                SetSpecificParameter(ENCODER_PARAM_MJPEG_QUALITY, value);
            }
        }

        public override IEnumerable<PixelFormats> SupportedVideoEncoderOutputPixelFormats
        {
            get
            {
                return new PixelFormats[] { PixelFormats.None, PixelFormats.YUVJ420p, PixelFormats.YUVJ422p, PixelFormats.YUVJ444p };
            }
        }

        public static bool operator ==(MJpegVideoEncoderParameters a, MJpegVideoEncoderParameters b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return (VideoEncoderParameters)a == (VideoEncoderParameters)b && a.Quality == b.Quality;
        }

        public static bool operator !=(MJpegVideoEncoderParameters a, MJpegVideoEncoderParameters b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }

            return this == (obj as MJpegVideoEncoderParameters);
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), Quality);
        }
    }
}
