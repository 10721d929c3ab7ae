/*
 * Live encoder carrying a protocol name, empty by default, and the Guids of the recorded encoders
 * linked to it, which start as an empty list.
 */
using System;
using System.Collections.Generic;

namespace Spark.DAL.ObjectModel
{
    public class SparkProtocolLiveMediaSourceEncoder : MediaSourceEncoder
    {
        public SparkProtocolLiveMediaSourceEncoder()
        {
            Protocol = String.Empty;
            RecordedEncoderIds = new List<Guid>();
        }

        public string Protocol { get; set; }

        public List<Guid> RecordedEncoderIds { get; set; }
    }
}
