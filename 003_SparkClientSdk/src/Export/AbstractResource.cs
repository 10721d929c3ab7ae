using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;
using log4net;

namespace Spark.Client.Sdk.Export
{
  /// <summary>
  /// Represents an abstract internally implemented resource.
  /// </summary>
  /// <remarks>
  /// Resources differ from Entity instances in that they may have Privilege and Status instances.
  /// </remarks>
  internal abstract class AbstractResource: Entity
  {
    private static readonly ILog log = LogManager.GetLogger("Spark.Export");

    //readonly external properties
    protected readonly ResourcesFactory resourcesFactory;

    protected Node node;
    internal Dictionary<string, Status> innerStatuses;
    internal ReaderWriterLockSlim innerStatusesLock;
    internal Dictionary<string, Privilege> innerPrivileges;
    internal ReaderWriterLockSlim innerPrivilegesLock;

    private bool disposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="AbstractResource"/> class.
    /// </summary>
    /// <param name="resourcesFactory">The <see cref="ResourcesFactory"/> instance used by this resource.</param>
    protected AbstractResource(ResourcesFactory resourcesFactory)
    {
      this.resourcesFactory = resourcesFactory;

      node = null;

      innerStatuses = new Dictionary<string, Status>();
      innerStatusesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
      innerPrivileges = new Dictionary<string, Privilege>();
      innerPrivilegesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

      disposed = false;
    }

    internal abstract void SetInitialStatusesValues();

    /// <summary>
    /// Creates a resource of the specified type, calling <paramref name="resourceInterceptor"/> on the created instance.
    /// </summary>
    /// <typeparam name="TResource">A TResource generic type parameter.</typeparam>
    /// <param name="type">Type of the resource instance to create.</param>
    /// <param name="resourceInterceptor">Optional. Called when the resource instance has been created.</param>
    /// <returns>An instance of type <typeparamref name="TResource"/>.</returns>
    protected abstract TResource CreateResource<TResource>(string type, Action<TResource> resourceInterceptor)
      where TResource : Resource;

    /// <summary>
    /// Called when we get the ResourceDescription for this instance
    /// from the node's configuration.
    /// </summary>
    /// <param name="client">The <see cref="ExportClientSdk"/> instance to use.</param>
    /// <param name="xmlElement">The <see cref="XmlElement"/> to use.</param>
    /// <param name="node"></param>
    protected void InternalInitialize(ExportClientSdk client, XmlElement xmlElement, Node node)
    {
      InternalInitialize(client, xmlElement);

      this.node = node;

      NodeUid = node.Uid;

      if (xmlElement != null)
      {
        //Get the statuses
        var statusesElement = xmlElement["statuses"];

        if (statusesElement != null)
        {
          for (int i = 0; i < statusesElement.ChildNodes.Count; i++)
          {
            var statusElement = statusesElement.ChildNodes[i] as XmlElement;
            if ((statusElement != null) && (statusElement.Name == "status"))
            {
              var innerStatus = new Status();
              innerStatus.Initialize(statusElement);

              AddInnerStatus(innerStatus);
            }            
          }
        }

        //Get the privileges
        var privilegesElement = xmlElement["privileges"];

        if (privilegesElement != null)
        {
          for (int i = 0; i < privilegesElement.ChildNodes.Count; i++)
          {
            var privilegeElement = privilegesElement.ChildNodes[i] as XmlElement;
            if ((privilegeElement != null) && (privilegeElement.Name == "privilege"))
            {
              var innerPrivilege = new Privilege();
              innerPrivilege.Initialize(privilegeElement);

              AddInnerPrivilege(innerPrivilege);
            }
          }
        }
      }
    }

    #region IResource implementation

    /// <summary>
    /// Gets/sets the Uid of the node on which the resource resides.
    /// </summary>
    [ElementName("node")]
    public Guid NodeUid
    {
      get { return GetElementValue<Guid>(() => NodeUid, Guid.Empty.ToSdkString()).ToSdkGuid(); }
      set { SetElementValue(() => NodeUid, value.ToSdkString()); }
    }

    /// <summary>
    /// Gets the node on which the resource resides.
    /// This is a read-only property.
    /// </summary>
    public INode Node
    {
      get { return node; }
    }

    ///<summary>
    /// Gets a list of the statuses this resource may have, along with their corresponding values.
    /// This is a read-only property.
    /// </summary>
    public IEnumerable<IStatus> Statuses
    {
      get { return GetInnerStatuses(); }
    }

