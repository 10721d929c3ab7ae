/*
 * Recorded encoder that points back to its live encoder by Id, which stays Guid.Empty until one is
 * assigned.
 */
using System;

namespace Spark.DAL.ObjectModel
{
    public class SparkProtocolRecordedMediaSourceEncoder : MediaSourceEncoder
    {
        public SparkProtocolRecordedMediaSourceEncoder()
        {
            LiveEncoderId = Guid.Empty;
        }

        public Guid LiveEncoderId { get; set; }
    }
}
