/*
 * Creates Resource instances, or subclasses of Resource, through reflection, resolving each
 * constructor argument from a Castle Windsor container. Both Create overloads check their
 * arguments, take the concrete type from the protocol resource or the entity reference and fall
 * back to the base Resource type. They then call CreateCore, which holds the instance in a
 * disposable collection, and then call Initialize with the client, the module and the optional
 * parent. Release removes a resource and is a no-op after Dispose; Dispose disposes the collection
 * once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using Castle.Windsor;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Extensions;

namespace Spark.Client.Sdk.Protocol.Factories
{
    internal class ResourcesFactory : IDisposable
    {
        private readonly IWindsorContainer container;

        /// <summary>
        /// Receives each resource made by CreateCore; it is set to null by Dispose, which Release
        /// checks for.
        /// </summary>
        private DisposableItemsCollection resources;

        private bool disposed;

        public ResourcesFactory( IWindsorContainer container)
        {
            this.container = container;
            resources = new DisposableItemsCollection();
            disposed = false;
        }

        /// <summary>
        /// parent is optional and defaults to null; it is passed to Initialize unchanged.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public Resource Create(SparkProtocolClientSdk client, Module module, Spark.Protocol.Interop.Common.Resource protocolResource, Resource parent = null)
        {
            if( client == null )
            {
                throw new ArgumentNullException("client");
            }
            if( module == null )
            {
                throw new ArgumentNullException("module");
            }
            if( protocolResource == null )
            {
                throw new ArgumentNullException("protocolResource");
            }

            // A null type from GetResourceType falls back to the base Resource type.
            Type resourceType = protocolResource.GetResourceType();
            if( resourceType == null )
            {
                resourceType = typeof(Resource);
            };

            // Already held by the collection when Initialize runs, so an Initialize failure leaves
            // it held until Dispose.
            Resource resource = CreateCore(resourceType);
            resource.Initialize(client, module, protocolResource, parent);
            return resource;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public Resource Create(SparkProtocolClientSdk client, Module module, EntityReference entityReference, Resource parent = null)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            if (entityReference == null)
            {
                throw new ArgumentNullException("entityReference");
            }

            // Only Resource-category references are accepted; any other category raises an
            // ArgumentException naming both categories.
            if (entityReference.TargetCategory != EntityReferenceCategories.Resource)
            {
                throw new ArgumentException(
                    string.Format(
                        "Cannot create Resource entity from an entity reference of category '{0}': '{1}' category is needed.",
                        entityReference.TargetCategory, EntityReferenceCategories.Resource), "entityReference");
            }

            Type resourceType = entityReference.GetTargetType();
            if (resourceType == null)
            {
                resourceType = typeof(Resource);
            };

            Resource resource = CreateCore(resourceType);
            resource.Initialize(client, module, entityReference, parent);
            return resource;
        }

        public void Release(Resource resource)
        {
            if (resource == null)
            {
                throw new ArgumentNullException("resource");
            }

            // After Dispose the collection is null; the check makes Release a no-op then, although
            // a null resource still throws above.
            if (resources != null)
            {
                resources.Remove(resource);
            }
        }

        private Resource CreateCore(Type type)
        {
            // Uses the first public constructor that reflection returns, whatever its parameter
            // count.
            ConstructorInfo ci = type.GetConstructors().FirstOrDefault();
            if (ci == null)
            {
                throw new ArgumentException(string.Format("Cannot create Resource for a type {0} because no constructor can be found.", type.Name));
            }

            var args = new List<object>();
            // Each parameter type is resolved from the container, so an unregistered type makes
            // Resolve throw before any instance exists.
            ci.GetParameters().ForEach(param => args.Add(container.Resolve(param.ParameterType)));

            // The as cast turns an instance of a type that does not derive from Resource into
            // null, which is then reported as an ArgumentException.
            Resource resource = Activator.CreateInstance(type, args.ToArray()) as Resource;
            if (resource == null)
            {
                throw new ArgumentException(string.Format("Cannot create Resource for a type {0}, Activator.CreateInstance failed to return a valid Resource object.", type.Name));
            }

            resources.Add(resource);
            return resource;
        }

        /// <summary>
        /// Guarded by disposed, so only the first call disposes and clears the collection.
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

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
