/*
 * Represents a server-side recording archive on the client. It lists and creates the archive's
 * volumes, reads the enabled status, raises an event when that status changes, and sends
 * data-erase requests. Status values and child volumes come from the Resource base. Erase requests
 * go through PacketsManager and carry the archive's Uid together with the client and module
 * identifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Protocol.Interop.Packets.Recording;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("archive")]
    internal class Archive : Resource, IArchive
    {
        #region Constructors

        public Archive(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region Resources

        public IEnumerable<IVolume> Volumes
        {
            get { return GetResources<Volume>(); }
        }

        #endregion

        #region Resource Methods

        public IVolume CreateVolume()
        {
            return CreateResource<Volume>();
        }

        #endregion

        #region Status Elements

        [ElementName("enabled")]
        public bool IsEnabled
        {
            get { return GetBooleanStatusValue(() => IsEnabled); }
        }

        #endregion

        #region StatusChanged Handling

        public event BooleanStatusEventHandler OnEnabledStatusChanged;

        /// <summary>
        /// Raises the typed event only when the changed status is the enabled element. The base is
        /// then always called, so its general handlers still run.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsEnabled))
                OnEnabledStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());

            base.FireOnStatusChanged(e);
        }

        #endregion

        public IEnumerable<IDevice> FindRelatedDevices()
        {
            return client.FindArchiveDevices(this);
        }

        /// <summary>
        /// One lambda builds the packet and a second maps the reply. A null answer becomes NoAnswer
        /// carrying the command that was sent; otherwise FromAnswer translates the answer's Result.
        /// </summary>
        public Task<ArchiveDataEraseResult> DataErase(List<Guid> recordedStreamsGuid, DateTime startime, DateTime stoptime)
        {
            return PacketsManager.SendPacket(client, () => new ArchiveDataErase(Uid, recordedStreamsGuid, startime, stoptime, ClientUid, ModuleUid),
                                      result => result.PacketAnswer == null
                                                    ? ArchiveDataEraseResult.NoAnswer(result.CommandSent)
                                                    : ArchiveDataEraseResult.FromAnswer(result.PacketAnswer.Result));
        }
    }
}
