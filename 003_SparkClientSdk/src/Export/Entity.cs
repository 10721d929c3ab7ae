/*
 * Gives exported entities a common base that keeps their data in an XML element and holds the
 * export client that loaded them. The uid, parent and name properties are read and written through
 * GetElementValue and SetElementValue, each keyed by an expression naming the property itself, and
 * Guid values pass through the Sdk string helpers. InternalInitialize must run before
 * CopyPropertiesFrom, which throws unless both the XML element and the client are set. Connection
 * changes go from SetConnectionStatus to this entity's event and then to the client, and Dispose
 * clears the client reference once.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    internal abstract class Entity : XmlEntity, IEntity
    {
        protected ExportClientSdk client;
        bool isConnected;
        bool disposed;

        public abstract string Type { get; }

        public abstract System.Collections.Generic.IEnumerable<IEntity> Entities { get; }

        protected Entity()
        {
            this.client = null;
            this.isConnected = false;
            this.disposed = false;
        }

        /// <summary>
        /// The XML element is attached first through the base overload and the client second;
        /// CopyPropertiesFrom needs both, so derived types must call this before copying.
        /// </summary>
        protected void InternalInitialize(ExportClientSdk client, XmlElement xmlElement)
        {
            InternalInitialize(xmlElement);
            this.client = client;
        }

        internal virtual void CopyFrom(IEntity originalEntity)
        {
            CopyPropertiesFrom(originalEntity);
        }

        /// <summary>
        /// Copies only Uid, ParentUid and Name, each written into this entity's own XML element
        /// through its setters; a null source throws ArgumentNullException before the
        /// initialization check runs.
        /// </summary>
        internal virtual void CopyPropertiesFrom(IEntity originalEntity)
        {
            if (originalEntity == null)
            {
                throw new ArgumentNullException("originalEntity");
            }

            if (this.xmlElement == null || this.client == null)
            {
                throw new InvalidOperationException("Cannot initialize entity fromm another one if the " +
                    "current one was not initializ3ed with client and xml element.");
            }

            this.Uid = originalEntity.Uid;
            this.ParentUid = originalEntity.ParentUid;
            this.Name = originalEntity.Name;
        }

        [ElementName("uid")]
        public virtual Guid Uid
        {
            get
            {
                return GetElementValue<Guid>(() => this.Uid).ToSdkGuid();
            }
            internal set
            {
                SetElementValue<Guid>(() => this.Uid, value.ToSdkString());
            }
        }

        [ElementName("parent")]
        public virtual Guid ParentUid
        {
            get
            {
                return GetElementValue<Guid>(() => this.ParentUid).ToSdkGuid();
            }
            internal set
            {
                SetElementValue<Guid>(() => this.ParentUid, value.ToSdkString());
            }
        }

        /// <summary>
        /// Guid.Empty when no client is attached, that is before InternalInitialize or after
        /// Dispose.
        /// </summary>
        public virtual Guid ClientUid
        {
            get
            {
                if (this.client == null)
                {
                    return Guid.Empty;
                }

                return this.client.ClientUid;
            }
        }

        public IClientSdk Client
        {
            get
            {
                return this.client;
            }
        }

        [ElementName("name")]
        public virtual string Name
        {
            get
            {
                return GetElementValue<string>(() => this.Name);
            }
            set
            {
                SetElementValue<string>(() => this.Name, value);
            }
        }

        public virtual string DisplayName
        {
            get
            {
                return this.Name;
            }
        }

        public bool IsConnected
        {
            get
            {
                return this.isConnected;
            }
        }

        public bool IsCreatedFromEntityReference
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false if either the argument or this entity's Type is null, empty or whitespace;
        /// otherwise compares case-insensitively under the invariant culture, so Type "event"
        /// matches Is("EVENT") but not Is("events").
        /// </summary>
        public bool Is(string type)
        {
            if (string.IsNullOrWhiteSpace(type) || string.IsNullOrWhiteSpace(this.Type))
            {
                return false;
            }

            return this.Type.Equals(type, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// The event fires only on a real change: calling with true twice raises it once, and the
        /// second call leaves the state untouched.
        /// </summary>
        internal virtual void SetConnectionStatus(bool isConnected)
        {
            if (this.isConnected != isConnected)
            {
                this.isConnected = isConnected;
                FireOnIsConnectedChanged(new EntityEventArgs(this));
            }
        }

        public event EntityEventHandler OnIsConnectedChanged;

        /// <summary>
        /// Listeners on this entity are notified first; then the same arguments are passed to the
        /// client's FireOnEntityIsConnectedChanged.
        /// </summary>
        internal void FireOnIsConnectedChanged(EntityEventArgs e)
        {
            if (this.OnIsConnectedChanged != null)
            {
                this.OnIsConnectedChanged(this, e);
            }

            this.client.FireOnEntityIsConnectedChanged(e);
        }

        /// <summary>
        /// The disposed flag makes repeated calls harmless, because only the first clears the
        /// client reference; the disposing argument is not consulted.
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
            Dispose(true);
        }
    }
}
