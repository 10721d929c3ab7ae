/*
 * Models an intrusion-panel system behind the CIAS bridge: its connection type and endpoint, its
 * groups, and three server-reported flags for connection, backup mode and licensing. The
 * constructor sets the connection type to client before any caller-supplied value can be applied.
 * FireOnStatusChanged turns each flag change into its own typed event.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("ibsystem")]
    internal class CIASIBSystem : Resource, ICIASIBSystem
    {
        #region Constructors

        public CIASIBSystem(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
            // This goes through the element setter, so a new system stores the upper-cased client
            // value even if the caller never sets a connection type.
            ConnectionType = CIASConnectionType.client;
        }

        #endregion

        #region Elements

        [ElementName("connectiontype")]
        public CIASConnectionType ConnectionType
        {
            // The setter stores the text upper-cased, but the fallback for a missing element is
            // the enum name unchanged. Both forms are turned back into the enum by
            // ToSdkCIASConnectionType.
            get { return GetElementValue(() => ConnectionType, CIASConnectionType.client.ToString()).ToSdkCIASConnectionType(); }
            set { SetElementValue(() => ConnectionType, value.ToSdkString().ToUpper()); }
        }

        #endregion

        #region Resources

        public IEnumerable<ICIASGroup> CIASGroups
        {
            get
            {
                return GetResources<CIASGroup>();
            }
        }
        #endregion

        #region Status Elements

        [ElementName("ip")]
        public CIASIP Ip
        {
            get { return GetComplexElement(() => Ip); }
        }

        ICIASIP ICIASIBSystem.Ip
        {
            get { return this.Ip; }
        }

        [ElementName("connected")]
        public bool IsIBSystemConnected
        {
            get { return GetBooleanStatusValue(() => IsIBSystemConnected); }
        }

        [ElementName("backupmode")]
        public bool BackupMode
        {
            get { return GetBooleanStatusValue(() => BackupMode); }
        }

        [ElementName("islicensed")]
        public bool IsLicensed
        {
            get { return GetBooleanStatusValue(() => IsLicensed); }
        }

        #endregion

        #region StatusChanged Handling

        public event BooleanStatusEventHandler OnIsIBSystemConnectedChanged;
        public event BooleanStatusEventHandler OnBackupModeStatusChanged;
        public event BooleanStatusEventHandler OnLicensedStatusChanged;

        /// <summary>
        /// Each flag change raises at most one typed event, chosen in the else-if order: connected,
        /// backup mode, licensed. The base handler is called afterwards for every status change.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsIBSystemConnected))
                OnIsIBSystemConnectedChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            else if (e.Status.IsNamed(() => BackupMode))
                OnBackupModeStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            else if (e.Status.IsNamed(() => IsLicensed))
                OnLicensedStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            base.FireOnStatusChanged(e);
        }

        #endregion

    }
}
