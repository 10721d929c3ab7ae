/*
 * Base of the exported analytics streams bound to a video input: the read-only "id" element on top
 * of the live stream; derived types find the related input and the best recorded archive.
 */
using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    internal abstract class AnalyticsStream : LiveStream, IAnalyticsStream
    {
        protected AnalyticsStream(ResourcesFactory resourcesFactory, PlayersFactory playersFactory)
            : base(resourcesFactory, playersFactory)
        {
        }

        [ElementName("id")]
        public string Id
        {
            get { return GetElementValue(() => Id, string.Empty); }
            internal set { SetElementValue(() => Id, value); }
        }

        public abstract Guid RelatedVideoInputUid { get; }

        public abstract IVideoInput RelatedVideoInput { get; }

        public abstract Guid FindBestRecordedStreamsArchiveUid();
    }
}
