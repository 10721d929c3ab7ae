#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Protocol.Interop.Common;
using System.Threading;

#endregion

namespace Spark.Client.Sdk.Protocol
{
	#region Abstract Resource Class

	/// <summary>
	/// Class that contains the common members of all resource objects (resources, nodes, IStatus, IPrivilege, etc.)
	/// </summary>
	internal abstract class AbstractResource : Entity
    {
        #region Protected Members

        /// <summary>
        /// Reference to the factory used to create resource objects.
        /// </summary>
        protected readonly ResourcesFactory resourcesFactory;
        /// <summary>
		/// The cached node for this resource.
		/// </summary>
        protected Node node;

		/// <summary>
		/// Child resources in this resource collection.
		/// </summary>
		protected Dictionary<Guid, Resource> innerResources;
        /// <summary>
        /// Lock for thread-safe access to the child resources in this resource collection.
        /// </summary>
        protected ReaderWriterLockSlim innerResourcesLock;

        /// <summary>
        /// Local cache of statuses for this resource.
        /// </summary>
        protected Dictionary<string, Status> innerStatuses;
        /// <summary>
        /// Lock for thread-safe access to statuses in this resource.
        /// </summary>
        protected ReaderWriterLockSlim innerStatusesLock;

        /// <summary>
        /// Local cache of privileges for this resource.
        /// </summary>
        protected Dictionary<string, Privilege> innerPrivileges;
        /// <summary>
        /// Lock for thread-safe access to privileges in this resource.
        /// </summary>
        protected ReaderWriterLockSlim innerPrivilegesLock;

        #endregion

        #region Private Members

        /// <summary>
        /// Flag to indicate whether this object has already been disposed.
        /// </summary>
        private bool disposed;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor to initialize resource collection and lock.
        /// </summary>
        /// <param name="resourcesFactory">factory that creates resource objects</param>
        protected AbstractResource(ResourcesFactory resourcesFactory)
        {
            this.resourcesFactory = resourcesFactory;
            node = null;

            innerResources = new Dictionary<Guid, Resource>();
            innerResourcesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            innerStatuses = new Dictionary<string, Status>();
            innerStatusesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            innerPrivileges = new Dictionary<string, Privilege>();
            innerPrivilegesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            disposed = false;
        }

        #endregion

        #region Node

        /// <summary>
        /// UID of node.
        /// </summary>
        public Guid NodeUid { get; internal set; }

        /// <summary>
        /// Resource node.
        /// </summary>
        public INode Node
        {
            get { return node; }
        }

        #endregion

        #region Status

        /// <summary>
        /// Collection of node statuses.
        /// </summary>
        /// <returns>collection of statuses owned by this resource</returns>
        public IEnumerable<IStatus> Statuses
        {
            get { return GetInnerStatuses(); }
        }

        /// <summary>
        /// Gets a status from the collection of node statuses.
        /// </summary>
        /// <param name="name">name of the status</param>
        /// <returns>status object with the specified name</returns>
        public IStatus GetStatus(string name)
        {
            return GetInnerStatus(name);
        }

        /// <summary>
        /// Gets a status from the collection of node statuses.
        /// </summary>
        /// <param name="property">expression naming the status property</param>
        /// <typeparam name="T">type of the status value</typeparam>
        /// <returns>status object with the specified name</returns>
        public IStatus GetStatus<T>(Expression<Func<T>> property)
        {
            return GetInnerStatus(ExpressionExtensions.GetMemberName(property));
        }

        /// <summary>
        /// Helper method to get a boolean status value.
        /// </summary>
        /// <param name="property">name of the status property</param>
        /// <param name="defaultValue">value to be returned if the status does not exist</param>
        /// <typeparam name="T">type of the status value</typeparam>
        /// <returns>the value of the requested status</returns>
        internal bool GetBooleanStatusValue<T>(Expression<Func<T>> property, bool defaultValue = false)
        {
            var status = GetStatus(property);
            return status == null ? defaultValue : status.GetBooleanValue(defaultValue);
        }

