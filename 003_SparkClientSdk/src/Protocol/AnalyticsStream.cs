/*
 * Base for analytics streams bound to a video input, adding a read-only "id" element to the live
 * stream behaviour; derived types decide how the related input and the best recorded archive are
 * found.
 */
using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    internal abstract class AnalyticsStream : LiveStream, IAnalyticsStream
    {
        [ElementName("id")]
        public string Id
        {
            // Read-only here; an absent id element yields an empty string.
            get { return GetElementValue(() => Id, string.Empty); }
        }

        /// <summary>
        /// Returns the id of the related video input
        /// </summary>
        public abstract Guid RelatedVideoInputUid { get; }

        /// <summary>
        /// Returns the related video input if it exists in the client state.<br />
        /// Can return null
        /// </summary>
        public abstract IVideoInput RelatedVideoInput { get; }

        /// <summary>
        /// Returns the entity uid of the best recorded analytics stream
        /// </summary>
        public abstract Guid FindBestRecordedStreamsArchiveUid();

        /// <summary>
        /// Passes both factories through to LiveStream unchanged.
        /// </summary>
        protected AnalyticsStream(
            ResourcesFactory resourcesFactory,
            PlayersFactory playersFactory)
            : base(
                resourcesFactory,
                playersFactory)
        {
        }
    }
}
