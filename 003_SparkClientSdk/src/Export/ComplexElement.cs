namespace Spark.Client.Sdk.Export
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Xml;
    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;

    internal abstract class ComplexElement : XmlEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexElement" /> class.
        /// </summary>
        protected ComplexElement() 
        {
            Resource = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComplexElement" /> class.
        /// </summary>
        /// <param name="xmlElement">The XML element.</param>
        /// <param name="resource">The resource.</param>
        protected ComplexElement(XmlElement xmlElement, Resource resource)
        {
            InternalInitialize(xmlElement, resource);
        }

        /// <summary>
        /// Internals the initialize.
        /// </summary>
        /// <param name="xmlElement">The XML element.</param>
        /// <param name="resource">The resource.</param>
        public void InternalInitialize(XmlElement xmlElement, Resource resource)
        {
            InternalInitialize(xmlElement);
            Resource = resource;
        }

        /// <summary>
        /// Gets the resource.
        /// </summary>
        /// <value>The resource.</value>
        public Resource Resource { get; protected set; }

        /// <summary>
        /// Gets the complex element.
        /// </summary>
        /// <typeparam name="TComplexElement">The type of the complex element.</typeparam>
        /// <param name="property">The property.</param>
        /// <returns>TComplexElement.</returns>
        protected TComplexElement GetComplexElement<TComplexElement>(Expression<Func<TComplexElement>> property) where TComplexElement : ComplexElement, new()
        {
            XmlElement xmlElement = GetXmlChildNode(ExpressionExtensions.GetMemberName(property));
            if (xmlElement != null)
            {
                TComplexElement complexElement = new TComplexElement();
                complexElement.InternalInitialize(xmlElement, Resource);
                return complexElement;
            }

            return null;
        }

        /// <summary>
        /// Gets the complex element collection.
        /// </summary>
        /// <typeparam name="TComplexElement">The type of the complex element.</typeparam>
        /// <param name="property">The property.</param>
        /// <returns>IEnumerable{``0}.</returns>
        protected IEnumerable<TComplexElement> GetComplexElementCollection<TComplexElement, T>(Expression<Func<IEnumerable<T>>> property) where TComplexElement : ComplexElement, new()
        {
            return GetComplexElementCollection<TComplexElement>(ExpressionExtensions.GetMemberName(property));
        }

        /// <summary>
        /// Gets the complex element collection.
        /// </summary>
        /// <typeparam name="TComplexElement">The type of the complex element.</typeparam>
        /// <param name="name">The name.</param>
        /// <returns>IEnumerable{``0}.</returns>
        protected IEnumerable<TComplexElement> GetComplexElementCollection<TComplexElement>(string name) where TComplexElement : ComplexElement, new()
        {
            List<TComplexElement> complexElements = new List<TComplexElement>();
            XmlElement xmlElement = GetXmlChildNode(name);
            if (xmlElement != null)
            {
                for (int n=0; n<xmlElement.ChildNodes.Count; ++n)
                {
                    XmlElement childElement = xmlElement.ChildNodes[n] as XmlElement;
                    if (childElement != null)
                    {
                        TComplexElement complexElement = new TComplexElement();
                        complexElement.InternalInitialize(childElement, Resource);
                        complexElements.Add(complexElement);
                    }
                }
            }

            return complexElements.ToArray();
        }

        protected virtual void UpdateModuleHasChanges()
        {
            if (Resource != null)
                Resource.UpdateModuleHasChanges();
        }

    }
}
