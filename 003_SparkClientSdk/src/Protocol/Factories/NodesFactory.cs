/*
 * Creates Node instances, or subclasses of Node, through reflection, resolving each constructor
 * argument from a Castle Windsor container. Both Create overloads check their arguments, pick the
 * concrete type from the protocol node or the entity reference and fall back to the base Node
 * type. They then call CreateCore, which records the node in a disposable collection, and only
 * afterwards call Initialize. Release removes a node from that collection, and Dispose disposes
 * the collection once.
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
    internal class NodesFactory : IDisposable
    {
        private readonly IWindsorContainer container;

        /// <summary>
        /// Receives each node made by CreateCore; the field is null after Dispose.
        /// </summary>
        private DisposableItemsCollection nodes;

        private bool disposed;

        public NodesFactory(IWindsorContainer container)
        {
            this.container = container;
            nodes = new DisposableItemsCollection();
            disposed = false;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public Node Create(SparkProtocolClientSdk client, Spark.Protocol.Interop.Client.Node protocolNode)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            if (protocolNode == null)
            {
                throw new ArgumentNullException("protocolNode");
            }

            // A null type from GetNodeType falls back to the base Node type.
            Type nodeType = protocolNode.GetNodeType();
            if (nodeType == null)
            {
                nodeType = typeof(Node);
            };

            // The node is already held in the collection when Initialize runs, so an Initialize
            // failure leaves it held until Dispose.
            Node node = CreateCore(nodeType);
            node.Initialize(client, protocolNode);
            return node;
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
        public Node Create(SparkProtocolClientSdk client, EntityReference entityReference)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            if (entityReference == null)
            {
                throw new ArgumentNullException("entityReference");
            }

            // Only Node-category references are accepted; any other category raises an
            // ArgumentException that names both categories.
            if (entityReference.TargetCategory != EntityReferenceCategories.Node)
            {
                throw new ArgumentException(
                    string.Format(
                        "Cannot create Node entity from an entity reference of category '{0}': '{1}' category is needed.",
                        entityReference.TargetCategory, EntityReferenceCategories.Node), "entityReference");
            }

            Type nodeType = entityReference.GetTargetType();
            if (nodeType == null)
            {
                nodeType = typeof(Node);
            };

            Node node = CreateCore(nodeType);
            node.Initialize(client, entityReference);
            return node;
        }

        public void Release(Node node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            // After removal the node is not covered when this factory is disposed.
            nodes.Remove(node);
        }

        private Node CreateCore(Type type)
        {
            // The first public constructor reported by reflection is used, whatever its parameter
            // count.
            ConstructorInfo ci = type.GetConstructors().FirstOrDefault();
            if (ci == null)
            {
                throw new ArgumentException(string.Format("Cannot create Node for a type {0} because no constructor can be found.", type.Name));
            }

            var args = new List<object>();
            // Every parameter type must be registered in the container, or Resolve throws before
            // any instance exists.
            ci.GetParameters().ForEach(param => args.Add(container.Resolve(param.ParameterType)));

            // A created object that is not a Node becomes null through the as cast and raises an
            // ArgumentException.
            Node node = Activator.CreateInstance(type, args.ToArray()) as Node;
            if (node == null)
            {
                throw new ArgumentException(string.Format("Cannot create Node for a type {0}, Activator.CreateInstance failed to return a valid Module object.", type.Name));
            }
            
            nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Guarded by disposed, so repeated calls do nothing.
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

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
