/*
 * Describes H.264 encoder settings: quality, GOP size, B-frame count, preset and constant rate
 * factor. Each setting is read and written by name through the base class's specific-parameter
 * helpers, with a default returned when the setting has no value. Only one encoder may run in
 * parallel. Equality and hash code take the base parameters plus Quality into account.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

using Spark.Utils;

namespace Spark.Interop.MediaData
{
    [global::System.Serializable]
    public class H264VideoEncoderParameters : VideoEncoderParameters
    {
        /// <summary>
        /// Returned by MaxVideoEncodersNumber, so at most one H.264 encoder is allowed to run in
        /// parallel.
        /// </summary>
        public static readonly byte H264_MAX_PARALLEL_ENCODERS = 1;
        public static readonly UInt32 DEFAULT_QUALITY = 96;
        public static readonly UInt32 DEFAULT_GOP_SIZE = 30;
        public static readonly UInt32 DEFAULT_B_FRAMES_NUMBER = 0;
        public static readonly H264Presets DEFAULT_H264PRESET = H264Presets.Medium;
        public static readonly UInt32 DEFAULT_CRF = 28;
        public static readonly UInt32 MIN_CRF = 0;
        public static readonly UInt32 MAX_CRF = 51;

        /// <summary>
        /// These names are the keys under which each setting is stored by SetSpecificParameter and
        /// read by GetSpecificParameter. Changing one changes where a setting is kept.
        /// </summary>
        private static readonly String ENCODER_PARAM_H264_QUALITY = "H264_quality";
        private static readonly String ENCODER_PARAM_H264_GOP_SIZE = "H264_gop_size";
        private static readonly String ENCODER_PARAM_H264_B_FRAMES_NUMBER = "H264_b_frames_number";
        private static readonly String ENCODER_PARAM_H264_PRESET = "H264_preset";
        private static readonly String ENCODER_PARAM_H264_CRF = "H264_crf";

        /// <summary>
        /// The constructor writes every default explicitly, so each setting has a stored value from
        /// the start instead of relying on the getters' fallbacks.
        /// </summary>
        public H264VideoEncoderParameters() :
            base(VideoCodecIds.H264)
        {
            Quality = DEFAULT_QUALITY;

            GopSize = DEFAULT_GOP_SIZE;

            BframeNumber = DEFAULT_B_FRAMES_NUMBER;

            H264Preset = DEFAULT_H264PRESET;

            Crf = DEFAULT_CRF;
        }
        /// <summary>
        /// Excluded from XML because the value is a fixed constant, not state.
        /// </summary>
        [XmlIgnore]
        public override byte MaxVideoEncodersNumber
        {
            get
            {
                return H264_MAX_PARALLEL_ENCODERS;
            }
        }

        /// <summary>
        /// The getter returns 96 whenever no quality value is stored.
        /// </summary>
        public uint Quality
        {
            get
            {
                return GetSpecificParameter(ENCODER_PARAM_H264_QUALITY, DEFAULT_QUALITY);
            }

            set
            {
                SetSpecificParameter(ENCODER_PARAM_H264_QUALITY, value);
            }
        }

        public uint GopSize
        {
            get
            {
                return GetSpecificParameter(ENCODER_PARAM_H264_GOP_SIZE, DEFAULT_GOP_SIZE);
            }

            set
            {
                SetSpecificParameter(ENCODER_PARAM_H264_GOP_SIZE, value);
            }
        }

        public uint BframeNumber
        {
            get
            {
                return GetSpecificParameter(ENCODER_PARAM_H264_B_FRAMES_NUMBER, DEFAULT_B_FRAMES_NUMBER);
            }

            set
            {
                SetSpecificParameter(ENCODER_PARAM_H264_B_FRAMES_NUMBER, value);
            }
        }

        public H264Presets H264Preset
        {
            get
            {
                return GetSpecificParameter(ENCODER_PARAM_H264_PRESET, DEFAULT_H264PRESET);
            }

            set
            {
                SetSpecificParameter(ENCODER_PARAM_H264_PRESET, value);
            }
        }

        /// <summary>
        /// Crf and ConstantRateFactor read and write the same key, so setting either one changes
        /// both. For example, setting Crf to 20 makes ConstantRateFactor return 20.
        /// </summary>
        public uint Crf
        {
            get
            {
                return GetSpecificParameter(ENCODER_PARAM_H264_CRF, DEFAULT_CRF);
            }

            set
            {
                SetSpecificParameter(ENCODER_PARAM_H264_CRF, value);
            }
        }

        public uint ConstantRateFactor
        {
            get
            {
                return GetSpecificParameter(ENCODER_PARAM_H264_CRF, DEFAULT_CRF);
            }

            set
            {
                SetSpecificParameter(ENCODER_PARAM_H264_CRF, value);
            }
        }

        public override IEnumerable<PixelFormats> SupportedVideoEncoderOutputPixelFormats
        {
            get
            {
                // A new array is built on every call. Unlike the copy encoder, None is listed
                // alongside the three planar YUV formats.
                return new PixelFormats[] { PixelFormats.None, PixelFormats.YUV420p, PixelFormats.YUV422p, PixelFormats.YUV444p };
            }
        }

        /// <summary>
        /// After the null and reference checks, the base parameters are compared through the base
        /// operator, then Quality. No other H.264 setting takes part in this comparison.
        /// </summary>
        public static bool operator ==(H264VideoEncoderParameters a, H264VideoEncoderParameters b)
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

        public static bool operator !=(H264VideoEncoderParameters a, H264VideoEncoderParameters b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }

            H264VideoEncoderParameters allParams = obj as H264VideoEncoderParameters;
            return this == allParams;
        }

        /// <summary>
        /// Uses the same inputs as == (base hash and Quality), so equal instances hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), Quality);
        }
    }
}
