/*
 * Builds Module objects for an ExportClientSdk. It picks a concrete class whose
 * ModuleTypeAttribute matches the type string, builds it with constructor arguments resolved from
 * the Windsor container, and initializes it with the client, an XML element and the owning node.
 * Every created module is tracked in a disposable collection until Release or Dispose. The
 * overload without an XML element also creates a new element, appends it under the client's
 * "modules" element (creating that element on first use) and assigns a fresh Guid.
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
    /// Factory for Module objects
    /// </summary>
    internal class ModulesFactory : IDisposable
    {
        #region Private & Protected Fields

        /// <summary>
        /// Reference to container
        /// </summary>
        private readonly IWindsorContainer container;

        /// <summary>
        /// Collection of disposable modules
        /// </summary>
        private DisposableItemsCollection modules;

        /// <summary>
        /// Indicates whether the object is disposed
        /// </summary>
        private bool disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ModulesFactory"/> class.
        /// </summary>
        public ModulesFactory(IWindsorContainer container)
        {
            // Used to resolve the constructor arguments of each module class.
            this.container = container;
            modules = new DisposableItemsCollection();
            disposed = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a new Module
        /// </summary>
        public Module Create(ExportClientSdk client, Node node, string type)
        {
            // The whitespace-stripped string names the XML element, while the original string
            // drives the type lookup in the other overload.
            var typeWhiteSpacesTrimmed = type.TrimAllWhiteSpaces();
            var xmlElement = client.xmlDocument.CreateElement(typeWhiteSpacesTrimmed);
            var module = Create(client, xmlElement, node, type);
            if (module != null)
            {
                // The XmlElement indexer returns the first child element named "modules", or null
                // when there is none yet.
                var modulesRoot = client.xmlElement["modules"];
                if (modulesRoot == null)
                {
                    modulesRoot = client.xmlDocument.CreateElement("modules");
                    client.xmlElement.AppendChild(modulesRoot);
                }

                // The element joins the document only after the module was built and initialized,
                // so a failure there adds nothing to the XML.
                modulesRoot.AppendChild(xmlElement);

                // Only newly created modules get a Guid here. The overload that takes an existing
                // element sets no Uid itself.
                module.Uid = Guid.NewGuid();
            }

            return module;
        }

        /// <summary>
        /// Create a new Module initialized with an existing xml definition
        /// </summary>
        public Module Create(ExportClientSdk client, XmlElement xmlElement, Node node, string type)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (string.IsNullOrWhiteSpace(type))
            {
                throw new ArgumentNullException("type");
            }

            // The search covers only the assembly that called this method. It matches the
            // attribute value exactly and requires a namespace containing "Export"; the first
            // match wins.
            var moduleType = Assembly.GetCallingAssembly().GetTypesWithCustomAttribute<ModuleTypeAttribute>(true).FirstOrDefault(t => t.GetModuleType() == type && t.Namespace != null && t.Namespace.Contains("Export"));
            if (moduleType == null)
            {
                // An unknown type string falls back to the plain Module class, so no error is
                // raised for it.
                moduleType = typeof(Module);
            }

            // CreateCore registers the module for tracking before Initialize runs, so it stays
            // tracked even if Initialize throws.
            var module = CreateCore(moduleType);
            module.Initialize(client, xmlElement, node);
            return module;
        }

        /// <summary>
        /// Release a Module
        /// </summary>
        public void Release(Module module)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            modules.Remove(module);
        }

        #endregion

        #region Private Methods

        private Module CreateCore(Type type)
        {
            // Takes the first public constructor that reflection returns and resolves each of its
            // parameters from the container by parameter type.
            var ctor = type.GetConstructors().FirstOrDefault();
            if (ctor == null)
            {
                throw new ArgumentException(string.Format("Cannot create Module for a type {0} because no constructor can be found.", type.Name));
            }

            var args = new List<Object>();
            ctor.GetParameters().ForEach(param => args.Add(container.Resolve(param.ParameterType)));
            // Activator matches a constructor to the argument values. The as-cast turns a
            // non-Module result into null, which is rejected below.
            var module = Activator.CreateInstance(type, args.ToArray()) as Module;
            if (module == null)
            {
                throw new ArgumentException(string.Format("Cannot create Module for a type {0}, Activator.CreateInstance failed to return a valid Module object.", type.Name));
            }

            // Tracked so that Dispose releases every module this factory built.
            modules.Add(module);
            return module;
        }

        /// <summary>
        /// Managed cleanup disposes the tracked collection. The field is then nulled, so Create or
        /// Release after disposal throws.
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

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