    /// <summary>
    /// Gets the status with the specified name, if it exists.
    /// </summary>
    /// <param name="name">Name of the IStatus to retrieve.</param>
    /// <returns>An <see cref="IStatus"/> instance; null, if it doesn't exist.</returns>
    public IStatus GetStatus(string name)
    {
      return GetInnerStatus(name);
    }

    /// <summary>
    /// Gets the status with the specified name, if it exists.
    /// </summary>
    /// <remarks>
    /// This interface allows for typed and more strongly typed retrieving of statuses, like this:
    /// var lastError = auxiliary.GetStatus(() => LastError) as IEnumStatus;
    /// </remarks>
    /// <typeparam name="T">An <see cref="IStatus"/> type parameter.</typeparam>
    /// <param name="property">An expression with the name of the property representing the status to retrieve.</param>
    /// <returns>An <see cref="IStatus"/> instance.</returns>
    public IStatus GetStatus<T>(Expression<Func<T>> property)
    {
      return GetInnerStatus(property.GetMemberName());
    }

    internal bool GetBooleanStatusValue<T>(Expression<Func<T>> property, bool defaultValue = false)
    {
      var status = GetStatus(property);
      if (status != null)
      {
        return status.GetBooleanValue(defaultValue);
      }

      return defaultValue;
    }

    internal long GetSignedStatusValue<T>(Expression<Func<T>> property, long defaultValue = 0)
    {
      var status = GetStatus(property);
      if (status != null)
      {
        return status.GetSignedValue(defaultValue);
      }

      return defaultValue;
    }

    internal ulong GetUnsignedStatusValue<T>(Expression<Func<T>> property, ulong defaultValue = 0)
    {
      var status = GetStatus(property);
      if (status != null)
      {
        return status.GetUnsignedValue(defaultValue);
      }

      return defaultValue;
    }

    internal string GetStringStatusValue<T>(Expression<Func<T>> property, string defaultValue = "")
    {
      var status = GetStatus(property);
      if (status != null)
      {
        return status.GetStringValue(defaultValue);
      }

      return defaultValue;
    }

    internal TEnum GetEnumStatusValue<TEnum>(Expression<Func<TEnum>> property, TEnum defaultValue)
      where TEnum : struct
    {
      var status = GetStatus(property);
      if (status != null)
      {
        return status.GetEnumValue(defaultValue);
      }

      return defaultValue;
    }

    internal Guid GetGuidStatusValue<T>(Expression<Func<T>> property, Guid defaultValue)
    {
      var status = GetStatus(property);
      if (status != null)
      {
        return status.GetGuidValue(defaultValue);
      }

      return defaultValue;
    }

    internal void SetBooleanStatusValue<T>(Expression<Func<T>> property, bool value)
    {
      var status = GetStatus(property) as Status;

      if ((status != null) && (status.SetBooleanValue(value)))
      {
        FireOnStatusChanged(new StatusEventArgs(status));
      }
    }

    internal void SetSignedStatusValue<T>(Expression<Func<T>> property, long value)
    {
      var status = GetStatus(property) as Status;

      if ((status != null) && (status.SetSignedValue(value)))
      {
        FireOnStatusChanged(new StatusEventArgs(status));
      }
    }

    internal void SetUnsignedStatusValue<T>(Expression<Func<T>> property, ulong value)
    {
      var status = GetStatus(property) as Status;

      if ((status != null) && (status.SetUnsignedValue(value)))
      {
        FireOnStatusChanged(new StatusEventArgs(status));
      }
    }

    internal void SetStringStatusValue<T>(Expression<Func<T>> property, string value)
    {
      var status = GetStatus(property) as Status;

      if ((status != null) && (status.SetStringValue(value)))
      {
        FireOnStatusChanged(new StatusEventArgs(status));
      }
    }

    internal void SetEnumStatusValue<T>(Expression<Func<T>> property, T value)
    {
      var status = GetStatus(property) as Status;

      if ((status != null) && (status.SetEnumValue(value)))
      {
        FireOnStatusChanged(new StatusEventArgs(status));
      }
    }

    internal void SetGuidStatusValue<T>(Expression<Func<T>> property, Guid value)
    {
      var status = GetStatus(property) as Status;

      if ((status != null) && (status.SetGuidValue(value)))
      {
        FireOnStatusChanged(new StatusEventArgs(status));
      }
    }

