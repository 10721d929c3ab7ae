/*
 * Describes the recorder module, which owns the archives and recorded streams.
 */
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public interface IRecorderModule : IModule
    {
        IEnumerable<IArchive> Archives { get; }
        IArchive CreateArchive(string name);

        IEnumerable<IRecordedStream> RecordedStreams { get; }
        /// <summary>
        /// The three overloads create a recorded stream with no sources, with one source Guid, or
        /// with several.
        /// </summary>
        IRecordedStream CreateRecordedStream();
        IRecordedStream CreateRecordedStream(Guid sourceStream);
        IRecordedStream CreateRecordedStream(IEnumerable<Guid> sourceStreams);
    }
}
