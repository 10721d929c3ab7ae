using log4net;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("ibsystem")]
    internal class CIASIBSystem : Resource, ICIASIBSystem
    {
        public CIASIBSystem(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
            this.ConnectionType = CIASConnectionType.client;
        }

        #region ICIASIBSystem Members

        [ElementName("connectiontype")]
        public CIASConnectionType ConnectionType
        {
            get
            {
                return GetElementValue(() => ConnectionType, CIASConnectionType.client.ToString()).ToSdkCIASConnectionType();
            }
            set
            {
                SetElementValue(() => ConnectionType, value.ToSdkString().ToUpper());
            }
        }

        public IEnumerable<ICIASGroup> CIASGroups { get { return GetResources<CIASGroup>(); } }

        /// <summary>
        /// Gets the ibsystem element '<c>ip</c>' that indicates the IP of the IBsystem.
        /// </summary>
        [ElementName("ip")]
        public CIASIP Ip { get { return GetComplexElement(() => Ip); } }
        ICIASIP ICIASIBSystem.Ip { get { return Ip; } }

        /// <summary>
        /// Gets ibsystem element '<c>connected</c>' attribute that indicates whether the IBSystem server is connected to Spark server.
        /// </summary>
        [ElementName("connected")]
        public Boolean IsIBSystemConnected { get { return GetBooleanStatusValue(() => IsIBSystemConnected, false); } }

        [ElementName("backupmode")]
        public Boolean BackupMode { get { return GetBooleanStatusValue(() => BackupMode, false); } }

        [ElementName("islicensed")]
        public Boolean IsLicensed { get { return GetBooleanStatusValue(() => IsLicensed, false); } }

        /// <summary>
        /// Event that reports that status '<see cref="IsIBSystemConnected"/>' has changed.
        /// </summary>
        public event BooleanStatusEventHandler OnIsIBSystemConnectedChanged;

        /// <summary>
        /// Event that reports that status '<see cref="BackupMode"/>' has changed.
        /// </summary>
        public event BooleanStatusEventHandler OnBackupModeStatusChanged;

        /// <summary>
        /// Event that reports that status '<see cref="IsLicensed"/>' has changed.
        /// </summary>
        public event BooleanStatusEventHandler OnLicensedStatusChanged;

        #endregion

        #region Internal Resource Methods

        /// <summary>
        /// Method that fires the status changed events.
        /// </summary>
        /// <param name="e">Instance <see cref="StatusEventArgs"/></param>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsIBSystemConnected))
            {
                if (OnIsIBSystemConnectedChanged != null)
                    OnIsIBSystemConnectedChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => BackupMode))
            {
                if (OnBackupModeStatusChanged != null)
                    OnBackupModeStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsLicensed))
            {
                if (OnLicensedStatusChanged != null)
                    OnLicensedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            base.FireOnStatusChanged(e);
        }

        #endregion
    }
}
