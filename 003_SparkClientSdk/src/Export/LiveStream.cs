/*
 * Base of the exported live streams (video and analytics streams): the related device, the "live"
 * privilege and the recorded streams that record this stream, all read from the package. An
 * exported package holds no live source, so no live player can be created from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Players;

namespace Spark.Client.Sdk.Export
{
    internal abstract class LiveStream : Stream, ILiveStream
    {
        protected LiveStream(ResourcesFactory resourcesFactory, PlayersFactory playersFactory)
            : base(resourcesFactory, playersFactory)
        {
        }

        public abstract Guid RelatedDeviceUid { get; }

        public abstract IDevice RelatedDevice { get; }

        public override string DisplayName
        {
            get
            {
                IDevice device = RelatedDevice;
                if (device != null && !Name.StartsWith(string.Format("{0} -", device.Name), StringComparison.InvariantCultureIgnoreCase))
                {
                    return string.Format("{0} - {1}", device.Name, Name);
                }

                return base.DisplayName;
            }
        }

        [ElementName("live")]
        public bool IsLivePrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsLivePrivilegeAcquired); }
        }

        public event PrivilegeChangedEventHandler OnLivePrivilegeChanged;

        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => IsLivePrivilegeAcquired))
            {
                OnLivePrivilegeChanged?.Invoke(this, e);
            }

            base.FireOnPrivilegeChanged(e);
        }

        public IEnumerable<IRecordedStream> RecordedStreams
        {
            get { return client.GetInnerRecordedStreamsFor(new[] { Uid }); }
        }

        public IRecordedStream SelectBestRecordedStream()
        {
            var recordedStreams = RecordedStreams.ToArray();
            return recordedStreams.FirstOrDefault(rs => rs.Node != null && rs.Node.Uid == NodeUid) ?? recordedStreams.FirstOrDefault();
        }

        public ILivePlayer CreateLivePlayer(LivePlayerParameters parameters)
        {
            throw new NotSupportedException();
        }

        public void ReleasePlayer(ILivePlayer player)
        {
            throw new NotSupportedException();
        }
    }
}
