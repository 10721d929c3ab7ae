using System;

namespace Spark.Client.Sdk.Attributes
{
    /// <summary>
    /// Indicates the name of the entity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal sealed class ElementNameAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElementNameAttribute"/> class with the specified name.
        /// </summary>
        /// <param name="name">The entity's name.</param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="name"/> parameter is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="name"/> parameter is an empty or whitespace string.
        /// </exception>
        public ElementNameAttribute(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("Name cannot be an empty or whitespace string.", "name");
            }

            Name = name;
        }

        /// <summary>
        /// Gets the entity's name.
        /// </summary>
        public string Name { get; private set; }
    }
}
