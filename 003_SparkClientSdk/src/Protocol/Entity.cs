/*
 * Base class for client-side entities, holding their identity (Uid, ParentUid, ClientUid, name,
 * type), connection state and the owning client. An entity either starts empty or is initialized
 * with a client and, optionally, an entity reference whose name, target Uid and target type it
 * copies. Connection changes raise the entity's own event and are then forwarded to the client.
 * Disposal drops the client and stops further connection-state changes.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Collections.Generic;

    using Spark.Client.Sdk.Extensions;

    internal abstract class Entity : IEntity, IDisposable
    {
        /// <summary>
        /// Null until InternalInitialize runs and again after Dispose; FireOnIsConnectedChanged
        /// skips forwarding while it is null.
        /// </summary>
        internal SparkProtocolClientSdk client;

        protected EntityReference entityReference;

        protected string name;

        private bool isConnected;

        private bool disposed;

        protected Entity()
        {
            this.client = null;
            this.entityReference = null;
            this.name = string.Empty;

            this.Uid = Guid.Empty;
            this.ParentUid = Guid.Empty;
            this.ClientUid = Guid.Empty;

            this.isConnected = false;

            this.disposed = false;
        }

        /// <summary>
        /// client must not be null: ClientUid is read from it here, and SetEntityReference reads it
        /// again when a reference is given.
        /// </summary>
        protected void InternalInitialize(SparkProtocolClientSdk client, EntityReference entityReference)
        {
            this.client = client;

            this.name = string.Empty;
            this.Uid = Guid.Empty;
            this.ParentUid = Guid.Empty;
            this.ClientUid = this.client.ClientUid;

            this.SetEntityReference(entityReference);
        }

        public Guid Uid { get; protected set; }

        public Guid ParentUid { get; protected set; }

        public Guid ClientUid { get; protected set; }

        public IClientSdk Client
        {
            get { return this.client; }
        }

        public abstract string Name { get; set; }

        public virtual string DisplayName
        {
            get { return this.Name; }
        }

        public bool IsConnected
        {
            get { return this.isConnected; }
        }

        public abstract string Type { get; protected set; }

        public abstract IEnumerable<IEntity> Entities { get; }

        public bool IsCreatedFromEntityReference
        {
            get { return this.entityReference != null; }
        }

        /// <summary>
        /// Returns false when either type is null, empty or whitespace; otherwise compares ignoring
        /// case, so "Disk" matches "disk".
        /// </summary>
        public bool Is(string type)
        {
            if (string.IsNullOrWhiteSpace(type) || string.IsNullOrWhiteSpace(this.Type))
                return false;

            return this.Type.Equals(type, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The event fires only on a real change and only before disposal; setting the same value
        /// again, or any value after Dispose, does nothing.
        /// </summary>
        internal virtual void SetConnectionStatus(bool isConnected)
        {
            if (this.isConnected != isConnected && !this.disposed)
            {
                this.isConnected = isConnected;
                this.FireOnIsConnectedChanged(new EntityEventArgs(this));
            }
        }

        /// <summary>
        /// A null reference only clears the field; the name, Uid and type already held are left
        /// unchanged.
        /// </summary>
        internal virtual void SetEntityReference(EntityReference entityReference)
        {
            this.entityReference = entityReference;

            if (this.entityReference != null)
            {
                this.name = this.entityReference.Name;
                this.Uid = this.entityReference.TargetUid;
                this.ParentUid = Guid.Empty;
                this.ClientUid = this.client.ClientUid;
                this.Type = this.entityReference.TargetType;
            }
        }

        /// <summary>
        /// Values are read only when the reference's Values is actually a Dictionary&lt;string,
        /// string&gt;; any other collection type, a missing key or any exception gives
        /// defaultValue.
        /// </summary>
        internal string GetEntityReferenceValue(string name, string defaultValue)
        {
            if (this.entityReference != null)
            {
                try
                {
                    var dictionary = this.entityReference.Values as Dictionary<string, string>;
                    if (dictionary != null && dictionary.ContainsKey(name))
                        return dictionary[name];

                    return defaultValue;
                }
                catch(Exception)
                {}
            }
            return defaultValue;
        }

        /// <summary>
        /// Uses the member name of the given property expression as the key, so a property named
        /// Port looks up "Port".
        /// </summary>
        internal string GetEntityReferenceValue<T>(System.Linq.Expressions.Expression<Func<T>> property, string defaultValue)
        {
            return this.GetEntityReferenceValue(property.GetMemberName(), defaultValue);
        }

        #region OnIsConnected

        public event EntityEventHandler OnIsConnectedChanged;

        /// <summary>
        /// The entity's own handlers run first, then the change is passed to the client so it can
        /// raise its client-wide notification.
        /// </summary>
        internal void FireOnIsConnectedChanged(EntityEventArgs e)
        {
            var handler = this.OnIsConnectedChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            var client = this.client;
            if (client != null)
            {
                client.FireOnEntityIsConnectedChanged(e);
            }
        }

        #endregion

        /// <summary>
        /// Only the first call has an effect; clearing client here is what stops later events from
        /// reaching it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.client = null;
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }
    }
}
