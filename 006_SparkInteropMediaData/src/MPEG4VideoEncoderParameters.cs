/*
 * Describes MPEG-4 encoder settings with a single Quality value, stored by name through the base
 * class helpers. Only one parallel encoder is allowed, and the output pixel formats are the
 * full-range YUVJ variants plus None. Equality and hash code take the base parameters plus Quality
 * into account.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Spark.Utils;

namespace Spark.Interop.MediaData
{
    [Serializable]
    public class MPEG4VideoEncoderParameters : VideoEncoderParameters
    {
        public static readonly byte MPEG4_MAX_PARALLEL_ENCODERS = 1;
        public static readonly uint DEFAULT_QUALITY = 1;

        /// <summary>
        /// Key under which Quality is stored and read through the base class helpers.
        /// </summary>
        private static readonly String ENCODER_PARAM_MPEG4_QUALITY = "MPEG4_quality";

        public MPEG4VideoEncoderParameters() :
            base(VideoCodecIds.MPEG4)
        {
            // Stores the default right away, so Quality has a value even before a caller sets it.
            Quality = DEFAULT_QUALITY;
        }

        /// <summary>
        /// Returns a fixed 1, so at most one MPEG-4 encoder runs in parallel.
        /// </summary>
        public override byte MaxVideoEncodersNumber
        {
            get
            {
                return MPEG4_MAX_PARALLEL_ENCODERS;
            }
        }

        public uint Quality
        {
            get
            {
                return GetSpecificParameter(ENCODER_PARAM_MPEG4_QUALITY, DEFAULT_QUALITY);
            }

            set
            {
                SetSpecificParameter(ENCODER_PARAM_MPEG4_QUALITY, value);
            }
        }

        public override IEnumerable<PixelFormats> SupportedVideoEncoderOutputPixelFormats
        {
            get
            {
                // A new array is built on every call.
                return new PixelFormats[] { PixelFormats.None, PixelFormats.YUVJ420p, PixelFormats.YUVJ422p, PixelFormats.YUVJ444p };
            }
        }

        /// <summary>
        /// Casting to the base type selects the base class operator for the shared fields, then
        /// Quality must also match. For example, two instances with equal base fields and qualities
        /// 1 and 5 are not equal.
        /// </summary>
        public static bool operator ==(MPEG4VideoEncoderParameters a, MPEG4VideoEncoderParameters b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return (VideoEncoderParameters)a == (VideoEncoderParameters)b && a.Quality == b.Quality;
        }

        public static bool operator !=(MPEG4VideoEncoderParameters a, MPEG4VideoEncoderParameters b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }

            MPEG4VideoEncoderParameters allParams = obj as MPEG4VideoEncoderParameters;
            return this == allParams;
        }

        public override int GetHashCode()
        {
            // Combines the base hash with Quality, matching what == compares.
            return HashCodeHelper.GetHashCode(base.GetHashCode(), Quality);
        }
    }
}
