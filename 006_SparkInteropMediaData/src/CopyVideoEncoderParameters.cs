/*
 * Describes a pass-through video encoder setting. It uses the base encoder parameters under the
 * copy codec id, allows up to 16 parallel encoders and accepts every pixel format except None. Its
 * equality and hash code rest entirely on the base parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using Spark.Utils;

namespace Spark.Interop.MediaData
{
    [global::System.Serializable]
    public class CopyVideoEncoderParameters : VideoEncoderParameters
    {
        public static readonly byte COPY_MAX_PARALLEL_ENCODERS = 16;

        /// <summary>
        /// Built once when the type loads from every declared PixelFormats value except None, so a
        /// member added to that enum joins this list without further changes.
        /// </summary>
        private static readonly IEnumerable<PixelFormats> SUPPORTED_VIDEO_ENCODER_OUTPUT_PIXEL_FORMATS = Enum.GetValues(typeof(PixelFormats)).Cast<PixelFormats>().Where(pix => pix != PixelFormats.None);

        public CopyVideoEncoderParameters() :
            base(VideoCodecIds.COPY)
        {
        }

        [XmlIgnore]
        public override byte MaxVideoEncodersNumber
        {
            get
            {
                return COPY_MAX_PARALLEL_ENCODERS;
            }
        }

        public override IEnumerable<PixelFormats> SupportedVideoEncoderOutputPixelFormats
        {
            get
            {
                return SUPPORTED_VIDEO_ENCODER_OUTPUT_PIXEL_FORMATS;
            }
        }

        /// <summary>
        /// The casts in the final comparison make the compiler pick the base type's operator, so
        /// this operator does not call itself. With no fields of its own, two copy parameter sets
        /// are equal exactly when their base parameters are.
        /// </summary>
        public static bool operator ==(CopyVideoEncoderParameters a, CopyVideoEncoderParameters b)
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
            return (VideoEncoderParameters)a == (VideoEncoderParameters)b;
        }

        public static bool operator !=(CopyVideoEncoderParameters a, CopyVideoEncoderParameters b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Requiring the exact same runtime type means an instance of a derived class never
            // equals a plain copy instance, even when the base fields match.
            if ((obj == null) || (this.GetType() != obj.GetType()))
            {
                return false;
            }

            CopyVideoEncoderParameters allParams = obj as CopyVideoEncoderParameters;
            return this == allParams;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode());
        }
    }
}