        /// <summary>
        /// Helper method to get a signed 64-bit integer status value.
        /// </summary>
        /// <param name="property">name of the status property</param>
        /// <param name="defaultValue">value to be returned if the status does not exist</param>
        /// <typeparam name="T">type of the status value</typeparam>
        /// <returns>the value of the requested status</returns>
        internal long GetSignedStatusValue<T>(Expression<Func<T>> property, long defaultValue)
        {
            var status = GetStatus(property);
            return status == null ? defaultValue : status.GetSignedValue(defaultValue);
        }

        /// <summary>
        /// Helper method to get an unsigned 64-bit integer status value.
        /// </summary>
        /// <param name="property">name of the status property</param>
        /// <param name="defaultValue">value to be returned if the status does not exist</param>
        /// <typeparam name="T">type of the status value</typeparam>
        /// <returns>the value of the requested status</returns>
        internal ulong GetUnsignedStatusValue<T>(Expression<Func<T>> property, ulong defaultValue)
        {
            var status = GetStatus(property);
            return status == null ? defaultValue : status.GetUnsignedValue(defaultValue);
        }

        /// <summary>
        /// Helper method to get a string status value.
        /// </summary>
        /// <param name="property">name of the status property</param>
        /// <param name="defaultValue">value to be returned if the status does not exist</param>
        /// <typeparam name="T">type of the status value</typeparam>
        /// <returns>the value of the requested status</returns>
        internal string GetStringStatusValue<T>(Expression<Func<T>> property, string defaultValue)
        {
            var status = GetStatus(property);
            return status == null ? defaultValue : status.GetStringValue(defaultValue);
        }

        /// <summary>
        /// Helper method to get an enum status value.
        /// </summary>
        /// <param name="property">name of the status property</param>
        /// <param name="defaultValue">value to be returned if the status does not exist</param>
        /// <typeparam name="TEnum">type of the enum value</typeparam>
        /// <returns>the value of the requested status</returns>
        internal TEnum GetEnumStatusValue<TEnum>(Expression<Func<TEnum>> property, TEnum defaultValue) where TEnum : struct
        {
            var status = GetStatus(property);
            return status == null ? defaultValue : status.GetEnumValue(defaultValue);
        }

        /// <summary>
        /// Helper method to get a Guid status value.
        /// </summary>
        /// <param name="property">name of the status property</param>
        /// <param name="defaultValue">value to be returned if the status does not exist</param>
        /// <typeparam name="T">type of the status value</typeparam>
        /// <returns>the value of the requested status</returns>
        internal Guid GetGuidStatusValue<T>(Expression<Func<T>> property, Guid defaultValue)
        {
            var status = GetStatus(property);
            return status == null ? defaultValue : status.GetGuidValue(defaultValue);
        }

        #endregion

        #region Privilege

        /// <summary>
        /// Collection of resource privileges.
        /// </summary>
        /// <returns>collection of privileges owned by this resource</returns>
        public IEnumerable<IPrivilege> Privileges
        {
            get { return GetInnerPrivileges(); }
        }

        /// <summary>
        /// Gets a privilege from the cache by name.
        /// </summary>
        /// <param name="name">name of privilege</param>
        /// <returns>privilege object with the specified name</returns>
        public IPrivilege GetPrivilege(string name)
        {
            return GetInnerPrivilege(name);
        }

        /// <summary>
        /// Whether or not the specified privilege is acquired on this resource.
        /// </summary>
        /// <param name="name">name of privilege</param>
        /// <returns>whether or not the specified privilege is acquired</returns>
        public bool IsPrivilegeAcquired(string name)
        {
            Privilege privilege = GetInnerPrivilege(name);
            if (privilege != null)
                return privilege.IsAcquired;

            return client.IsPrivilegeAcquired(Uid, name);
        }

        /// <summary>
        /// Common method to check if this client node or resource can perform a specific actions.
        /// </summary>
        /// <param name="property">expression naming the privilege property</param>
        protected bool IsPrivilegeAcquired(Expression<Func<bool>> property)
        {
            return IsPrivilegeAcquired(ExpressionExtensions.GetMemberName(property));
        }