    ///<summary>
    /// Gets a list of the privileges this resource has, along with their corresponding acquired states.
    /// This is a read-only property.
    /// </summary>
    public IEnumerable<IPrivilege> Privileges
    {
      get { return GetInnerPrivileges(); }
    }

    /// <summary>
    /// Gets an instance of IPrivilege, if a privilege with the specified name exists.
    /// </summary>
    /// <param name="name">Name of the privilege to check acquired state of.</param>
    /// <returns>An instance of IPrivilege; null, if not found.</returns>
    public IPrivilege GetPrivilege(string name)
    {
      return GetInnerPrivilege(name);
    }

    /// <summary>
    /// Checks whether or not a privilege is acquired, i.e. can be modified/performed using the SDK.
    /// </summary>
    /// <param name="name">Name of the privilege to check acquired state of.</param>
    /// <returns>True if the privilege is acquired; otherwise False.</returns>
    public bool IsPrivilegeAcquired(string name)
    {
      var innerPrivilege = GetInnerPrivilege(name);
      if (innerPrivilege != null)
      {
        return innerPrivilege.IsAcquired;
      }

      return client.IsPrivilegeAcquired(Uid, name);
    }

    /// <summary>
    /// Checks whether or not a privilege is acquired, i.e. can be modified/performed using the SDK.
    /// </summary>
    /// <remarks>
    /// This interface allows for typed and more strongly typed retrieving of privilege acquired state, like this:
    /// bool canModify = auxiliary.IsPrivilegeAcquired(() => CanModify);
    /// </remarks>
    /// <param name="property">An expression with the name of the property representing the privilege to check acquired state of.</param>
    /// <returns>True if the privilege is acquired; otherwise False.</returns>
    protected bool IsPrivilegeAcquired(Expression<Func<bool>> property)
    {
      return IsPrivilegeAcquired(property.GetMemberName());
    }

    /// <summary>
    /// Gets a list of the resources of a specific type that are direct descendants of this resource, if any.
    /// </summary>
    /// <param name="type">Type of the resources to retrieve. If not specified all resources are retrieved.</param>
    /// <returns>A list of <see cref="Resource"/> instances.</returns>
    /// <remarks>
    /// NOTE: This interface will only look for resource instances that are descendants of this resource, unlike <see cref="Node.GetResources(string)"/>.
    /// </remarks>
    public IEnumerable<IResource> GetResources(string type)
    {
      return client.GetInnerResources(Uid, type);
    }

    /// <summary>
    /// Gets a list of all direct descendants of this resource, if any.
    /// </summary>
    /// <returns>A list of <see cref="Resource"/> instances.</returns>
    /// <remarks>
    /// NOTE: This interface will only return resource instances that are descendants of this resource, unlike <see cref="Node.Resources"/>.
    /// </remarks>
    public IEnumerable<IResource> Resources
    {
      get { return client.GetInnerResources(Uid); }
    }

    /// <summary>
    /// Gets the resource identified by the specified Uid, if it exists.
    /// </summary>
    /// <param name="uid">The Uid of the <see cref="Resource"/> instance to retrieve.</param>
    /// <returns>A <see cref="Resource"/> instance; null, if not found.</returns>
    /// <remarks>
    /// NOTE: This interface will only return resource instance that are descendants of this resource, unlike the <see cref="GetResource(Guid)"/> interface of <see cref="Node"/>.
    /// </remarks>
    public IResource GetResource(Guid uid)
    {
      return client.GetInnerResource(uid);
    }

    /// <summary>
    /// Gets the resource identified by the specified Uid, if it exists.
    /// </summary>
    /// <typeparam name="TResource">A TResource generic type parameter.</typeparam>
    /// <param name="uid">The Uid of the <see cref="Resource"/> instance to retrieve.</param>
    /// <returns>An instance of type <typeparamref name="TResource"/>; null, if not found.</returns>
    /// <remarks>
    /// <para>This interface allows for typed and more strongly typed retrieving of resources, like this:
    /// var camera = client.GetResource&lt;ICamera&gt;(uid);</para>
    /// <para>NOTE: This interface will only return resource instance that are descendants of this resource, unlike the <see cref="GetResource(Guid)"/> interface of <see cref="Node"/>.</para>
    /// </remarks>
    public TResource GetResource<TResource>(Guid uid)
      where TResource : Resource
    {
      return client.GetInnerResource<TResource>(uid);
    }

