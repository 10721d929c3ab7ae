/*
 * Base class for SDK objects backed by an XML element. Values live as text in named child
 * elements; reads fall back to a default, and writes create the child on demand. The expression
 * overloads take the name from a property expression, so derived classes write GetElementValue(()
 * => Prop, ...). InternalInitialize must attach an element first: until then reads return defaults
 * and writes are dropped.
 */
using System;
using System.Xml;

namespace Spark.Client.Sdk.Export
{
    using Extensions;
    using System.Linq.Expressions;

    abstract class XmlEntity
    {

        #region Internal XML Element source

        internal XmlElement xmlElement;

        #endregion // Internal XML Element source
        


        protected XmlEntity() 
        {
            this.xmlElement = null;
        }

        protected void InternalInitialize(XmlElement xmlElem)
        {
            this.xmlElement = xmlElem;
        }


        /// <summary>
        /// Get the text value for the child element with the specified name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        public virtual string GetElementValue(string name, string defaultValue)
        {
            // Only a direct child with that name counts. If no element is attached or there is no
            // such child, the default comes back, and nothing is created on a read.
            XmlElement _child = this.xmlElement != null ? this.xmlElement[name] : null;

            if (_child != null)
                return _child.InnerText;

            return defaultValue;
        }

        /// <summary>
        /// Set the text value for the child element with the specified name
        /// </summary>
        /// <param name="name"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual bool SetElementValue(string name, string value)
        {
            XmlElement _child = this.GetXmlChildNode(name);

            if (_child != null)
            {
                // Setting InnerText replaces any content the child had.
                _child.InnerText = value;
                return true;
            }

            // Returns false only when no element is attached or it has no owner document, so no
            // child could be found or made.
            return false;
        }


        protected virtual XmlElement GetXmlChildNode(string name)
        {
            if (xmlElement != null)
            {
                XmlElement _child = xmlElement[name];

                if (_child == null)
                {
                    // A missing child is created in the owning document and appended last. Without
                    // an owner document, null is returned.
                    if (xmlElement.OwnerDocument != null)
                    {
                        _child = xmlElement.OwnerDocument.CreateElement(name);
                        xmlElement.AppendChild(_child);
                    }
                }

                return _child;
            }

            return null;
        }

        protected virtual XmlElement GetXmlChildNode<T>(Expression<Func<T>> property)
        {
            return this.GetXmlChildNode(property.GetMemberName());
        }

        protected virtual string GetElementValue<T>(Expression<Func<T>> property, string defaultValue = "")
        {
            return this.GetElementValue(property.GetMemberName(), defaultValue);
        }

        /// <summary>
        /// When the write fails, the optional callback receives the element name. Without a
        /// callback, the failure is silent.
        /// </summary>
        protected virtual void SetElementValue<T>(Expression<Func<T>> property, string value, Action<string> onElementNameNotFoundAction = null)
        {
            string name_ = property.GetMemberName();
            if (!this.SetElementValue(name_, value))
                if (onElementNameNotFoundAction != null)
                    onElementNameNotFoundAction(name_);
        }

    }
}