        #endregion

        #region Alarms

        /// <summary>
        /// Method to get all assigned alarms
        /// </summary>
        public Task<AlarmsResult> GetAlarms()
        {
	        return Client.GetActiveEventManagerModule()?.GetAssignedAlarms(DateTime.MinValue, DateTime.MaxValue);
        }

        /// <summary>
        /// Method to get the active alarms for this resource
        /// </summary>
        public Task<AlarmsResult> GetActiveAlarms()
        {
	        return Client.GetActiveEventManagerModule()?.GetAssignedActiveAlarmsByResourceUid(Uid);
        }

		/// <summary>
		/// Method to get the active alarms for the resource with the specified UID
		/// </summary>
		public Task<AlarmsResult> GetActiveAlarmsByGuid(Guid uid)
		{
			return Client.GetActiveEventManagerModule()?.GetAssignedActiveAlarmsByResourceUid(uid);
		}

        #endregion

        #region Child Resource Management

        /// <summary>
        /// Used to enumerate all resources with the matching resource type.
        /// </summary>
        /// <param name="type">value of resource type</param>
        /// <returns>type safe enumerable of resources with the matching resource type</returns>
        public IEnumerable<IResource> GetResources(string type)
        {
            innerResourcesLock.EnterReadLock();
            try
            {
                return innerResources.Values.Where(r => r.Is(type)).ToArray();
            }
            finally { innerResourcesLock.ExitReadLock(); }
        }

        /// <summary>
        /// Returns child resources of this type.
        /// </summary>
        public IEnumerable<IResource> Resources
        {
            get
            {
                innerResourcesLock.EnterReadLock();
                try
                {
	                return innerResources.Values.ToArray();
                }
                finally { innerResourcesLock.ExitReadLock(); }
            }
        }

        /// <summary>
        /// Get child resource by specific UID.
        /// </summary>
        /// <param name="uid">value of the resource UID as a Guid</param>
        /// <returns>resource that matches the specified UID</returns>
        public IResource GetResource(Guid uid)
        {
            innerResourcesLock.EnterReadLock();
            try
            {
                return innerResources.ContainsKey(uid) ? innerResources[uid] : null;
            }
            finally { innerResourcesLock.ExitReadLock(); }
        }

        /// <summary>
        /// Gets a child resource by uid.
        /// </summary>
        /// <param name="uid">value of type Guid</param>
        /// <typeparam name="TResource">type that is a subclass of Resource</typeparam>
        /// <returns>child resource that is an instance of the requested type</returns>
        public TResource GetResource<TResource>(Guid uid) where TResource : Resource
        {
            innerResourcesLock.EnterReadLock();
            try
            {
                return GetResource(uid) as TResource;
            }
            finally { innerResourcesLock.ExitReadLock(); }
        }
        
        /// <summary>
        /// Method to enumerate all child resources with the same type as the generic parameter.
        /// </summary>
        /// <typeparam name="TResource">.NET type of the requested resource</typeparam>
        /// <returns>type safe enumberable of resources with the same type as the generic parameter</returns>
        public IEnumerable<TResource> GetResources<TResource>() where TResource : Resource
        {
            innerResourcesLock.EnterReadLock();
            try
            {
                return innerResources.Values.OfType<TResource>().ToArray();
            }
            finally { innerResourcesLock.ExitReadLock(); }
        }

        /// <summary>
        /// Creates a new resource of the specified type but with no pre-populated custom properties.
        /// </summary>
        /// <param name="type">value of resource type</param>
        /// <returns>new resource instance with the Uid and Type properties initialized</returns>
        public virtual IResource CreateResource(string type)
        {
            return CreateResource<Resource>(type, (Action<Resource>)null);
        }

