/*
 * Holds one source reference for a recorded stream, given as a stream Guid.
 */
using System;

namespace Spark.Client.Sdk
{
    public interface ISourceStream
    {
        Guid          StreamUid { get; set; }
    }
}
