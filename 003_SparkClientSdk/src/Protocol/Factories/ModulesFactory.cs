/*
 * Creates Module instances, or subclasses of Module, through reflection, resolving each
 * constructor argument from a Castle Windsor container. Both public Create overloads check their
 * arguments, take the concrete type from the protocol module or entity reference and fall back to
 * the base Module type. They then call CreateCore, which registers the instance in a disposable
 * collection, and finally Initialize. Release takes a module out of that collection, and Dispose
 * disposes the collection once.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Castle.Windsor;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Extensions;

namespace Spark.Client.Sdk.Protocol.Factories
{
    internal class ModulesFactory : IDisposable
    {
        private readonly IWindsorContainer container;

        /// <summary>
        /// Every module returned by CreateCore is added here; the field is null after Dispose.
        /// </summary>
        private DisposableItemsCollection modules;

        private bool disposed;

        public ModulesFactory(IWindsorContainer container)
        {
            this.container = container;
            modules = new DisposableItemsCollection();
            disposed = false;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public Module Create(SparkProtocolClientSdk client, Node node, Spark.Protocol.Interop.Client.Module protocolModule)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (protocolModule == null)
            {
                throw new ArgumentNullException("protocolModule");
            }

            // A null type from GetModuleType falls back to the base Module type.
            Type moduleType = protocolModule.GetModuleType();
            if (moduleType == null)
            {
                moduleType = typeof(Module);
            };

            // CreateCore has already registered the module when Initialize runs, so a module whose
            // Initialize throws stays held until Dispose.
            Module module = CreateCore(moduleType);
            module.Initialize(client, node, protocolModule);
            return module;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public Module Create(SparkProtocolClientSdk client, Node node, EntityReference entityReference)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            if (entityReference == null)
            {
                throw new ArgumentNullException("entityReference");
            }

            // Only references whose target category is Module are accepted; any other category
            // raises an ArgumentException naming both categories.
            if (entityReference.TargetCategory != EntityReferenceCategories.Module)
            {
                throw new ArgumentException(
                    string.Format(
                        "Cannot create Module entity from an entity reference of category '{0}': '{1}' category is needed.",
                        entityReference.TargetCategory, EntityReferenceCategories.Module), "entityReference");
            }

            Type moduleType = entityReference.GetTargetType();
            if (moduleType == null)
            {
                moduleType = typeof(Module);
            };

            Module module = CreateCore(moduleType);
            module.Initialize(client, node, entityReference);
            return module;
        }

        public void Release(Module module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            // Once removed, the module is no longer covered when this factory is disposed.
            modules.Remove(module);
        }

        private Module CreateCore( Type type )
        {
            // Takes the first public constructor that reflection reports; when there are several,
            // the pick follows reflection order, not parameter count.
            var ci = type.GetConstructors().FirstOrDefault();
            if( ci == null )
            {
                throw new ArgumentException(string.Format("Cannot create Module for a type {0} because no constructor can be found.", type.Name));
            }

            var args = new List<object>();
            // Each parameter is resolved from the container by its declared type, so every such
            // type must be registered there or Resolve throws.
            ci.GetParameters().ForEach(param => args.Add(container.Resolve(param.ParameterType)));

            // The as cast turns an instance that is not a Module into null, which is then reported
            // as an ArgumentException.
            var module = Activator.CreateInstance(type, args.ToArray()) as Module;
            if (module == null)
            {
                throw new ArgumentException(string.Format("Cannot create Module for a type {0}, Activator.CreateInstance failed to return a valid Module object.", type.Name));
            }
            
            modules.Add(module);
            return module;
        }

        /// <summary>
        /// Runs once; a second call finds disposed already set and does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    modules.Dispose();
                }
                modules = null;
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
