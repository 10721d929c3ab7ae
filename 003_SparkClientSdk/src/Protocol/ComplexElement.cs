/*
 * Wraps one protocol Element together with its owning Resource so subclasses can read and write
 * child elements by name, with names taken from property expressions. A read returns the child's
 * value if present. Otherwise it returns the resource's entity-reference value when the resource
 * was built from one, and the caller's default in all other cases. Writes only touch existing,
 * writable children whose value differs, and report the change up to the resource.
 */
using System;
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Common;

namespace Spark.Client.Sdk.Protocol
{
    internal abstract class ComplexElement
    {
        /// <summary>
        /// Leaves both properties null; GetComplexElement fills them right after construction.
        /// </summary>
        protected ComplexElement()
        {
            Resource = null;
            ProtocolElement = null;
        }

        protected ComplexElement(Resource resource, Element protocolElement)
        {
            Resource = resource;
            ProtocolElement = protocolElement;
        }

        public Resource? Resource { get; set; }

        public Element? ProtocolElement { get; set; }

        protected Element GetElement<T>(Expression<Func<T>> property)
        {
            return GetElement(property.GetMemberName());
        }

        protected Element GetElement(string name)
        {
            // With no wrapped element every lookup yields null, so reads fall back to the other
            // sources and writes do nothing.
            if (ProtocolElement is null) return null;
            return ProtocolElement.GetElement(name);
        }

        protected string GetElementValue<T>(Expression<Func<T>> property, string defaultValue)
        {
            return GetElementValue(property.GetMemberName(), defaultValue);
        }

        protected string GetElementValue(string name, string defaultValue)
        {
            Element element = GetElement(name);
            if (element is object)
            {
                return element.Value;
            }
            if ((Resource is object) && Resource.IsCreatedFromEntityReference)
            {
                return Resource.GetEntityReferenceValue(name, defaultValue);
            }

            return defaultValue;
        }

        protected void SetElementValue<T>(Expression<Func<T>> property, string value)
        {
            SetElementValue(property.GetMemberName(), value);
        }

        protected void SetElementValue(string name, string value)
        {
            Element element = GetElement(name);
            // Missing or read-only children are silently ignored. An equal value is skipped, so
            // the module is not marked as changed when nothing actually changed.
            if ((element is object) && !element.ReadOnly && (!object.Equals(element.Value, value)))
            {
                element.Value = value;
                if (element.Type == Element.ElementType.Encrypted)
                {
                    element.Encryption = string.Empty;
                }
                UpdateModuleHasChanges();
            }
        }

        /// <summary>
        /// Returns null when the child element is absent. The new wrapper shares this wrapper's
        /// Resource, so its writes report to the same resource.
        /// </summary>
        protected TComplexElement GetComplexElement<TComplexElement>(Expression<Func<TComplexElement>> property) where TComplexElement : ComplexElement, new()
        {
            Element protocolElement = GetElement(property);
            if (protocolElement is object)
            {
                TComplexElement complexElement = new TComplexElement();
                complexElement.Resource = Resource;
                complexElement.ProtocolElement = protocolElement;
                return complexElement;
            }

            return null;
        }

        /// <summary>
        /// Does nothing when Resource is null.
        /// </summary>
        protected virtual void UpdateModuleHasChanges()
        {
            if (Resource is object) Resource.UpdateModuleHasChanges();
        }
    }
}
