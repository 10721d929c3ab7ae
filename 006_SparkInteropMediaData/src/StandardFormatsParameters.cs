/*
 * Serializable abstract base for standard container formats. It passes the format type straight to
 * FormatParameters and reports one fixed set of video encoder codecs.
 */
using System;
using System.Collections.Generic;

namespace Spark.Interop.MediaData
{
    [Serializable()]
    public abstract class StandardFormatsParameters : FormatParameters
    {
        #region Construction

        protected StandardFormatsParameters(FormatsType formatType)
            : base(formatType)
        {
        }

        #endregion

        #region Supported codecs

        public override IEnumerable<VideoCodecIds> SupportedVideoEncoderCodecIds
        {
            get
            {
                // Builds a new five-element array on every read, so NONE, Undefined, Unknown,
                // DAVID2 and VideoRaw are never reported as supported.
                return new[] {VideoCodecIds.COPY,
                              VideoCodecIds.H264,
                              VideoCodecIds.H265,
                              VideoCodecIds.MJPG,
                              VideoCodecIds.MPEG4
                             };
            }
        }


        #endregion
    }
}
