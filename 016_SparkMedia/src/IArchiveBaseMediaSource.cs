using System;
using Stream = Spark.Sdk.Cameras.Streams.Archive.Stream;

namespace Spark.Media
{
    /// <summary>
    /// A media source over a recordings archive: the recordings of its streams (by stream id), in a time span,
    /// and the first or last ones.
    /// </summary>
    public interface IArchiveBaseMediaSource : IBaseMediaSource
    {
        Stream[] GetArchive();
        Stream GetArchive(string id);
        Stream[] GetArchive(DateTime? startTime, DateTime? stopTime);
        Stream GetArchive(string id, DateTime? startTime, DateTime? stopTime);
        Stream[] GetArchiveFirst(uint fn);
        Stream GetArchiveFirst(string id, uint fn);
        Stream[] GetArchiveFirst(DateTime? startTime, DateTime? stopTime, uint fn);
        Stream GetArchiveFirst(string id, DateTime? startTime, DateTime? stopTime, uint fn);
        Stream[] GetArchiveLast(uint ln);
        Stream GetArchiveLast(string id, uint ln);
        Stream[] GetArchiveLast(DateTime? startTime, DateTime? stopTime, uint ln);
        Stream GetArchiveLast(string id, DateTime? startTime, DateTime? stopTime, uint ln);
    }
}
