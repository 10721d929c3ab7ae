/*
 * Builds Resource objects for an ExportClientSdk. It picks the class whose ResourceTypeAttribute
 * matches the type string, builds it with constructor arguments from the Windsor container,
 * initializes it with the client, XML element, owning module and optional parent resource, and
 * tracks it. The overload without an element creates one, appends it under the client's
 * "resources" element and assigns a new Guid. Release is the only one of these factory methods
 * that is tolerated after disposal.
 */
using Castle.Windsor;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

namespace Spark.Client.Sdk.Export.Factories
{
    /// <summary>
    /// Factory for Resource objects
    /// </summary>
    internal class ResourcesFactory : IDisposable
    {
        #region Private & Protected Fields

        /// <summary>
        /// Reference to container
        /// </summary>
        private readonly IWindsorContainer container;

        /// <summary>
        /// Collection of disposable resources
        /// </summary>
        private DisposableItemsCollection resources;

        /// <summary>
        /// Indicates whether the object is disposed
        /// </summary>
        private bool disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ResourcesFactory"/> class.
        /// </summary>
        public ResourcesFactory(IWindsorContainer container)
        {
            // Used to resolve the constructor arguments of each resource class.
            this.container = container;
            resources = new DisposableItemsCollection();
            disposed = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a new Resource
        /// </summary>
        public Resource Create(ExportClientSdk client, Module module, string type, Resource parent = null)
        {
            // Unlike the node and module factories, the type string is used unchanged as the
            // element name. XmlDocument.CreateElement throws XmlException if the string contains
            // whitespace.
            var xmlElement = client.xmlDocument.CreateElement(type);
            var resource = Create(client, xmlElement, module, type, parent);
            if (resource != null)
            {
                // Each resource lands directly under one "resources" element of the client root,
                // whatever its module or parent. The hierarchy is passed only to Initialize.
                var resourcesRoot = client.xmlElement["resources"];
                if (resourcesRoot == null)
                {
                    resourcesRoot = client.xmlDocument.CreateElement("resources");
                    client.xmlElement.AppendChild(resourcesRoot);
                }

                // Appended only once the resource was built and initialized.
                resourcesRoot.AppendChild(xmlElement);

                // A new Guid only for resources created from scratch, not for those built from
                // existing XML.
                resource.Uid = Guid.NewGuid();
            }

            return resource;
        }

        /// <summary>
        /// Create a new Resource initialized with an existing xml definition
        /// </summary>
        public Resource Create(ExportClientSdk client, XmlElement xmlElement, Module module, string type, Resource parent = null)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            // Client, module and type are validated. The parent may be null, meaning a top-level
            // resource.
            if (string.IsNullOrWhiteSpace(type))
            {
                throw new ArgumentNullException("type");
            }

            // Exact match on the attribute value, limited to the calling assembly and to
            // namespaces containing "Export".
            var resourceType = Assembly.GetCallingAssembly().GetTypesWithCustomAttribute<ResourceTypeAttribute>(true).FirstOrDefault(t => t.GetResourceType() == type && t.Namespace != null && t.Namespace.Contains("Export"));
            if (resourceType == null)
            {
                // An unmatched type string yields a plain Resource.
                resourceType = typeof(Resource);
            }

            // The resource is tracked before Initialize runs and stays tracked if Initialize
            // throws.
            var resource = CreateCore(resourceType);
            resource.Initialize(client, xmlElement, module, parent);
            return resource;
        }

        /// <summary>
        /// Release a Resource
        /// </summary>
        public void Release(Resource resource)
        {
            if (resource == null)
            {
                throw new ArgumentNullException("resource");
            }

            // After Dispose the collection is null, and releasing then does nothing instead of
            // throwing.
            if (resources != null)
            {
                resources.Remove(resource);
            }
        }

        #endregion

        #region Private Methods

        private Resource CreateCore(Type type)
        {
            // Parameters of the first public constructor that reflection returns are resolved from
            // the container.
            var ctor = type.GetConstructors().FirstOrDefault();
            if (ctor == null)
            {
                throw new ArgumentException(string.Format("Cannot create Resource for a type {0} because no constructor can be found.", type.Name));
            }

            var args = new List<Object>();
            ctor.GetParameters().ForEach(param=> args.Add(container.Resolve(param.ParameterType)));
            var resource = Activator.CreateInstance(type, args.ToArray()) as Resource;
            if (resource == null)
            {
                throw new ArgumentException(string.Format("Cannot create Resource for a type {0}, Activator.CreateInstance failed to return a valid Resource object.", type.Name));
            }

            // Tracked so Dispose releases it together with the others.
            resources.Add(resource);
            return resource;
        }

        /// <summary>
        /// Managed cleanup disposes every tracked resource, then nulls the collection, which
        /// Release checks for.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    resources.Dispose();
                }

                resources = null;

                disposed = true;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
