/*
 * Builds Node objects for an ExportClientSdk. It picks the class whose NodeTypeAttribute matches
 * the type string, builds it with constructor arguments from the Windsor container, initializes it
 * with the client and an XML element, and tracks it for disposal. The overload without an element
 * creates one, appends it under the client's "nodes" element (created when absent) and assigns a
 * new Guid. Unlike modules, a node has no owner argument.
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
    /// Factory for Node objects
    /// </summary>
    internal class NodesFactory : IDisposable
    {
        #region Private & Protected Fields

        /// <summary>
        /// Reference to container
        /// </summary>
        private readonly IWindsorContainer container;

        /// <summary>
        /// Collection of disposable nodes
        /// </summary>
        private DisposableItemsCollection nodes;

        /// <summary>
        /// Indicates whether the object is disposed
        /// </summary>
        private bool disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NodesFactory"/> class.
        /// </summary>
        public NodesFactory(IWindsorContainer container)
        {
            // Used to resolve the constructor arguments of each node class.
            this.container = container;
            nodes = new DisposableItemsCollection();
            disposed = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a new Node
        /// </summary>
        public Node Create(ExportClientSdk client, string type)
        {
            // Whitespace is stripped so the type string can serve as an element name. The lookup
            // below uses the unstripped string.
            var typeWhiteSpacesTrimmed = type.TrimAllWhiteSpaces();
            var xmlElement = client.xmlDocument.CreateElement(typeWhiteSpacesTrimmed);
            var node = Create(client, xmlElement, type);
            if (node != null)
            {
                // Looks up an existing "nodes" child of the client's root element; null means this
                // is the first node.
                var nodesRoot = client.xmlElement["nodes"];
                if (nodesRoot == null)
                {
                    nodesRoot = client.xmlDocument.CreateElement("nodes");
                    client.xmlElement.AppendChild(nodesRoot);
                }

                // Appended only after construction and Initialize succeed.
                nodesRoot.AppendChild(xmlElement);

                // A fresh Guid is set only for nodes created from scratch.
                node.Uid = Guid.NewGuid();
            }

            return node;
        }

        /// <summary>
        /// Create a new Node initialized with an existing xml definition
        /// </summary>
        public Node Create(ExportClientSdk client, XmlElement xmlElement, string type)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            // Only the client and type are validated. The XML element is passed to Initialize
            // unchecked.
            if (string.IsNullOrWhiteSpace(type))
            {
                throw new ArgumentNullException("type");
            }

            // Exact match on the attribute value, limited to classes in the calling assembly whose
            // namespace contains "Export".
            var nodeType = Assembly.GetCallingAssembly().GetTypesWithCustomAttribute<NodeTypeAttribute>(true).FirstOrDefault(t => t.GetNodeType() == type && t.Namespace != null && t.Namespace.Contains("Export"));
            if (nodeType == null)
            {
                // Unmatched type strings produce a plain Node.
                nodeType = typeof(Node);
            }

            // The node is already tracked when Initialize runs.
            var node = CreateCore(nodeType);
            node.Initialize(client, xmlElement);
            return node;
        }

        /// <summary>
        /// Release a Node
        /// </summary>
        public void Release(Node node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            nodes.Remove(node);
        }

        #endregion

        #region Private Methods

        private Node CreateCore(Type type)
        {
            // Parameters of the first public constructor are resolved from the container in
            // declaration order.
            var ctor = type.GetConstructors().FirstOrDefault();
            if (ctor == null)
            {
                throw new ArgumentException(string.Format("Cannot create Node for a type {0} because no constructor can be found.", type.Name));
            }

            var args = new List<Object>();
            ctor.GetParameters().ForEach(param => args.Add(container.Resolve(param.ParameterType)));
            var node = Activator.CreateInstance(type, args.ToArray()) as Node;
            if (node == null)
            {
                throw new ArgumentException(string.Format("Cannot create Node for a type {0}, Activator.CreateInstance failed to return a valid Module object.", type.Name));
            }

            // Tracked so Dispose can release it with the rest.
            nodes.Add(node);
            return node;
        }

        /// <summary>
        /// After disposal the collection field is null, so the factory cannot be used again.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    nodes.Dispose();
                }

                nodes = null;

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
