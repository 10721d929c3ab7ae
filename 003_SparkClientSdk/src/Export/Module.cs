/*
 * Holds one exported module, read from an XML element and tied to a client and a node by
 * Initialize. Lookups of child modules, nodes and resources are passed on to the client, which
 * holds the shared registry. HasChanges, CanCommitDiscardChanges and the private committing flag
 * are linked: changing one recomputes the next, and each change raises a module event and then
 * asks the client to recompute its own totals. Commit and discard in this form finish right away
 * with fixed results, and the server-only log-level calls throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using log4net;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    /// <summary>Base class for all modules.</summary>
    internal class Module : AbstractResource, IModule
    {
        /// <summary>
        /// Static, so every Module instance shares this one logger.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("Spark.Export");

        /// <summary>
        /// Once set, the three change-state getters report false and their setters ignore writes,
        /// so no change events fire after disposal.
        /// </summary>
        private bool disposed;

        public Module(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
            hasChanges = false;
            canCommitDiscardChanges = false;
            isCommittingDiscardingChanges = false;
            disposed = false;
        }

        /// <summary>
        /// The base initialization runs first, then ParentUid is taken from the node. The node is
        /// dereferenced here, so it must not be null.
        /// </summary>
        public void Initialize(ExportClientSdk client, XmlElement xmlElement, Node node)
        {
            InternalInitialize(client, xmlElement, node);
            ParentUid = node.Uid;
        }

        /// <summary>
        /// A non-IModule is rejected before anything is copied. Statuses and privileges are each
        /// replaced wholesale, each under its own write lock.
        /// </summary>
        internal override void CopyFrom(IEntity originalEntity)
        {
            var module = originalEntity as IModule;
            if (module == null)
            {
                throw new ArgumentException("Cannot initialize module from entity if the entity is not an IModule.");
            }

            /* Only copy the properties, statuses and privileges since it does not apply to copy
             * any internal resources and types. */
            CopyPropertiesFrom(module);
            CopyStatusesFrom(module);
            CopyPrivilegesFrom(module);
        }

        public override IEnumerable<IEntity> Entities
        {
            get { return Resources; }
        }

        /// <summary>
        /// The type name derived from the runtime class wins. When that is null or whitespace, the
        /// XML element's name is used instead.
        /// </summary>
        public override string Type
        {
            get
            {
                var moduleType = GetType().GetModuleType();
                return !string.IsNullOrWhiteSpace(moduleType) ? moduleType : xmlElement.Name;
            }
        }

        /// <summary>
        /// True when the client has an inner node registered under this module's Uid.
        /// </summary>
        public bool IsClient
        {
            get { return client.GetInnerNode(Uid) != null; }
        }

        [ElementName("description")]
        public string Description
        {
            get { return GetElementValue(() => Description, string.Empty); }
            internal set { SetElementValue(() => Description, value); }
        }

        public IEnumerable<IModule> Modules
        {
            get { return client.GetInnerModules(Uid); }
        }

        public IEnumerable<IModule> GetModules(string type)
        {
            return client.GetInnerModules(Uid, type);
        }

        /// <summary>
        /// Only the given uid is passed to the client, so the lookup is not limited to this
        /// module's children.
        /// </summary>
        public IModule GetModule(Guid uid)
        {
            return client.GetInnerModule(uid);
        }

        /// <summary>
        /// Get a specific module.
        /// </summary>
        /// <param name="uid">The modules unique id.</param>
        /// <returns>The module instance or null if none is found.</returns>
        public TModule GetModule<TModule>(Guid uid) where TModule : Module
        {
            return client.GetInnerModule<TModule>(uid);
        }

        public IEnumerable<TModule> GetModules<TModule>() where TModule : Module
        {
            return client.GetInnerModules<TModule>(Uid);
        }

        /// <summary>
        /// Returns default when there is no XML element or when the factory result is not a
        /// TResource. The interceptor runs before registration, so it can fill in values first. If
        /// the client refuses the resource, its XML element is removed and the factory releases it.
        /// On success, the appear event fires, then the resource takes this module's connection
        /// state, then the change state is recomputed.
        /// </summary>
        protected override TResource CreateResource<TResource>(string type, Action<TResource> resourceInterceptor)
        {
            if (xmlElement != null)
            {
                Resource resource = resourcesFactory.Create(client, this, type);
                TResource instance = resource as TResource;
                if (instance != null)
                {
                    if (resourceInterceptor != null)
                    {
                        resourceInterceptor(instance);
                    }
                    
                    if(client.AddInnerResource(instance))
                    {
                        FireOnResourceAppear(new ResourceEventArgs(instance, true));
                        instance.SetConnectionStatus(IsConnected);
                        UpdateHasChanges();

                        return instance;
                    }
                    else
                    {
                        RemoveResourceXmlElement(instance);
                        resourcesFactory.Release(resource);
                    }
                }
            }

            return default(TResource);
        }

        #region Changes

        private bool hasChanges;
        /// <summary>
        /// Acts only on a real change. Handlers of the HasChanges event still see the old
        /// CanCommitDiscardChanges value, because that is recomputed after the event fires.
        /// </summary>
        public bool HasChanges
        {
            get { return !disposed && hasChanges; }
            private set
            {
                if (!disposed && hasChanges != value)
                {
                    var oldHasChanges = hasChanges;
                    hasChanges = value;
                    FireOnHasChangesChanged(new ChangesEventArgs(oldHasChanges, hasChanges));
                    UpdateCanCommitDiscardChanges();
                }
            }
        }

        private bool canCommitDiscardChanges;
        /// <summary>
        /// Written only through UpdateCanCommitDiscardChanges. Subscribers get the old and new
        /// values.
        /// </summary>
        public bool CanCommitDiscardChanges
        {
            get { return !disposed && canCommitDiscardChanges; }
            private set
            {
                if (!disposed && canCommitDiscardChanges != value)
                {
                    var oldCanCommitDiscardChanges = canCommitDiscardChanges;
                    canCommitDiscardChanges = value;
                    FireOnCanCommitDiscardChangesChanged(new ChangesEventArgs(oldCanCommitDiscardChanges, canCommitDiscardChanges));
                }
            }
        }

        private bool isCommittingDiscardingChanges;
        /// <summary>
        /// Going true makes CanCommitDiscardChanges false, and going back false restores it,
        /// because each change calls the recompute.
        /// </summary>
        private bool IsCommittingDiscardingChanges
        {
            get { return !disposed && isCommittingDiscardingChanges; }
            set
            {
                if (!disposed && isCommittingDiscardingChanges != value)
                {
                    isCommittingDiscardingChanges = value;
                    UpdateCanCommitDiscardChanges();
                }
            }
        }

        /// <summary>
        /// Throws InvalidOperationException while a commit or discard is running. The flag is set
        /// before the task is queued, so a second call made before the task runs is also rejected.
        /// The task clears the flag and returns a result built from false and an empty list.
        /// </summary>
        public Task<ModuleCommitResult> CommitChanges()
        {
            if (IsCommittingDiscardingChanges)
            {
                throw new InvalidOperationException(string.Format("Cannot commit changes because another commit or discard changes operation is already running - Module {0} ({1})", Name, Uid));
            }
            IsCommittingDiscardingChanges = true;

            return Task.Factory.StartNew(() =>
            {
                IsCommittingDiscardingChanges = false;
                return new ModuleCommitResult(this, false, new List<CommitResult>());
            });
        }

        /// <summary>
        /// Uses the same guard and flag as CommitChanges. The task clears the flag and returns a
        /// result built from false and false.
        /// </summary>
        public Task<ModuleDiscardResult> DiscardChanges()
        {
            if (IsCommittingDiscardingChanges)
            {
                throw new InvalidOperationException(string.Format("Cannot discard changes because another commit or discard changes operation is already running - Module {0} ({1})", Name, Uid));
            }
            IsCommittingDiscardingChanges = true;

            return Task.Factory.StartNew(() =>
            {
                IsCommittingDiscardingChanges = false;
                return new ModuleDiscardResult(this, false, false);
            });
        }

        /// <summary>
        /// Here the value is reset to false, which raises events only if it was true before.
        /// </summary>
        internal virtual void UpdateHasChanges()
        {
            HasChanges = false;
        }

        /// <summary>
        /// Reads the backing fields, not the properties. For example, with hasChanges true and a
        /// commit running, the result is false.
        /// </summary>
        internal virtual void UpdateCanCommitDiscardChanges()
        {
            CanCommitDiscardChanges = hasChanges && !isCommittingDiscardingChanges;
        }

        #endregion

        #region Statuses and privileges

        /// <summary>Getter and setter for the 'available' status of the module.</summary>
        [ElementName("available")]
        public bool IsAvailable
        {
            // Reports true when no value for this status has been set.
            get { return GetBooleanStatusValue(() => IsAvailable, true); }
            set { SetBooleanStatusValue(() => IsAvailable, value); }
        }

        /// <summary>
        /// Passes this module's Uid as the extra Guid argument.
        /// </summary>
        internal bool CreateStatus(StatusType type, StatusLevel level, Guid uniqueTypeUid, string name, string path, string description)
        {
            return CreateStatus(type, level, uniqueTypeUid, Uid, name, path, description);
        }

        internal bool CreatePrivilege(string name, string path, string description)
        {
            return CreatePrivilege(Uid, name, path, description);
        }

        /// <summary>
        /// A null source throws before the lock is taken. Only the six descriptive fields are
        /// passed to CreateStatus, so the source's current status values are not carried over by
        /// this call.
        /// </summary>
        internal void CopyStatusesFrom(IModule module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            innerStatusesLock.EnterWriteLock();
            try
            {
                ClearInnerStatuses();

                module.Statuses.ForEach(s => CreateStatus(s.Type, s.Level, s.UniqueTypeUid, s.Name, s.Path, s.Description));
            }
            finally
            {
                innerStatusesLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Starts every module as available.
        /// </summary>
        internal override void SetInitialStatusesValues()
        {
            IsAvailable = true;
        }

        /// <summary>
        /// Follows the same pattern as CopyStatusesFrom: null is checked first, the set is cleared,
        /// and each privilege is rebuilt from its name, path and description under the write lock.
        /// </summary>
        internal void CopyPrivilegesFrom(IModule module)
        {
            if (module == null) { throw new ArgumentNullException("module"); }

            innerPrivilegesLock.EnterWriteLock();
            try
            {
                ClearInnerPrivileges();
                module.Privileges.ForEach(p => CreatePrivilege(p.Name, p.Path, p.Description));
            }
            finally
            {
                innerPrivilegesLock.ExitWriteLock();
            }
        }

        #endregion

        #region Events

        public event ResourceEventHandler OnResourceAppear;
        public event ResourceEventHandler OnResourceExpire;
        public event ResourceEventHandler OnResourceChanged;
        public event ResourceEventHandler OnResourceChanging;
        public event ChangesEventHandler OnHasChanges;
        public event ChangesEventHandler OnCanCommitDiscardChangesChanged;
        public event BooleanStatusEventHandler OnAvailableStatusChanged;

        /// <summary>
        /// The delegate is copied to a local before the null check, so an unsubscribe between the
        /// check and the call cannot cause a null call. The client is notified even when no module
        /// handler is attached.
        /// </summary>
        internal virtual void FireOnResourceAppear(ResourceEventArgs e)
        {
            var handle = OnResourceAppear;
            if (handle != null)
                handle(this, e);

            client.FireOnResourceAppear(e);
        }

        internal virtual void FireOnResourceExpire(ResourceEventArgs e)
        {
            var handle = OnResourceExpire;
            if (handle != null)
                handle(this, e);

            client.FireOnResourceExpire(e);
        }

        internal virtual void FireOnResourceChanged(ResourceEventArgs e)
        {
            var handle = OnResourceChanged;
            if (handle != null)
                handle(this, e);

            client.FireOnResourceChanged(e);
        }

        internal virtual void FireOnResourceChanging(ResourceEventArgs e)
        {
            var handle = OnResourceChanging;
            if (handle != null)
                handle(this, e);

            client.FireOnResourceChanging(e);
        }

        /// <summary>
        /// After the module handlers run, the client recomputes its own overall change state.
        /// </summary>
        internal void FireOnHasChangesChanged(ChangesEventArgs e)
        {
            var handle = OnHasChanges;
            if (handle != null)
                handle(this, e);

            client.UpdateHasChanges();
        }

        /// <summary>
        /// Lets the client recompute its overall commit/discard state after the module handlers
        /// run.
        /// </summary>
        internal void FireOnCanCommitDiscardChangesChanged(ChangesEventArgs e)
        {
            var handle = OnCanCommitDiscardChangesChanged;
            if (handle != null)
                handle(this, e);

            client.UpdateCanCommitDiscardChanges();
        }

        /// <summary>
        /// Raises the typed available event only for the IsAvailable status. The base dispatch runs
        /// for every status.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsAvailable))
            {
                var handler = OnAvailableStatusChanged;
                if (handler != null)
                {
                    handler(this, e.ToBooleanStatusEventArgs());
                }
            }
            base.FireOnStatusChanged(e);
        }

        #endregion

        /// <summary>
        /// On disconnect, false is pushed to every resource the client holds under this module's
        /// Uid. On connect, child resources are not touched here.
        /// </summary>
        internal override void SetConnectionStatus(bool isConnected)
        {
            base.SetConnectionStatus(isConnected);

            if (!isConnected)
            {
                // Disconnect all included resources
                client.GetInnerModuleResources(Uid).ForEach(kvp => kvp.Value.SetConnectionStatus(false));
            }
        }

        /// <summary>
        /// Each call returns a new empty list. The next two methods do the same.
        /// </summary>
        public IEnumerable<IResource> GetLocallyCreatedResources()
        {
            return new List<IResource>();
        }

        public IEnumerable<IResource> GetLocallyRemovedResources()
        {
            return new List<IResource>();
        }

        public IEnumerable<IResource> GetLocallyChangedResources()
        {
            return new List<IResource>();
        }

        /// <summary>
        /// Reads node.Name, so the module must have been initialized with a node.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Name: {0} - Node: {1}", Name, node.Name);
        }

        /// <summary>
        /// The flag is set only once, but the base dispose is called on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }

            base.Dispose(disposing);
        }

        #region Offline form: operations that need a server are not available in an exported package

        /// <summary>
        /// Throws NotSupportedException synchronously instead of returning a faulted task.
        /// SetLogLevel behaves the same way.
        /// </summary>
        public System.Threading.Tasks.Task<LogLevelResult> GetLogLevel()
        {
            throw new System.NotSupportedException();
        }

        public System.Threading.Tasks.Task<CommandResult> SetLogLevel(LogLevel level)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