        /// <summary>
        /// Creates a new resource instance of the type specified by the generic type parameter.
        /// </summary>
        /// <typeparam name="TResource">.NET type of the requested resource</typeparam>
        /// <param name="resourceInterceptor">optional callback used to populate any custom properties</param>
        /// <returns>new resource instance</returns>
        public TResource CreateResource<TResource> (Action<TResource> resourceInterceptor = null) 
            where TResource : Resource
        {
            string resourceType = typeof(TResource).GetResourceType();
            if (string.IsNullOrWhiteSpace(resourceType))
                return null;

            return CreateResource(resourceType, resourceInterceptor);
        }
        
        /// <summary>
        /// Method to create a new resource of the specified type.
        /// </summary>
        /// <param name="type">value of resource type</param>
        /// <param name="resourceInterceptor">optional callback used to populate any pre-populated custom properties</param>
        /// <typeparam name="TResource">.NET type of the requested resource</typeparam>
        /// <returns>new resource instance</returns>
        protected abstract TResource CreateResource<TResource>(string type, Action<TResource> resourceInterceptor)
            where TResource : Resource;

        #endregion

        #region JSON Convertor Support Methods

        #region Resource Collections

        /// <summary>
        /// Adds a resource object to the local collection of resources.
        /// </summary>
        /// <param name="resource">value that is a subclass of type Resource</param>
        /// <returns>whether the resource was successfully added</returns>
        internal bool AddInnerResource(Resource resource)
        {
            if (disposed || resource == null)
                return false;

            innerResourcesLock.EnterUpgradeableReadLock();
            try
            {
                if (!innerResources.ContainsKey(resource.Uid))
                {
                    innerResourcesLock.EnterWriteLock();
                    try
                    {
                        innerResources.Add(resource.Uid, resource);
                        return true;
                    }
                    finally { innerResourcesLock.ExitWriteLock(); }
                }
                return false;
            }
            finally { innerResourcesLock.ExitUpgradeableReadLock(); }            
        }

        /// <summary>
        /// Removes a child resource from the local collection with the matching UID.
        /// </summary>
        /// <param name="resourceUid">UID of resource to remove</param>
        /// <returns>whether or not the child resource was removed</returns>
        internal bool RemoveInnerResource(Guid resourceUid)
        {
            if (disposed || resourceUid == Guid.Empty)
                return false;

            innerResourcesLock.EnterUpgradeableReadLock();
            try
            {
                if (innerResources.ContainsKey(resourceUid))
                {
                    innerResourcesLock.EnterWriteLock();
                    try
                    {
                        return innerResources.Remove(resourceUid);
                    }
                    finally { innerResourcesLock.ExitWriteLock(); }
                }
                return false;
            }
            finally { innerResourcesLock.ExitUpgradeableReadLock(); }  
        }

        /// <summary>
        /// Removes all resources from the local collection.
        /// </summary>
        internal void ClearInnerResources()
        {
            if (disposed)
                return;

            innerResourcesLock.EnterWriteLock();
            try
            {
                innerResources.Clear();
            }
            finally { innerResourcesLock.ExitWriteLock(); }
        }

        #endregion

        #region Statuses

