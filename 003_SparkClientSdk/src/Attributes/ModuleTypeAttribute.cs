using System;

namespace Spark.Client.Sdk.Attributes
{
    /// <summary>
    /// Indicates which type of the module the class or property implements.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    internal sealed class ModuleTypeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleTypeAttribute"/> class with the 
        /// specified module type name.
        /// </summary>
        /// <param name="type">The module's type.</param>
        /// <exception cref="ArgumentNullException">
        /// If <paramref name="type"/> parameter is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// If <paramref name="type"/> parameter is an empty or whitespace string.
        /// </exception>
        public ModuleTypeAttribute(string type)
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
        /// Gets the module's type.
        /// </summary>
        public string Type { get; private set; }
    }
}