    /// <summary>
    /// Gets a list of the resources of type <typeparamref name="TResource"/> that are direct descendants of this resource, if any.
    /// </summary>
    /// <typeparam name="TResource">A TResource generic type parameter.</typeparam>
    /// <returns>A list of instances of type <typeparamref name="TResource"/>.</returns>
    /// <remarks>
    /// <para>This interface allows for typed and more strongly typed retrieving of resources, like this:
    /// var cameras = client.GetResources&lt;ICamera&gt;(); </para>
    /// <para>NOTE: This interface will only look for resource instances that are descendants of this resource, unlike the <see cref="GetResources{TResource}()"/> interface of <see cref="Node"/>.</para>
    /// </remarks>
    public IEnumerable<TResource> GetResources<TResource>()
      where TResource : Resource
    {
      return client.GetInnerResources<TResource>(Uid);
    }

    /// <summary>
    /// Creates a resource of the specified type.
    /// </summary>
    /// <param name="type">Type of the resource instance to create. Valid types can be specified using <see cref="CreatableResources"/> and <see cref="ISpecificModule"/>. If an invalid type is specified, <see cref="GetLastSdkOperationError"/> will be set to <see cref="SdkOperationError.InvalidType"/>.</param>
    /// <returns>The resource created. If something failed null.</returns>
    /// <remarks>
    /// NOTE: The call is only used to eventually store configuration changes. In other words it is matched with a <see cref="SaveConfiguration"/> method.
    /// </remarks>
    public virtual IResource CreateResource(string type)
    {
      return CreateResource<Resource>(type, null);
    }

    /// <summary>
    /// Creates a resource of an inferred type, corresponding to <typeparamref name="TResource"/>, as specified.  
    /// </summary>
    /// <typeparam name="TResource">A TResource generic type parameter.</typeparam>
    /// <param name="resourceInterceptor">Optional. Called when an instance of IResource has been created so that the user can set the additional configurable properties (Name, Enabled, etc.) by calling methods on the resource instance.</param>
    /// <returns>An instance of type <typeparamref name="TResource"/>.</returns>
    /// <remarks>
    /// <para>This interface allows for typed and more strongly typed creating of resources, like this:
    /// var camera = client.CreateResource&lt;ICamera&gt;((cam) => { cam.Name = "Camera"; cam.Enabled = true; });
    /// If an invalid type is specified, <see cref="GetLastSdkOperationError"/> will be set to <see cref="SdkOperationError.InvalidType"/></para>
    /// <para>NOTE: The call is only used to eventually store configuration changes. In other words it is matched with a <see cref="SaveConfiguration"/> method.</para>
    /// </remarks>
    public TResource CreateResource<TResource>(Action<TResource> resourceInterceptor = null)
      where TResource : Resource
    {
      var type = typeof(TResource).GetResourceType();

      if (string.IsNullOrWhiteSpace(type))
      {
        return null;
      }

      return CreateResource(type, resourceInterceptor);
    }

    /// <summary>
    /// Remove a resource from the Xml.
    /// </summary>
    /// <param name="resource"></param>
    /// <returns></returns>
    protected static bool RemoveResourceXmlElement(Resource resource)
    {
      if (resource == null)
      {
        return false;
      }

      if (resource.xmlElement == null)
      {
        return false;
      }

      var resourcesElement = resource.xmlElement.ParentNode;
      if (resourcesElement != null)
      {
        return (resourcesElement.RemoveChild(resource.xmlElement) != null);
      }

      return false;
    }