        /// <summary>
        /// Updates the local status cache using the IStatus objects from a protocol message.
        /// </summary>
        /// <param name="statuses">statuses retrieved from a protocol message</param>
        internal void RefreshInnerStatuses(IEnumerable<Spark.Protocol.Interop.Common.Status> statuses)
        {
            if (disposed || statuses == null)
                return;

            innerStatusesLock.EnterUpgradeableReadLock();
            try
            {
                var addedStatuses = new List<Status>();
                var updatedStatuses = new List<Tuple<Status, Spark.Protocol.Interop.Common.Status>>();
                var removedStatuses = new List<Status>();

                if (innerStatuses.Count > 0)
                {
                    innerStatuses.ForEach(kvp => 
                    { 
                        var protocolStatus = statuses.FirstOrDefault(s => s.Name == kvp.Key);
                        if(protocolStatus != null)
                            updatedStatuses.Add(Tuple.Create(kvp.Value, protocolStatus));
                        else
                            removedStatuses.Add(kvp.Value);
                    });
                    statuses.Where(s => !innerStatuses.ContainsKey(s.Name) ).ForEach
                        (protocolStatus => addedStatuses.Add(new Status(protocolStatus)));
                }
                else
                    statuses.ForEach(protocolStatus => addedStatuses.Add(new Status(protocolStatus)));

                if ((addedStatuses.Count > 0) || (updatedStatuses.Count > 0) || (removedStatuses.Count > 0))
                {
                    var updatedStatusesToSignal = new List<Status>();
                    client.AddInnerStatuses(addedStatuses);
                    client.RemoveInnerStatuses(removedStatuses);

                    innerStatusesLock.EnterWriteLock();
                    try
                    {
                        addedStatuses.ForEach(s => innerStatuses.Add(s.Name, s));
                        updatedStatuses.ForEach(s =>
                            { if (s.Item1.UpdateValue(s.Item2)) updatedStatusesToSignal.Add(s.Item1); });
                        removedStatuses.ForEach(s => innerStatuses.Remove(s.Name));
                    }
                    finally { innerStatusesLock.ExitWriteLock(); }

                    addedStatuses.ForEach(s => FireOnStatusChanged(new StatusEventArgs(s)));
                    updatedStatusesToSignal.ForEach(s => FireOnStatusChanged(new StatusEventArgs(s)));
                    removedStatuses.ForEach(s => FireOnStatusChanged(new StatusEventArgs(s)));
                }
            }
            finally { innerStatusesLock.ExitUpgradeableReadLock(); }
        }

        /// <summary>
        /// Adds a status to the local collection.
        /// </summary>
        /// <param name="status">value of a Status object</param>
        /// <returns>whether or not the status was successfully added</returns>
        internal bool AddInnerStatus(Status status)
        {
            if (disposed || status == null)
                return false;

            innerStatusesLock.EnterUpgradeableReadLock();
            try
            {
                if (!innerStatuses.ContainsKey(status.Name))
                {
                    innerStatusesLock.EnterWriteLock();
                    try
                    {
                        client.AddInnerStatus(status);
                        innerStatuses.Add(status.Name, status);
                        return true;
                    }
                    finally { innerStatusesLock.ExitWriteLock(); }
                }
                return false;
            }
            finally { innerStatusesLock.ExitUpgradeableReadLock(); }
        }

        /// <summary>
        /// Removes a status from the local collection that matches the specified name.
        /// </summary>
        /// <param name="name">name of status to remove</param>
        /// <returns>whether or not the child status was removed</returns>
        internal bool RemoveInnerStatus(string name)
        {
            if (disposed || string.IsNullOrWhiteSpace(name))
                return false;

            innerStatusesLock.EnterUpgradeableReadLock();
            try
            {
                if (innerStatuses.ContainsKey(name))
                {
                    var status = innerStatuses[name];
                    client.RemoveInnerStatus(status);
                    innerStatusesLock.EnterWriteLock();
                    try
                    {
                        return innerStatuses.Remove(name);
                    }
                    finally { innerStatusesLock.ExitWriteLock(); }
                }
                return false;
            }
            finally { innerStatusesLock.ExitUpgradeableReadLock(); }
        }

        /// <summary>
        /// Gets a Status from the local collection of statuses that matches the specified name.
        /// </summary>
        /// <param name="name">value of status name string</param>
        /// <returns>status object that matches the specified name</returns>
        internal Status GetInnerStatus(string name)
        {
            if (disposed || string.IsNullOrWhiteSpace(name))
                return null;

            innerStatusesLock.EnterReadLock();
            try
            {
                return innerStatuses.ContainsKey(name) ? innerStatuses[name] : null;
            }
            finally { innerStatusesLock.ExitReadLock(); }
        }

        /// <summary>
        /// Gets all the Status objects from the local status collection.
        /// </summary>
        /// <returns>status objects owned by this resource</returns>
        internal IEnumerable<Status> GetInnerStatuses()
        {
            if (disposed)
                return new Status[0];

            innerStatusesLock.EnterReadLock();
            try
            {
	            return innerStatuses.Values.ToArray();
            }
            finally { innerStatusesLock.ExitReadLock(); }
        }

