/*
 * Wraps a protocol status object and exposes its fields through the SDK status type. When the
 * wrapped object is null, it returns empty strings, Guid.Empty, Basic level or the current UTC
 * time instead. The constructor caches the type, the value and the path-derived category and
 * subcategory. UpdateValue later swaps in a new protocol object, records the previous value when
 * the value changes, and calls UpdateType to refresh the cached type. Getters that read
 * protocolStatus directly reflect the latest UpdateValue call, while Category and Subcategory keep
 * what was parsed at construction.
 */
using Spark.Client.Sdk.Protocol.Extensions;
using System;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// SDK implementation of IStatus.
    /// </summary>
    internal class Status : AbstractStatus
    {
        /// <summary>
        /// Replaced on every UpdateValue call, even with null. After that, the name, path, UIDs and
        /// other direct getters fall back to their defaults.
        /// </summary>
        internal Spark.Protocol.Interop.Common.Status protocolStatus;

        /// <summary>
        /// Creates new status, based on Spark.Protocol.Status.
        /// </summary>
        /// <param name="protocolStatus">Protocol status to create Status from.</param>
        public Status(Spark.Protocol.Interop.Common.Status protocolStatus)
        {
            this.protocolStatus = protocolStatus;

            // A null protocol status leaves the type at the enum default.
            this.type = this.protocolStatus?.Type.ToSdkStatusType() ?? default(StatusType);

            // Both fields start equal, so a new status has no earlier value distinct from its
            // current one.
            this.oldValue = this.value = this.protocolStatus != null ? this.protocolStatus.Value : string.Empty;

            string path = this.protocolStatus != null ? this.protocolStatus.Path : string.Empty;
            // Category and Subcategory are parsed only here. A later UpdateValue with a different
            // path does not re-parse them.
            this.Category = ParseCategory(path);
            this.Subcategory = ParseSubcategory(path);
        }

        /// <summary>
        /// Status type.
        /// </summary>
        public override StatusType Type
        {
            get
            {
                return type;
            }
        }
        StatusType type;

        /// <summary>
        /// UID of module, to which status is attached.
        /// </summary>
        public override Guid ModuleUid
        {
            get
            {
                return protocolStatus?.ModuleUid ?? Guid.Empty;
            }
        }

        /// <summary>
        /// UID of resource, to which status is directly attached.
        /// </summary>
        public override Guid OwnerUid
        {
            get
            {
                return protocolStatus?.OwnerUid ?? Guid.Empty;
            }
        }

        public override Guid UniqueTypeUid
        {
            get
            {
                return protocolStatus?.UniqueTypeUid ?? Guid.Empty;
            }
        }

        /// <summary>
        /// Status name.
        /// </summary>
        public override string Name
        {
            get
            {
                return protocolStatus != null ? protocolStatus.Name : string.Empty;
            }
        }

        /// <summary>
        /// Path to status.
        /// </summary>
        public override string Path
        {
            get
            {
                return protocolStatus != null ? protocolStatus.Path : string.Empty;
            }
        }

        public override StatusLevel Level
        {
            get
            {
                if(protocolStatus != null)
                {
                    switch(protocolStatus.Level)
                    {
                        case Spark.Protocol.Interop.Common.Status.StatusLevel.Basic:
                            return StatusLevel.Basic;
                        case Spark.Protocol.Interop.Common.Status.StatusLevel.Advanced:
                            return StatusLevel.Advanced;
                    }
                }
                // Reached for a null protocol status or for any protocol level other than Basic or
                // Advanced.
                return StatusLevel.Basic;
            }
        }

        /// <summary>
        /// Status description.
        /// </summary>
        public override string Description
        {
            get
            {
                return protocolStatus != null ? protocolStatus.Description : string.Empty;
            }
        }

        /// <summary>
        /// Creation timestamp.
        /// </summary>
        public override DateTime TimestampUtc
        {
            get
            {
                // Without a protocol status, each read returns the current time, so two reads can
                // differ.
                return protocolStatus?.Timestamp ?? DateTime.UtcNow;
            }
        }

        /// <summary>
        /// Sets new status value. Returns a value indicating whether status has actually been updated to a new value.
        /// </summary>
        internal bool UpdateValue(Spark.Protocol.Interop.Common.Status protocolStat)
        {
            bool updated = false;

            // When the new object is null, value and type stay as they were and the method returns
            // false.
            this.protocolStatus = protocolStat;

            if(protocolStatus != null)
            {
                // The comparison ignores case: "ON" replacing "on" counts as no change, and the
                // stored value keeps the old casing.
                var valueInvariant = string.Equals(this.value, protocolStatus.Value, StringComparison.InvariantCultureIgnoreCase);
                if(!valueInvariant)
                {
                    this.oldValue = this.value;
                    this.value = this.protocolStatus.Value;
                    updated = true;
                }
            }

            // The type is checked even when the value is unchanged, so a type-only change still
            // makes the method return true.
            updated |= this.UpdateType();

            return updated;
        }

        protected bool UpdateType()
        {
            if(protocolStatus != null)
            {
                var newType = this.protocolStatus.Type.ToSdkStatusType();

                if(this.type != newType)
                {
                    this.type = newType;
                    return true;
                }
            }

            return false;
        }

    }
}