    /// <summary>
    /// Call to create a status that afected this resource.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="statusLevel"></param>
    /// <param name="moduleUid"></param>
    /// <param name="uniqueTypeUid"></param>
    /// <param name="name"></param>
    /// <param name="path"></param>
    /// <param name="description"></param>
    /// <returns></returns>
    protected bool CreateStatus(StatusType type, StatusLevel statusLevel, Guid moduleUid, Guid uniqueTypeUid, string name, string path, string description)
    {
      if (HasStatus(name))
      {
        return false;
      }

      var statusElement = xmlElement.OwnerDocument.CreateElement("status");

      var statusesElement = xmlElement["statuses"];
      if (statusesElement == null)
      {
        statusesElement = xmlElement.OwnerDocument.CreateElement("statuses");
        xmlElement.AppendChild(statusesElement);
      }

      var innerStatus = new Status();
      innerStatus.Initialize(statusElement, type, statusLevel, uniqueTypeUid, moduleUid, Uid, name, path, description);

      if (AddInnerStatus(innerStatus))
      {
        statusesElement.AppendChild(statusElement);

        return true;
      }

      return false;
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Add an inner status.
    /// </summary>
    /// <param name="status">An inner <see cref="Status"/></param>
    internal bool AddInnerStatus(Status status)
    {
      if (disposed)
      {
        return false;
      }

      if (status == null)
      {
        return false;
      }

      innerStatusesLock.EnterUpgradeableReadLock();
      try
      {
        if (!innerStatuses.ContainsKey(status.Name))
        {
          innerStatusesLock.EnterWriteLock();
          try
          {
            innerStatuses.Add(status.Name, status);
            return true;
          }
          finally
          {
            innerStatusesLock.ExitWriteLock();
          }
        }
        return false;
      }
      finally
      {
        innerStatusesLock.ExitUpgradeableReadLock();
      }
    }

    /// <summary>
    /// Remove a status.
    /// </summary>
    /// <param name="name">Name of the <see cref="Status"/> to remove.</param>
    internal bool RemoveInnerStatus(string name)
    {
      if (disposed)
      {
        return false;
      }

      if (string.IsNullOrWhiteSpace(name))
      {
        return false;
      }

      innerStatusesLock.EnterUpgradeableReadLock();
      try
      {
        if (innerStatuses.ContainsKey(name))
        {
          innerStatusesLock.EnterWriteLock();
          try
          {

            var xmlElement = innerStatuses[name].xmlElement;
            if (xmlElement != null)
            {
              var parentXmlNode = xmlElement.ParentNode;
              if (parentXmlNode != null)
              {
                parentXmlNode.RemoveChild(xmlElement);
              }
            }

            return innerStatuses.Remove(name);
          }
          finally
          {
            innerStatusesLock.ExitWriteLock();
          }
        }

        return false;
      }
      finally
      {
        innerStatusesLock.ExitUpgradeableReadLock();
      }
    }

    /// <summary>
    /// Check whether or not a status exists.
    /// </summary>
    /// <param name="name">Name of the status to check for.</param>
    /// <returns>True if it exists; otherwise False.</returns>
    internal bool HasStatus(string name)
    {
      innerStatusesLock.EnterReadLock();
      try
      {
        return innerStatuses.ContainsKey(name);
      }
      finally
      {
        innerStatusesLock.ExitReadLock();
      }
    }

    /// <summary>
    /// Get an inner status.
    /// </summary>
    /// <param name="name">Name of the  <see cref="Status"/> to retrieve.</param>
    /// <returns>An inner <see cref="Status"/>; null, if not found.</returns>
    internal Status GetInnerStatus(string name)
    {
      if (disposed)
      {
        return null;
      }

      if (string.IsNullOrWhiteSpace(name))
      {
        return null;
      }

      innerStatusesLock.EnterReadLock();
      try
      {
        if (innerStatuses.ContainsKey(name))
        {
          return innerStatuses[name];
        }

        return null;
      }
      finally
      {
        innerStatusesLock.ExitReadLock();
      }
    }

    /// <summary>
    /// Get the inner statuses.
    /// </summary>
    /// <returns>An enumeration of inner <see cref="Status"/> instances.</returns>
    internal IEnumerable<Status> GetInnerStatuses()
    {
      if (disposed)
      {
        return new Status[0];
      }

      innerStatusesLock.EnterReadLock();
      try
      {
        return innerStatuses.Values.ToArray();
      }
      finally
      {
        innerStatusesLock.ExitReadLock();
      }
    }

    /// <summary>
    /// Remove all the inner statuses.
    /// </summary>
    internal void ClearInnerStatuses()
    {
      if (disposed)
      {
        return;
      }

      innerStatusesLock.EnterWriteLock();
      try
      {
        innerStatuses.Clear();

        var statusesElement = xmlElement["statuses"];
        if (statusesElement != null)
        {
          statusesElement.RemoveAll();
        }
      }
      finally
      {
        innerStatusesLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Call to create a privilege that afected this resource.
    /// </summary>
    /// <param name="moduleUid"></param>
    /// <param name="name"></param>
    /// <param name="path"></param>
    /// <param name="description"></param>
    /// <returns></returns>
    protected bool CreatePrivilege(Guid moduleUid, string name, string path, string description)
    {
      if (HasPrivilege(name))
      {
        return false;
      }

      var privilegeElement = xmlElement.OwnerDocument.CreateElement("privilege");

      var uniqueElement = xmlElement["privileges"];
      if (uniqueElement == null)
      {
        uniqueElement = xmlElement.OwnerDocument.CreateElement("privileges");
        xmlElement.AppendChild(uniqueElement);
      }

      var innerPrivilege = new Privilege();
      innerPrivilege.Initialize(privilegeElement, moduleUid, Uid, name, path, description);

      if (!AddInnerPrivilege(innerPrivilege))
      {
        return false;
      }

      uniqueElement.AppendChild(privilegeElement);

      return true;
    }

    /// <summary>
    /// Add an inner privilege.
    /// </summary>
    /// <param name="privilege"></param>
    internal bool AddInnerPrivilege(Privilege privilege)
    {
      if (disposed)
      {
        return false;
      }

      if (privilege == null)
      {
        return false;
      }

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
          finally
          {
            innerPrivilegesLock.ExitWriteLock();
          }
        }
        return false;
      }
      finally
      {
        innerPrivilegesLock.ExitUpgradeableReadLock();
      }
    }

    /// <summary>
    /// Remove an inner privilege.
    /// </summary>
    /// <param name="name">Name of the <see cref="Privilege"/> to remove.</param>
    internal bool RemoveInnerPrivilege(string name)
    {
      if (disposed)
      {
        return false;
      }

      if (string.IsNullOrWhiteSpace(name))
      {
        return false;
      }

      innerPrivilegesLock.EnterUpgradeableReadLock();
      try
      {
        if (innerPrivileges.ContainsKey(name))
        {
          innerPrivilegesLock.EnterWriteLock();
          try
          {

            var xmlElement = innerPrivileges[name].xmlElement;
            if (xmlElement != null)
            {
              var parentXmlNode = xmlElement.ParentNode;
              if (parentXmlNode != null)
              {
                parentXmlNode.RemoveChild(xmlElement);
              }
            }

            return innerPrivileges.Remove(name);
          }
          finally
          {
            innerPrivilegesLock.ExitWriteLock();
          }
        }

        return false;
      }
      finally
      {
        innerPrivilegesLock.ExitUpgradeableReadLock();
      }
    }

    /// <summary>
    /// Check whether or not a privilege exists.
    /// </summary>
    /// <param name="name">Name of the privilege to check for.</param>
    /// <returns>True if it exists; otherwise False.</returns>
    internal bool HasPrivilege(string name)
    {
      innerPrivilegesLock.EnterReadLock();
      try
      {
        return innerPrivileges.ContainsKey(name);
      }
      finally
      {
        innerPrivilegesLock.ExitReadLock();
      }
    }

    /// <summary>
    /// Get an inner privilege.
    /// </summary>
    /// <param name="name">Name of the privilege to retrieve.</param>
    /// <returns>An instance of <see cref="Privilege"/>; null, if not found.</returns>
    internal Privilege GetInnerPrivilege(string name)
    {
      if (disposed)
      {
        return null;
      }

      if (string.IsNullOrWhiteSpace(name))
      {
        return null;
      }

      innerPrivilegesLock.EnterReadLock();
      try
      {
        if (innerPrivileges.ContainsKey(name))
        {
          return innerPrivileges[name];
        }

        return null;
      }
      finally
      {
        innerPrivilegesLock.ExitReadLock();
      }
    }

    /// <summary>
    /// Get the inner privileges.
    /// </summary>
    /// <returns>An enumeration of inner <see cref="Privilege"/> instances.</returns>
    internal IEnumerable<Privilege> GetInnerPrivileges()
    {
      if (disposed)
      {
        return new Privilege[0];
      }

      innerPrivilegesLock.EnterReadLock();
      try
      {
        return innerPrivileges.Values.ToArray();
      }
      finally
      {
        innerPrivilegesLock.ExitReadLock();
      }
    }

    /// <summary>
    /// Remove all the inner privileges.
    /// </summary>
    internal void ClearInnerPrivileges()
    {
      if (disposed)
      {
        return;
      }

      innerPrivilegesLock.EnterWriteLock();
      try
      {
        innerPrivileges.Clear();

        var privilegesElement = xmlElement["privileges"];
        if (privilegesElement != null)
        {
          privilegesElement.RemoveAll();
        }
      }
      finally
      {
        innerPrivilegesLock.ExitWriteLock();
      }
    }

    /// <summary>
    /// Set the acquired state of a privilege.
    /// </summary>
    /// <param name="name">Name of the privilege to change the acquired state of.</param>
    /// <param name="isAcquired">Value to indicate whether or not the privilege is accuired.</param>
    internal void SetAcquiredPrivilege(string name, bool isAcquired)
    {
      if (disposed)
      {
        return;
      }

      innerPrivilegesLock.EnterUpgradeableReadLock();
      try
      {
        Privilege innerPrivilege = null;

        if (innerPrivileges.TryGetValue(name, out innerPrivilege))
        {
          SetAcquiredPrivilege(innerPrivilege, isAcquired);
        }
      }
      finally
      {
        innerPrivilegesLock.ExitUpgradeableReadLock();
      }
    }

    /// <summary>
    /// Set the acquired state of a privilege.
    /// </summary>
    /// <param name="privilege">An instance of <see cref="Privilege"/> to change the acquired state of.</param>
    /// <param name="isAcquired">Value to indicate whether or not the privilege is accuired.</param>
    internal void SetAcquiredPrivilege(Privilege privilege, bool isAcquired)
    {
      if (disposed)
      {
        return;
      }

      if (privilege.IsAcquired != isAcquired)
      {
        innerPrivilegesLock.EnterWriteLock();
        try
        {
          privilege.IsAcquired = isAcquired;
        }
        finally
        {
          innerPrivilegesLock.ExitWriteLock();
        }

        FireOnPrivilegeChanged(new PrivilegeChangedEventArgs(privilege, isAcquired));
      }
    }

    /// <summary>
    /// Not supported by this resource; always throws <see cref="NotSupportedException"/>.
    /// </summary>  
    public Task<AlarmsResult> GetAlarms()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Not supported by this resource; always throws <see cref="NotSupportedException"/>.
    /// </summary>
    public Task<AlarmsResult> GetActiveAlarms()
    {
      throw new NotSupportedException();
    }

    /// <summary>
    /// Not supported by this resource; always throws <see cref="NotSupportedException"/>.
    /// </summary>
    /// <param name="uid">The UID of an IServer instance for which to query and return associated alarms.</param>
    public Task<AlarmsResult> GetActiveAlarmsByGuid(Guid uid)
    {
      throw new NotSupportedException();
    }

    #endregion

    #region Events

    #region Public events

    /// <summary>
    /// Occurs when the acquired state of a privilege changes.
    /// </summary>
    public event PrivilegeChangedEventHandler OnPrivilegeChanged;

    /// <summary>
    /// Occurs when the value of a <see cref="Status"/> belonging to this resource changes.
    /// </summary>
    public event StatusEventHandler OnStatusChanged;

    #endregion

    #region Internal firers

    /// <summary>
    /// A default implementation that fires <see cref="OnPrivilegeChanged"/> that could be
    /// overridden by subclasses to handle known <see cref="IPrivilege"/> instances.
    /// </summary>
    /// <param name="e"></param>
    internal virtual void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
    {
      var handler = OnPrivilegeChanged;
      if (handler != null)
      {
        handler(this, e);
      }

      client.FireOnPrivilegeChanged(e);
    }

    /// <summary>
    /// A default implementation that fires <see cref="OnStatusChanged"/> that could be
    /// overridden by subclasses to handle known <see cref="IStatus"/> instances.
    /// </summary>
    /// <param name="e"></param>
    internal virtual void FireOnStatusChanged(StatusEventArgs e)
    {
      var onStatusChanged = OnStatusChanged;
      if (onStatusChanged != null)
      {
        onStatusChanged(this, e);
      }

      client.FireOnStatusChanged(e);
    }

    #endregion

    #endregion

    #region IDisposable

    protected override void Dispose(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          ClearInnerStatuses();
          ClearInnerPrivileges();

          innerStatusesLock.Dispose();
          innerPrivilegesLock.Dispose();
        }
        innerStatuses = null;
        innerStatusesLock = null;
        innerPrivileges = null;
        innerPrivilegesLock = null;

        node = null;

        disposed = true;
      }

      base.Dispose(disposing);
    }

    #endregion
  }
}