        /// <summary>
        /// Removes all statuses from the local collection.
        /// </summary>
        internal void ClearInnerStatuses()
        {
            if (disposed)
                return;

            innerStatusesLock.EnterReadLock();
            try
            {
                client.RemoveInnerStatuses(innerStatuses.Values);
            }
            finally { innerStatusesLock.ExitReadLock(); }

            innerStatusesLock.EnterWriteLock();
            try
            {
                innerStatuses.Clear();
            }
            finally { innerStatusesLock.ExitWriteLock(); }
        }

        #endregion

        #region Privileges

        /// <summary>
        /// Update the local cache of privilege objects using from IPrivilege objects in a protocol message.
        /// </summary>
        /// <param name="privileges">privileges retrieved from a protocol message</param>
        internal void RefreshInnerPrivileges(IEnumerable<Spark.Protocol.Interop.Common.Privilege> privileges)
        {
            if (disposed || privileges == null)
                return;

            innerPrivilegesLock.EnterUpgradeableReadLock();
            try
            {
                if (innerPrivileges.Count > 0)
                {
                    // Remove any privileges that are no longer on this resource.
                    var privilegeUids = privileges.Select(p => p.Name);
                    var keys = innerPrivileges.Keys.Except(privilegeUids).ToArray();
                    if (keys.Length > 0)
                    {
                        innerPrivilegesLock.EnterWriteLock();
                        try
                        {
                            keys.ForEach(key => innerPrivileges.Remove(key));
                        }
                        finally { innerPrivilegesLock.ExitWriteLock(); }
                    }
                }

                // Find privileges that need to be added
                var added = privileges.Where(s => !innerPrivileges.ContainsKey(s.Name));
                if (added.Any())
                {
                    innerPrivilegesLock.EnterWriteLock();
                    try
                    {
                        added.ForEach(add =>
                        {
                            var privilege = new Privilege(add);
                            innerPrivileges.Add(privilege.Name, privilege);
                        });
                    }
                    finally { innerPrivilegesLock.ExitWriteLock(); }
                }

                // Now update whether or not the current user can access each privilege
                if (innerPrivileges.Count > 0)
                {
                    innerPrivileges.ForEach(kvp =>
                        SetAcquiredPrivilege(kvp.Value, client.IsPrivilegeAcquired(kvp.Value.OwnerUid, kvp.Value.Name)));
                }
            }
            finally { innerPrivilegesLock.ExitUpgradeableReadLock(); }
        }

        /// <summary>
        /// Adds a privilege to the local collection.
        /// </summary>
        /// <param name="privilege">privilege to add</param>
        /// <returns>whether or not the privilege as successfully added</returns>
        internal bool AddInnerPrivilege(Privilege privilege)
        {
            if (disposed || privilege == null)
                return false;

            innerPrivilegesLock.EnterUpgradeableReadLock();
            try
            {
                if (!innerPrivileges.ContainsKey(privilege.Name))
                {
                    innerPrivilegesLock.EnterWriteLock();
                    try
                    {
                        innerPrivileges.Add(privilege.Name, privilege);
                        return true;
                    }
                    finally { innerPrivilegesLock.ExitWriteLock(); }
                }
                return false;
            }
            finally { innerPrivilegesLock.ExitUpgradeableReadLock(); }
        }

        /// <summary>
        /// Removes a privilege from the local collection that matches the specified name.
        /// </summary>
        /// <param name="name">name of privilege to remove</param>
        /// <returns>whether or not the child privilege was removed</returns>
        internal bool RemoveInnerPrivilege(string name)
        {
            if (disposed || string.IsNullOrWhiteSpace(name))
                return false;

            innerPrivilegesLock.EnterUpgradeableReadLock();
            try
            {
                if (innerPrivileges.ContainsKey(name))
                {
                    innerPrivilegesLock.EnterWriteLock();
                    try
                    {
                        return innerPrivileges.Remove(name);
                    }
                    finally { innerPrivilegesLock.ExitWriteLock(); }
                }
                return false;
            }
            finally { innerPrivilegesLock.ExitUpgradeableReadLock(); }
        }

