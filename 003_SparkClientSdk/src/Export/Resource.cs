using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
	class Resource : AbstractResource, IResource
	{
		private Module module;
		private Resource parent;
		private bool disposed;

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="Resource"/> class.
		/// </summary>
		/// <param name="resourcesFactory">resource factory to use</param>
		public Resource(ResourcesFactory resourcesFactory) :
			base(resourcesFactory)
		{
			module = null;
			parent = null;
			disposed = false;
		}
		#endregion

		#region AbstractResource Implementation

		/// <inheritdoc/>
		public void Initialize(ExportClientSdk client, XmlElement xmlElement, Module module, Resource parent = null)
		{
			InternalInitialize(client, xmlElement, module, parent);
		}

		/// <inheritdoc/>
		protected virtual void InternalInitialize(ExportClientSdk client, XmlElement xmlElement, Module module, Resource parent = null)
		{
			InternalInitialize(client, xmlElement, module.Node as Node);

			this.module = module;
			this.parent = parent;

			ModuleUid = this.module.Uid;
			ParentUid = this.parent != null ? this.parent.Uid : this.module.Uid;
		}
		#endregion

		#region IEntity Implementation

		/// <inheritdoc/>
		internal override void CopyFrom(IEntity originalEntity)
		{
			var originalResource = originalEntity as IResource;
			if (originalResource == null) {
				throw new ArgumentException("Cannot initialize resource from entity if the entity is not an IResource.");
			}

			CopyPropertiesFrom(originalResource);
			CopyStatusesFrom(originalResource);
			CopyPrivilegesFrom(originalResource);
		}

		/// <inheritdoc/>
		internal override void CopyPropertiesFrom(IEntity originalEntity)
		{
			var originalResource = originalEntity as IResource;
			if (originalResource == null) {
				throw new ArgumentException("Cannot initialize resource from entity if the entity is not an IResource.");
			}	

			base.CopyPropertiesFrom(originalEntity);

			Enabled = originalResource.Enabled;
		}

		/// <inheritdoc/>
		public override IEnumerable<IEntity> Entities
		{
			get { return Resources; }
		}
		#endregion

		#region IResource Implementation
		/// <inheritdoc/>
		[ElementName("enabled")]
		public bool Enabled
		{
			get { return GetElementValue(() => Enabled, true.ToSdkString()).ToSdkBool(); }
			set { SetElementValue(() => Enabled, value.ToSdkString()); }
		}

		/// <inheritdoc/>
		public bool IsLocallyCreated
		{
			get { return false; }
		}

		/// <inheritdoc/>
		public bool IsLocallyChanged
		{
			get { return false; }
		}

		/// <inheritdoc/>
		public bool IsLocallyRemoved
		{
			get { return false; }
		}

		/// <inheritdoc/>
		public override string Type
		{
			get {
				string resourceType = GetType().GetResourceType();
				return (!string.IsNullOrWhiteSpace(resourceType)? resourceType : xmlElement.Name);
			}
		}

		/// <inheritdoc/>
		public IResource Parent
		{
			get { return parent; }
		}

		/// <inheritdoc/>
		public IModule Module
		{
			get { return module; }
		}

		/// <inheritdoc/>
		[ElementName("module")]
		public Guid ModuleUid
		{
			get { return GetElementValue(() => ModuleUid, Guid.Empty.ToSdkString()).ToSdkGuid(); }
			set { SetElementValue(() => ModuleUid, value.ToSdkString()); }
		}

        /// <inheritdoc/>
        public IEnumerable<string> ElementNames
        {
            get { return new string[0]; }
        }

        /// <inheritdoc/>
        public bool HasElement(string name)
        {
            return ElementNames.Any(n => n == name);
        }

        public override bool SetElementValue(string name, string value)
        {
            if (base.SetElementValue(name, value)) {
                UpdateModuleHasChanges();
                return true;
            }

            return false;
        }

		/// <summary>
		/// Gets the child XML node with the corresponding name and returns an instance of the complex element with it.
		/// </summary>
		/// <typeparam name="TComplexElement">Specifies the type of the complex element to create.</typeparam>
		/// <param name="name">XML node name that references the child complex element</param>
		/// <returns>
		/// The instance of the complex element is successfully retrieved; otherwise the default value of the complex element type.
		/// </returns>
		protected TComplexElement GetComplexElement<TComplexElement>(string name)
            where TComplexElement : ComplexElement, new()
        {
            XmlElement child = GetXmlChildNode(name);
            if (child != null) {
                var complexElement = new TComplexElement();
                complexElement.InternalInitialize(child, this);
                return complexElement;
            }
            return default(TComplexElement);
        }

		/// <summary>
		/// Gets the child XML node with the corresponding name of the specified property and returns an instance of the complex element with it.
		/// </summary>
		/// <typeparam name="TComplexElement">Specifies the type of the complex element to create.</typeparam>
		/// <param name="property">XML node name is retrieved from the specified property name.</param>
		/// <returns>
		/// The instance of the complex element is successfully retrieved; otherwise the default value of the complex element type.
		/// </returns>
        protected TComplexElement GetComplexElement<TComplexElement>(Expression<Func<TComplexElement>> property)
            where TComplexElement : ComplexElement, new()
        {
            return GetComplexElement<TComplexElement>(property.GetMemberName());
        }

		/// <summary>
		/// Gets the child XML node with the corresponding name of the specified property and returns a collection of complex element.
		/// </summary>
		/// <typeparam name="TComplexElement">Specifies the type of the complex elements to create.</typeparam>
		/// <typeparam name="T">Specifies the type of the collection elements. MUST be a base type of TComplexElement.</typeparam>
		/// <param name="property">XML node name is retrieved from the specified property name.</param>
		/// <returns>The collection of the complex element is successfully retrieved; otherwise an empty collection.</returns>
        protected IEnumerable<TComplexElement> GetComplexElementCollection<TComplexElement, T>(
            Expression<Func<IEnumerable<T>>> property) where TComplexElement : ComplexElement, new()
        {
            return GetComplexElementCollection<TComplexElement>(property.GetMemberName());
        }

		/// <summary>
		/// Gets the child XML node with the corresponding name and returns a collection of complex elements with its children node.
		/// </summary>
		/// <typeparam name="TComplexElement">Specifies the type of the complex elements to create.</typeparam>
		/// <param name="name">XML node name that references the child complex element</param>
		/// <returns>The collection of complex elements is successfully retrieved from the children nodes; otherwise an empty collection.</returns>
        protected IEnumerable<TComplexElement> GetComplexElementCollection<TComplexElement>(string name)
            where TComplexElement : ComplexElement, new()
        {
            var complexElements = new List<TComplexElement>();
            XmlElement node = GetXmlChildNode(name);
            if (node != null) {
				for (var nodeIndex = 0; nodeIndex < node.ChildNodes.Count; nodeIndex++) {
                    var child = node.ChildNodes[nodeIndex] as XmlElement;
                    if (child != null) {
                        var complexElement = new TComplexElement();
                        complexElement.InternalInitialize(child, this);
                        complexElements.Add(complexElement);
                    }
                }
            }
            return complexElements.ToArray();
        }

		/// <inheritdoc/>
		protected override TResource CreateResource<TResource>(string type, Action<TResource> resourceInterceptor)
		{
			if (xmlElement != null) {
				var innerResource = resourcesFactory.Create(client, module, type, this) as TResource;
				if (innerResource != null) {
					if (resourceInterceptor != null) {
						resourceInterceptor(innerResource);
					}
					
                    if (client.AddInnerResource(innerResource)) {
                        FireOnResourceAppear(new ResourceEventArgs(innerResource, true));
						innerResource.SetConnectionStatus(module.IsConnected);
						module.UpdateHasChanges();
						return innerResource;
					}
					
                    RemoveResourceXmlElement(innerResource);
					resourcesFactory.Release(innerResource);
				}
			}
			return null;
		}

		/// <inheritdoc/>
        public virtual bool Remove()
        {
            if (RemoveResourceXmlElement(this))
            {
                bool resourceRemoved = client.RemoveInnerResource(Uid);
                module.UpdateHasChanges();
				return resourceRemoved;
			}
			return false;
        }

		/// <inheritdoc/>
		public string GenerateDefaultName(string defaultNamePrefix)
		{
			var existingResources = client.GetInnerResources(Type).Where(r => r.Name.StartsWith(defaultNamePrefix, StringComparison.InvariantCultureIgnoreCase));
			for (uint i = 1; i < uint.MaxValue; i++) {
				string name = string.Format("{0} {1}", defaultNamePrefix, i);
				if (!existingResources.Any(r => r.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))) {
					return name;
				}
			}
			return defaultNamePrefix;
		}
		#endregion

		#region Internal Methods
		/// <summary>
		/// Updates the flag indicating that the module has changes.
		/// </summary>
		internal void UpdateModuleHasChanges()
		{
            if (module != null) {
                module.UpdateHasChanges();
            }
		}

        internal bool CreateStatus(StatusType type, StatusLevel level, Guid uniqueTypeUid, string name, string path, string description)
        {
            return CreateStatus(type, level, ModuleUid, uniqueTypeUid, name, path, description);
        }

        internal bool CreatePrivilege(string name, string path, string description)
        {
            return CreatePrivilege(ModuleUid, name, path, description);
        }

		internal void CopyStatusesFrom(IResource resource)
		{
			if (resource == null) {
				throw new ArgumentNullException("resource");
			}

            innerStatusesLock.EnterWriteLock();
            try {
                ClearInnerStatuses();

                resource.Statuses.ForEach(s => CreateStatus(s.Type, s.Level, s.UniqueTypeUid, s.Name, s.Path, s.Description));
            }
            finally {
                innerStatusesLock.ExitWriteLock();
            }
        }

		internal void CopyPrivilegesFrom(IResource resource)
		{
			if (resource == null) {
				throw new ArgumentNullException("resource");
			}

            innerPrivilegesLock.EnterWriteLock();
			try {
                ClearInnerPrivileges();

	            resource.Privileges.ForEach(p => CreatePrivilege(p.Name, p.Path, p.Description));
			} finally {
                innerPrivilegesLock.ExitWriteLock();
            }
        }

		internal override void SetInitialStatusesValues()
        {
        }

		/// <inheritdoc/>
		public event ResourceEventHandler OnResourceAppear;

		/// <inheritdoc/>
		public event ResourceEventHandler OnResourceExpire;

		/// <inheritdoc/>
		public event ResourceEventHandler OnResourceChanged;

		/// <inheritdoc/>
		public event ResourceEventHandler OnResourceChanging;

		/// <summary>
		/// Fires the OnResourceAppear event.
		/// </summary>
		/// <param name="e">event parameters</param>
		internal virtual void FireOnResourceAppear(ResourceEventArgs e)
		{
            if (OnResourceAppear != null)
				OnResourceAppear(this, e);

			module.FireOnResourceAppear(e);
		}

		/// <summary>
		/// Fires the OnResourceExpire event.
		/// </summary>
		/// <param name="e">event parameters</param>
		internal virtual void FireOnResourceExpire(ResourceEventArgs e)
		{
			if (OnResourceExpire != null)
				OnResourceExpire(this, e);

			module.FireOnResourceExpire(e);
		}

		/// <summary>
		/// Fires the OnResourceChanged event and recursively on the parent resource.
		/// </summary>
		internal virtual void FireOnResourceChanged()
		{
			var e = new ResourceEventArgs(this, false);
			if (OnResourceChanged != null)
				OnResourceChanged(this, e);

			if (parent != null) {
				parent.FireOnResourceChanged();
				module.FireOnResourceChanged(e);
			}
			else if (module != null) {
				module.FireOnResourceChanged(e);
			}
		}

		/// <summary>
		/// Fires the OnResourceChanging event and recursively on the parent resource.
		/// </summary>
		internal virtual void FireOnResourceChanging()
		{
			var e = new ResourceEventArgs(this, false);
			if (OnResourceChanging != null)
				OnResourceChanging(this, e);

			if (parent != null) {
				parent.FireOnResourceChanging();
				module.FireOnResourceChanging(e);
			}
			else if (module != null) {
				module.FireOnResourceChanging(e);
			}
		}
		#endregion

		/// <inheritdoc/>
		public override string ToString()
		{
			return string.Format("Name: {0} - Type: {1} - Module: {2} - Resource Uid: {3}", DisplayName, Type, module.Name, Uid);
		}

		#region IDisposable Implementation
		/// <inheritdoc/>
		protected override void Dispose(bool disposing)
		{
			if (!disposed) {
				module = null;

				disposed = true;
			}
			base.Dispose(disposing);
		}
		#endregion
	}
}
