/*
 * Holds a privilege's fields as child elements of its own XML element; getters read them as text,
 * and the Guid fields go through ToSdkGuid. Reads never change the XML and return the default when
 * the element, or the XML element itself, is absent. Writes go through GetXmlChildNode, which
 * creates a missing child before its text is set. With no XML element bound, reads yield defaults
 * and writes do nothing.
 */
using System;
using System.Linq.Expressions;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    internal class Privilege : AbstractPrivilege
    {
        #region Fields

        internal XmlElement xmlElement;

        #endregion

        #region Constructors

        public Privilege()
            : base()
        {
            xmlElement = null;
        }

        internal void Initialize(XmlElement xmlElement)
        {
            this.xmlElement = xmlElement;
        }

        /// <summary>
        /// Binds the XML element first, because each SetElementValue call after it writes into that
        /// element; all five values are stored as text.
        /// </summary>
        internal void Initialize(XmlElement xmlElement, Guid moduleUid, Guid ownerUid, string name, string path, string description)
        {
            this.Initialize(xmlElement);

            SetElementValue(() => ModuleUid, moduleUid.ToSdkString());
            SetElementValue(() => OwnerUid, ownerUid.ToSdkString());
            SetElementValue(() => Name, name);
            SetElementValue(() => Path, path);
            SetElementValue(() => Description, description);
        }

        #endregion

        #region Public Properties

        [ElementName("module")]
        public override Guid ModuleUid
        {
            get
            {
                return GetElementValue(() => ModuleUid, "").ToSdkGuid();
            }
        }

        [ElementName("owner")]
        public override Guid OwnerUid
        {
            get
            {
                return GetElementValue(() => OwnerUid, "").ToSdkGuid();
            }
        }

        [ElementName("name")]
        public override string Name
        {
            get
            {
                return GetElementValue(() => Name, "");
            }
        }

        [ElementName("path")]
        public override string Path
        {
            get
            {
                return GetElementValue(() => Path, "");
            }
        }

        [ElementName("description")]
        public override string Description
        {
            get
            {
                return GetElementValue(() => Description, "");
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Returns the first child element with the given name, creating and appending an empty one
        /// when none exists, so a writer always has a node; returns null only when no XML element
        /// is bound.
        /// </summary>
        internal XmlElement GetXmlChildNode(string name)
        {
            if (xmlElement != null)
            {
                var node = xmlElement[name];

                if (node == null)
                {
                    node = xmlElement.OwnerDocument.CreateElement(name);
                    xmlElement.AppendChild(node);
                }

                return node;
            }

            return null;
        }

        /// <summary>
        /// Unlike GetXmlChildNode this never adds elements, so reading an absent field leaves the
        /// XML untouched.
        /// </summary>
        internal string GetElementValue(string name, string defaultValue)
        {
            var element = xmlElement != null ? xmlElement[name] : null;

            if (element != null)
            {
                return element.InnerText;
            }

            return defaultValue;
        }

        /// <summary>
        /// The element name is whatever GetMemberName returns for the property expression.
        /// </summary>
        internal string GetElementValue<T>(Expression<Func<T>> property, string defaultValue)
        {
            return GetElementValue(property.GetMemberName(), defaultValue);
        }

        internal void SetElementValue(string name, string value)
        {
            var element = GetXmlChildNode(name);

            if (element != null)
            {
                element.InnerText = value;
            }
        }

        internal void SetElementValue<T>(Expression<Func<T>> property, string value)
        {
            SetElementValue(property.GetMemberName(), value);
        }

        #endregion
    }
}