        /// <summary>
        /// Gets a Privilege from the local collection of privileges that matches the specified name.
        /// </summary>
        /// <param name="name">name of privilege</param>
        /// <returns>privilege object that matches the specified name</returns>
        internal Privilege GetInnerPrivilege(string name)
        {
            if (disposed || string.IsNullOrWhiteSpace(name))
                return null;

            innerPrivilegesLock.EnterReadLock();
            try
            {
                return innerPrivileges.ContainsKey(name) ? innerPrivileges[name] : null;
            }
            finally { innerPrivilegesLock.ExitReadLock(); }
        }

        /// <summary>
        /// Gets all the Privilege objects from the local privilege collection.
        /// </summary>
        /// <returns>privilege objects owned by this resource</returns>
        internal IEnumerable<Privilege> GetInnerPrivileges()
        {
            if (disposed)
                return new Privilege[0];

            innerPrivilegesLock.EnterReadLock();
            try
            {
	            return innerPrivileges.Values.ToArray();
            }
            finally { innerPrivilegesLock.ExitReadLock(); }
        }

        /// <summary>
        /// Removes all privileges from the local collection.
        /// </summary>
        internal void ClearInnerPrivileges()
        {
            if (disposed)
                return;

            innerPrivilegesLock.EnterWriteLock();
            try
            {
                innerPrivileges.Clear();
            }
            finally { innerPrivilegesLock.ExitWriteLock(); }
        }

        /// <summary>
        /// Updates whether or not the current user can access a privilege associated with this resource.
        /// </summary>
        /// <param name="name">name of privilege to update</param>
        /// <param name="isAcquired">whether or not the current user can access the privilege</param>
        internal void SetAcquiredPrivilege(string name, bool isAcquired)
        {
            if (disposed)
                return;

            innerPrivilegesLock.EnterUpgradeableReadLock();
            try
            {
                Privilege privilege = null;
                if (innerPrivileges.TryGetValue(name, out privilege))
                {
                    SetAcquiredPrivilege(privilege, isAcquired);
                }
            }
            finally { innerPrivilegesLock.ExitUpgradeableReadLock(); }
        }

        /// <summary>
        /// Updates whether or not the current user can access a privilege associated with this resource.
        /// </summary>
        /// <param name="privilege">privilege to update</param>
        /// <param name="isAcquired">whether or not the current user can access the privilege</param>
        internal void SetAcquiredPrivilege(Privilege privilege, bool isAcquired)
        {
            if (disposed)
                return;

            if (privilege.IsAcquired != isAcquired)
            {
                innerPrivilegesLock.EnterWriteLock();
                try
                {
                    privilege.IsAcquired = isAcquired;
                }
                finally { innerPrivilegesLock.ExitWriteLock(); }

                FireOnPrivilegeChanged(new PrivilegeChangedEventArgs(privilege, isAcquired));
            }
        }
        #endregion

        #endregion

        public event PrivilegeChangedEventHandler OnPrivilegeChanged;
        public event StatusEventHandler OnStatusChanged;

        internal virtual void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            OnPrivilegeChanged?.Invoke(this, e);
            client.FireOnPrivilegeChanged(e);
        }

        internal virtual void FireOnStatusChanged(StatusEventArgs e)
        {
            OnStatusChanged?.Invoke(this, e);
            client.FireOnStatusChanged(e);
        }

        #region IDisposable Implementation

        /// <summary>
        /// Method to release all resources used by this object.
        /// </summary>
        /// <param name="disposing">whether managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    ClearInnerResources();
                    ClearInnerStatuses();
                    ClearInnerPrivileges();

                    innerResourcesLock.Dispose();
                    innerStatusesLock.Dispose();
                    innerPrivilegesLock.Dispose();
                }
                
                innerResources = null;
                innerResourcesLock = null;
                innerStatuses = null;
                innerStatusesLock = null;
                innerPrivileges = null;
                innerPrivilegesLock = null;

                disposed = true;
            }
            base.Dispose(disposing);
        }
        #endregion
    }

    #endregion
}
