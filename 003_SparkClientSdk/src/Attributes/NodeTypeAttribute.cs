using System;

namespace Spark.Client.Sdk.Attributes
{
    /// <summary>
    /// Indicates which type of the node the class or property implements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal sealed class NodeTypeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NodeTypeAttribute"/> class with the 
        /// specified node type name.
        /// </summary>
        /// <param name="type">The node's type.</param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="type"/> parameter is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="type"/> parameter is an empty or whitespace string.
        /// </exception>
        public NodeTypeAttribute(string type)
        {
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }
            if (string.IsNullOrWhiteSpace(type))
            {
                throw new ArgumentException("Type cannot be an empty or whitespace string.", "type");
            }

            Type = type;
        }

        /// <summary>
        /// Gets the node's type.
        /// </summary>
        public string Type { get; private set; }
    }
}
