/*
 * Wraps either a protocol resource record (R) or an entity reference, and exposes its name,
 * enabled flag, named elements and child resources to SDK callers. After the factory builds an
 * instance, Initialize must run: it binds client, module and node, then sets the protocol
 * resource, the entity reference and the parent, in that order. Reads prefer the protocol resource
 * and fall back to the entity reference. Writes go only to the protocol resource and then ask the
 * module to recompute its pending-changes state. Child creation and removal touch both the
 * protocol resource and the client's inner-resource registry, and change events climb through
 * parents to the module.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Protocol.Interop;
using E = Spark.Protocol.Interop.Common.Element;
using R = Spark.Protocol.Interop.Common.Resource;

namespace Spark.Client.Sdk.Protocol
{
    internal class Resource : AbstractResource, IResource
    {
        Module module;
        Resource parent;
        /// <summary>
        /// Internal, so other classes in the assembly read it directly; stays null when the
        /// resource was initialized from an entity reference only.
        /// </summary>
        internal R protocolResource;
        /// <summary>
        /// Set once by Dispose; after that GetElement returns null.
        /// </summary>
        bool disposed;

        public Resource(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
            module = null;
            parent = null;
            protocolResource = null;
            disposed = false;
        }

        /// <summary>
        /// Entity-reference entry point: the protocol resource argument passed on is null, so reads
        /// fall back to the reference.
        /// </summary>
        public void Initialize(SparkProtocolClientSdk client, Module module, EntityReference entityReference, Resource parent = null)
        {
            InternalInitialize(client, entityReference, module, null, parent);
        }

        /// <summary>
        /// Protocol-resource entry point: the entity reference passed on is null, and
        /// SetProtocolResource clears any existing one.
        /// </summary>
        public void Initialize(SparkProtocolClientSdk client, Module module, R protocolResource, Resource parent = null)
        {
            InternalInitialize(client, null, module, protocolResource, parent);
        }

        /// <summary>
        /// Order matters: the base call sets client, which SetProtocolResource reads for ClientUid;
        /// module must be assigned before SetProtocolResource reads module.Uid; SetParent runs last
        /// because it registers this resource with its parent under a Uid that SetProtocolResource
        /// has just set. module is dereferenced at once, so it must not be null.
        /// </summary>
        protected virtual void InternalInitialize(SparkProtocolClientSdk client, EntityReference entityReference, Module module, R protocolResource, Resource parent = null)
        {
            InternalInitialize(client, entityReference);

            node = module.Node as Node;
            NodeUid = module.NodeUid;
            this.module = module;

            SetProtocolResource(protocolResource);
            SetEntityReference(entityReference);
            SetParent(parent);
        }

        /// <summary>
        /// Prefers the protocol name, then the entity reference name, and keeps the field name as a
        /// cache. For example, a protocol name of "Door 1" with cached "Door" updates the cache and
        /// returns "Door 1"; a blank or whitespace source name returns the cached value instead.
        /// </summary>
        public override string Name
        {
            get
            {
                var name = string.Empty;

                if (this.protocolResource != null) {
                    name = this.protocolResource.Name;

                } else if (this.entityReference != null) {
                    name = this.entityReference.Name;
                }

                if (string.IsNullOrWhiteSpace(name)) {
                    name = this.name;

                } else if (name != this.name) {
                    this.name = name;
                }

                return name;
            }
            // Ignored when only an entity reference backs the resource, so the name cannot be
            // changed in that state.
            set
            {
                if (this.protocolResource != null) {
                    this.name = value;
                    this.protocolResource.Name = value;
                    UpdateModuleHasChanges();
                }
            }
        }

        public override IEnumerable<IEntity> Entities
        {
            get { return Resources; }
        }

        /// <summary>
        /// Reads false and ignores writes when there is no protocol resource.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return protocolResource != null ? protocolResource.Enabled : false;
            }
            set
            {
                if (protocolResource != null) {
                    protocolResource.Enabled = value;
                    UpdateModuleHasChanges();
                }
            }
        }

        /// <summary>
        /// These three flags ask the module's protocol module about this Uid; each is false when
        /// module or protocol module is null.
        /// </summary>
        public bool IsLocallyCreated
        {
            get
            {
                return module != null && module.protocolModule != null
                    && module.protocolModule.IsResourceCreated(this.Uid);
            }
        }

        public bool IsLocallyChanged
        {
            get
            {
                return module != null && module.protocolModule != null
                    && module.protocolModule.IsResourceChanged(this.Uid);
            }
        }

        /// <summary>
        /// Walks up the parent chain recursively, so a resource counts as removed as soon as any
        /// ancestor is.
        /// </summary>
        public bool IsLocallyRemoved
        {
            get
            {
                if (Parent != null && Parent.IsLocallyRemoved) {
                    return true;
                }

                return module != null && module.protocolModule != null
                    && module.protocolModule.IsResourceDeleted(this.Uid);
            }
        }

        public override string Type { get; protected set; }

        public IResource Parent { get { return parent; } }

        public IModule Module { get { return module; } }

        public Guid ModuleUid { get; protected set; }

        /// <summary>
        /// Returns a materialized array, so later element changes do not alter a result already
        /// handed out; empty when neither backing source is set.
        /// </summary>
        public IEnumerable<string> ElementNames
        {
            get
            {
                if (protocolResource != null) {
                    return protocolResource.Elements.Select(e => e.Name).ToArray();
                }

                if (entityReference != null) {
                    return entityReference.Values.Select(kvp => kvp.Key).ToArray();
                }

                return new string[] { };
            }
        }

        public bool HasElement(string name)
        {
            if (protocolResource != null) {
                return protocolResource.GetElement(name) != null;
            }

            return entityReference != null ? entityReference.Values.Any(kvp => kvp.Key == name) : false;
        }

        /// <summary>
        /// With a protocol resource, a missing element yields defaultValue and the entity reference
        /// is not consulted. On the reference path a null default is passed on as an empty string,
        /// but if the lookup still returns null the original defaultValue, possibly null, is
        /// returned.
        /// </summary>
        public string GetElementValue(string name, string defaultValue)
        {
            if (protocolResource != null) {
                var element = protocolResource.GetElement(name);
                if (element != null) {
                    return element.Value;
                }

            } else if (entityReference != null) {
                var referenceValue = GetEntityReferenceValue(name, defaultValue == null ? string.Empty : defaultValue);
                if (referenceValue != null) {
                    return referenceValue;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// Returns true only when the element exists, is writable and the value really differs;
        /// entity-reference-backed resources always get false. For password elements the Encryption
        /// field is reset to empty together with the new value.
        /// </summary>
        public bool SetElementValue(string name, string value)
        {
            if (protocolResource != null) {
                var element = protocolResource.GetElement(name);
                if (element != null && !element.ReadOnly && !Equals(element.Value, value)) {
                    element.Value = value;
                    if (element.Type == E.ElementType.PASSWORD) {
                        element.Encryption = string.Empty;
                    }
                    module.UpdateHasChanges();
                    return true;
                }
            }

            return false;
        }

        protected E GetElement(string name)
        {
            if (disposed) {
                return null;
            }

            if (protocolResource != null) {
                return protocolResource.GetElement(name);
            }

            return null;
        }

        /// <summary>
        /// These overloads take the element name from the lambda via GetMemberName, so a property
        /// getter can pass itself as () =&gt; Property.
        /// </summary>
        protected E GetElement<T>(System.Linq.Expressions.Expression<Func<T>> property)
        {
            return GetElement(property.GetMemberName());
        }

        protected string GetElementValue<T>(System.Linq.Expressions.Expression<Func<T>> property, string defaultValue = "")
        {
            return GetElementValue(property.GetMemberName(), defaultValue);
        }

        /// <summary>
        /// The callback runs whenever SetElementValue returns false, which includes read-only
        /// elements and unchanged values, not only a missing name.
        /// </summary>
        protected void SetElementValue<T>(System.Linq.Expressions.Expression<Func<T>> property, string value,
            Action<string> onElementNameNotFoundAction = null)
        {
            string name = property.GetMemberName();
            if (!SetElementValue(name, value) && onElementNameNotFoundAction != null) {
                onElementNameNotFoundAction(name);
            }
        }

        /// <summary>
        /// Three outcomes: a wrapper bound to the protocol element; for reference-backed resources
        /// a wrapper with only Resource set and no ProtocolElement; otherwise null, including after
        /// Dispose.
        /// </summary>
        protected TComplexElement GetComplexElement<TComplexElement>(string name) where TComplexElement : ComplexElement, new()
        {
            var element = GetElement(name);
            if (element != null) {
                var complexElement = new TComplexElement();
                complexElement.Resource = this;
                complexElement.ProtocolElement = element;
                return complexElement;

            } else if (entityReference != null) {
                var complexElement = new TComplexElement();
                complexElement.Resource = this;
                return complexElement;
            }

            return null;
        }

        protected TComplexElement GetComplexElement<TComplexElement>(System.Linq.Expressions.Expression<Func<TComplexElement>> property) where TComplexElement : ComplexElement, new()
        {
            return GetComplexElement<TComplexElement>(property.GetMemberName());
        }

        /// <summary>
        /// Creates the protocol child first, then the SDK wrapper through the factory. A wrapper of
        /// the wrong type, or one the client refuses to register, causes the new protocol child to
        /// be deleted (and a refused wrapper released to the factory), so no half-created child is
        /// left. The interceptor runs before registration; on success the child is marked as
        /// created, refreshed, announced with the local flag true, given the module's connection
        /// status, and the module's change state is recomputed.
        /// </summary>
        protected override TResource CreateResource<TResource>(string type, Action<TResource> resourceInterceptor)
        {
            if (protocolResource != null) {
                var innerPResource = protocolResource.CreateResource(type);
                if (innerPResource == null) {
                    return null;
                }

                var innerResource = resourcesFactory.Create(client, module, innerPResource, this) as TResource;

                if (innerResource != null) {
                    if (resourceInterceptor != null) {
                        resourceInterceptor(innerResource);
                    }

                    if (client.AddInnerResource(innerResource as Resource)) {
                        client.AddInnerCreatedResource(innerResource as Resource);

                        innerResource.Refresh();
                        FireOnResourceAppear(new ResourceEventArgs(innerResource, true));

                        innerResource.SetConnectionStatus(module.IsConnected);

                        module.UpdateHasChanges();

                        return innerResource;

                    } else {
                        resourcesFactory.Release(innerResource as Resource);
                        innerPResource.Delete();
                    }

                } else {
                    innerPResource.Delete();
                }
            }

            return null;
        }

        /// <summary>
        /// The Uid is captured before Delete. If Delete reports false but the protocol module
        /// already lists the Uid as deleted, the client entry is still dropped. The return value is
        /// the client's removal result, not the delete result.
        /// </summary>
        public virtual bool Remove()
        {
            if (protocolResource != null) {
                var uid = protocolResource.Uid;
                var deleted = protocolResource.Delete();
                if (deleted) {
                    var removed = client.RemoveInnerResource(uid);
                    module.UpdateHasChanges();
                    return removed;

                } else if (module != null && module.protocolModule != null && module.protocolModule.IsResourceDeleted(Uid)) {
                    var removed = client.RemoveInnerResource(uid);
                    module.UpdateHasChanges();
                    return removed;
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the lowest free number among the client's inner resources of the same Type,
        /// compared case-insensitively. For prefix "Door" with "Door 1" and "Door 3" existing, id 1
        /// is taken and id 2 is free, giving "Door 2". The filtered sequence is lazy and is
        /// re-queried on every Any call.
        /// </summary>
        public string GenerateDefaultName(string defaultNamePrefix)
        {
            var resourcesWithDefaultNamePrefix = client.GetInnerResources(Type).Where(r => r.name.StartsWith(defaultNamePrefix, StringComparison.InvariantCultureIgnoreCase));

            for (uint id = 1; id < uint.MaxValue; id++) {
                var name = string.Format("{0} {1}", defaultNamePrefix, id);
                if (!resourcesWithDefaultNamePrefix.Any(r => r.name.Equals(name, StringComparison.InvariantCultureIgnoreCase))) {
                    return name;
                }
            }

            return defaultNamePrefix;
        }

        /// <summary>
        /// Copies only between two Resource instances that both have protocol resources and pass
        /// the Is type check; the contents move by serializing the source and deserializing into
        /// this one, and the module change state is updated only on success.
        /// </summary>
        protected bool CopyFrom(IResource srcResource)
        {
            var resource = srcResource as Resource;
            if (resource == null) {
                return false;
            }

            if (protocolResource == null || resource.protocolResource == null) {
                return false;
            }

            if (!Is(srcResource.Type)) {
                return false;
            }

            var sucess = protocolResource.Deserialize(resource.protocolResource.Serialize());
            if (sucess) {
                module.UpdateHasChanges();
            }
            return sucess;
        }

        /// <summary>
        /// Moving to a different parent first detaches this resource from the old one; passing null
        /// clears the field but leaves the old parent's child list untouched. The client call is
        /// made on every invocation, even when parent is null.
        /// </summary>
        internal void SetParent(Resource parent)
        {
            if (this.parent != null && parent != null && this.parent != parent) {
                this.parent.RemoveInnerResource(Uid);
            }

            this.parent = parent;
            if (this.parent != null) {
                ParentUid = this.parent.Uid;
                this.parent.AddInnerResource(this);
            }

            if (client != null) {
                client.SetParentOnOrphanResources(this);
            }
        }

        /// <summary>
        /// A null argument clears the field but leaves the cached name, Uid and type as they were.
        /// A Guid.Empty parent in the record means top level, so ParentUid falls back to the
        /// module's Uid. The entity reference is cleared so later reads use only the protocol
        /// resource.
        /// </summary>
        internal virtual void SetProtocolResource(R protocolRes)
        {
            protocolResource = protocolRes;
            if (protocolResource != null) {
                name = protocolResource.Name;
                Uid = protocolResource.Uid;
                ParentUid = protocolResource.Parent != Guid.Empty ? protocolResource.Parent : module.Uid;
                ClientUid = client.ClientUid;
                Type = protocolResource.Type;
                ModuleUid = protocolResource.Module;

                SetEntityReference(null);
                RefreshInnerResourceReferences();
            }
        }

        /// <summary>
        /// ParentUid prefers the parent, then the module, then Guid.Empty. During
        /// InternalInitialize the parent is not set yet, so ParentUid is the module Uid until
        /// SetParent overwrites it.
        /// </summary>
        internal override void SetEntityReference(EntityReference entityReference)
        {
            base.SetEntityReference(entityReference);

            if (entityReference != null) {
                if (parent != null) {
                    ParentUid = parent.Uid;

                } else if (module != null) {
                    ParentUid = module.Uid;

                } else {
                    ParentUid = Guid.Empty;
                }

                if (module != null) {
                    ModuleUid = module.Uid;

                } else {
                    ModuleUid = Guid.Empty;
                }
            }
        }

        /// <summary>
        /// Does nothing for reference-backed resources.
        /// </summary>
        internal virtual void Refresh()
        {
            if (protocolResource != null) {
                RefreshInnerStatuses(protocolResource.Statuses);
                RefreshInnerPrivileges(protocolResource.Privileges);
                RefreshInnerResourceReferences();
            }
        }

        /// <summary>
        /// Hook for derived classes; called both after a protocol resource is set and on every
        /// Refresh.
        /// </summary>
        internal virtual void RefreshInnerResourceReferences()
        {
            // overriden on inherited classes
        }

        internal void UpdateModuleHasChanges()
        {
            if (module != null) {
                module.UpdateHasChanges();
            }
        }

        public event ResourceEventHandler OnResourceAppear;
        public event ResourceEventHandler OnResourceExpire;
        public event ResourceEventHandler OnResourceChanged;
        public event ResourceEventHandler OnResourceChanging;

        /// <summary>
        /// Local handlers run before the module is notified; expiry below follows the same order.
        /// </summary>
        internal virtual void FireOnResourceAppear(ResourceEventArgs e)
        {
            if (OnResourceAppear != null) {
                OnResourceAppear(this, e);
            }

            module.FireOnResourceAppear(e);
        }

        internal virtual void FireOnResourceExpire(ResourceEventArgs e)
        {
            if (OnResourceExpire != null) {
                OnResourceExpire(this, e);
            }

            module.FireOnResourceExpire(e);
        }

        /// <summary>
        /// Each ancestor raises its own event before the module hears about the current one, so the
        /// module gets one call per level, outermost first. For a grandchild under child under
        /// root, the module receives the root's arguments, then the child's, then the grandchild's.
        /// The local-change flag comes from whether the module is waiting for a change on this Uid.
        /// </summary>
        internal virtual void FireOnResourceChanged()
        {
            var changedByLocalApplication = this.module != null && this.module.IsWaitingForResourceChange(Uid);
            var eventArgs = new ResourceEventArgs(this, changedByLocalApplication);

            if (OnResourceChanged != null) {
                OnResourceChanged(this, eventArgs);
            }

            if (this.parent != null) {
                this.parent.FireOnResourceChanged();

                if (module != null) {
                    module.FireOnResourceChanged(eventArgs);
                }

            } else {
                if (module != null) {
                    module.FireOnResourceChanged(eventArgs);
                }
            }
        }

        /// <summary>
        /// Same climb and ordering as FireOnResourceChanged, for the before-change event.
        /// </summary>
        internal virtual void FireOnResourceChanging()
        {
            var changedByLocalApplication = this.module != null && this.module.IsWaitingForResourceChange(Uid);
            var eventArgs = new ResourceEventArgs(this, changedByLocalApplication);

            if (OnResourceChanging != null) {
                OnResourceChanging(this, eventArgs);
            }

            if (this.parent != null) {
                this.parent.FireOnResourceChanging();

                if (module != null) {
                    module.FireOnResourceChanging(eventArgs);
                }

            } else {
                if (module != null) {
                    module.FireOnResourceChanging(eventArgs);
                }
            }
        }

        public override string ToString()
        {
            return string.Format("Name: {0} - Type: {1} - Module: {2} - Resource Uid: {3}", DisplayName, Type, module != null ? module.Name : string.Empty, Uid);
        }

        /// <summary>
        /// Drops references only on the first call; the base Dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed) {
                this.module = null;
                this.protocolResource = null;
                this.entityReference = null;
                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
