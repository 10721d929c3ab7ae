/*
 * An analytics stream on an edge device that sits under a video input in the resource tree. The
 * related device and video input are derived from that parent rather than stored. Cloning copies
 * Description on top of the base properties. The best archive is chosen by counting the parent
 * video input's enabled recorded streams per archive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;


namespace Spark.Client.Sdk.Export
{
    [ResourceType("analyticsstreamedge")]
    internal class AnalyticsStreamOnEdge:AnalyticsStream, IAnalyticsStreamOnEdge
    {
        
        public AnalyticsStreamOnEdge(ResourcesFactory resourcesFactory, PlayersFactory playersFactory)
            : base(resourcesFactory, playersFactory)
        {
            // Starting with an empty array means enumerating AnalyticTypes never meets null. Only
            // this class can replace it.
            AnalyticTypes = new AnalyticsStreamOnEdgeType[0];
        }

        internal override void CopyPropertiesFrom(IEntity originalEntity)
        {
            var originalAnalyticsStream = originalEntity as IAnalyticsStreamOnEdge;
            // A wrong entity type is rejected before anything is copied, so a failed call leaves
            // this stream unchanged.
            if (originalAnalyticsStream == null)
            {
                throw new ArgumentException("Cannot initialize analyticsstreamedge from entity if the entity is not an IAnalyticsStreamOnEdge.");
            }
            base.CopyPropertiesFrom(originalEntity);
            Description = originalAnalyticsStream.Description;
        }

        public string Description
        {
            get { return this.GetElementValue(() => Description, string.Empty); }
            set { this.SetElementValue(() => Description, value); }
        }

        public IVideoInput ParentVideoInput
        {
            // Null whenever the parent is missing or is not a VideoInput. The Related* members
            // below depend on this.
            get { return this.Parent as VideoInput; }
        }

        public override Guid RelatedDeviceUid
        {
            get
            {
                var videoInput = ParentVideoInput;
                // Guid.Empty stands for "no device" when there is no video input parent.
                return videoInput == null ? Guid.Empty : videoInput.ParentUid;
            }
        }
       
        public override IDevice RelatedDevice
        {
            get
            {
                var videoInput = ParentVideoInput;
                return videoInput == null ? null : videoInput.ParentDevice;
            }
        }
        
        /// <summary>
        /// This returns the stream's own ParentUid directly, without checking that the parent is a
        /// video input.
        /// </summary>
        public override Guid RelatedVideoInputUid { get { return ParentUid; } }
        public override IVideoInput RelatedVideoInput
        {
            get { return this.ParentVideoInput; }
        }

        #region Extensions on Edge

        public IEnumerable<IAnalyticsStreamOnEdgeType> AnalyticTypes { get; private set; }

        #endregion

        public override Guid FindBestRecordedStreamsArchiveUid()
        {
            if (ParentVideoInput == null) return Guid.Empty;
            // Only enabled streams with a non-empty archive are counted. The result is one
            // (archive, count) pair per archive, in the order each archive first appears.
            var recordedStreamsByArchiveGuid = ParentVideoInput.RecordedStreams
                                                    .Where(rs => rs.Enabled && rs.ArchiveUid != Guid.Empty)
                                                    .GroupBy(rs => rs.ArchiveUid)
                                                    .Select(elem => Tuple.Create(elem.Key, elem.Count()));
            var archiveUid = Guid.Empty;
            var mostUsedArchiveCount = 0;
            recordedStreamsByArchiveGuid.ForEach(it => 
            {
                // The strict comparison keeps the earlier archive on a tie. Example: streams on A,
                // B, B, A give A=2 and B=2, so A wins. With A, B, B, B gives B=3. If no stream
                // qualifies, the result stays Guid.Empty.
                if (it.Item2 > mostUsedArchiveCount)
                {
                    mostUsedArchiveCount = it.Item2;
                    archiveUid = it.Item1;
                }
            });
            
            return archiveUid;
        }


    }
}
