/*
 * Gives a recorder module ways to list and create its archives and recorded streams. Creation goes
 * through the base CreateResource call, which receives a callback that fills in the new resource.
 * The three recorded-stream overloads all funnel into the one taking a sequence of source-stream
 * ids.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;
    using Spark.Client.Sdk.Protocol.Factories;

    [ModuleType("Spark.Module.Recorder")]
    internal class RecorderModule : Module, IRecorderModule
    {
        #region Constructor

        public RecorderModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region Archives

        public IEnumerable<IArchive> Archives
        {
            get
            {
                return GetResources<Archive>();
            }
        }

        public IArchive CreateArchive(string name)
        {
            return
                CreateResource<Archive>(resource =>
                    {
                        resource.Name = name;
                    });
        }

        #endregion

        #region RecordedStreams

        public IEnumerable<IRecordedStream> RecordedStreams
        {
            get
            {
                return GetResources<RecordedStream>();
            }
        }

        public IRecordedStream CreateRecordedStream()
        {
            // An empty id array makes the Any check below fail, so the stream is created with no
            // source streams.
            return CreateRecordedStream(new Guid[0]);
        }

        public IRecordedStream CreateRecordedStream(Guid sourceStream)
        {
            return CreateRecordedStream(new[] { sourceStream });
        }

        public IRecordedStream CreateRecordedStream(IEnumerable<Guid> sourceStreams)
        {
            return 
                CreateResource<RecordedStream>(recordedStream =>
                    {
                        // One CreateSourceStream call is made per id in order, duplicates
                        // included, and an empty sequence leaves the new stream with none.
                        if (sourceStreams.Any())
                        {
                            sourceStreams.ForEach(sourceUid =>
                                {
                                    recordedStream.CreateSourceStream(sourceUid);
                                });
                        }
                    });
        }

        #endregion
    }
}
