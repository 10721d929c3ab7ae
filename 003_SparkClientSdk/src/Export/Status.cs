/*
 * Holds one status entry. Its descriptive fields (type, level, module, owner, unique type id,
 * name, path, description) are stored as child elements of an XML element, while its current value
 * is kept in memory. A status is created empty and then given its element through Initialize; the
 * longer overload also writes every field and recomputes Category from the path. The typed
 * Set*Value methods all go through UpdateValue, which records the previous value and a UTC
 * timestamp only when the text really changes.
 */
using System;
using System.Linq.Expressions;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    class Status : AbstractStatus
    {
        #region Initialize

        /// <summary>
        /// Null until Initialize runs; while it is null, reads return their defaults and writes are
        /// dropped.
        /// </summary>
        internal XmlElement xmlElement;
        /// <summary>
        /// Stays DateTime.MinValue until UpdateValue first records a change.
        /// </summary>
        DateTime timestampUtc;

        public Status()
        {
            xmlElement = null;
            timestampUtc = DateTime.MinValue;
            Category = string.Empty;
        }

        internal void Initialize(XmlElement xmlElement)
        {
            this.xmlElement = xmlElement;
            // Category is derived from the path text the element already holds, or from the empty
            // default if there is no path element.
            Category = ParseCategory(Path);
        }

        internal void Initialize(XmlElement xmlElement, StatusType type, StatusLevel statusLevel, Guid uniqueTypeUid, Guid moduleUid, Guid ownerUid, string name, string path, string description)
        {
            // The element must be attached first; before that, SetElementValue has no node to
            // write into and every value would be lost.
            Initialize(xmlElement);
            SetElementValue(() => Type, type.ToSdkString());
            SetElementValue(() => Level, statusLevel.ToSdkString());
            
            SetElementValue(() => UniqueTypeUid, uniqueTypeUid.ToSdkString());
            SetElementValue(() => ModuleUid, moduleUid.ToSdkString());
            SetElementValue(() => OwnerUid, ownerUid.ToSdkString());
            SetElementValue(() => Name, name);
            SetElementValue(() => Path, path);
            // Category is parsed again because the path was just written; the value set inside the
            // first Initialize call reflects the old path.
            Category = ParseCategory(Path);
            SetElementValue(() => Description, description);
        }

        #endregion

        #region new values - properties 

        [ElementName("type")]
        public override StatusType Type
        {
            // A missing type element reads as StatusType.None, converted to text and parsed back
            // through the SDK string conversions.
            get { return (GetElementValue(() => Type, StatusType.None.ToSdkString())).ToSdkStatusType(); }
        }

        [ElementName("level")]
        public override StatusLevel Level
        {
            get { return (GetElementValue(() => Level, StatusLevel.Basic.ToSdkString())).ToSdkStatusLevel(); }
        }

        [ElementName("module")]
        public override Guid ModuleUid
        {
            get { return GetElementValue(() => ModuleUid, string.Empty).ToSdkGuid(); }
        }

        [ElementName("uniqueTypeUid")]
        public override Guid UniqueTypeUid
        {
            get { return GetElementValue(() => UniqueTypeUid, string.Empty).ToSdkGuid(); }
        }

        [ElementName("owner")]
        public override Guid OwnerUid
        {
            get { return GetElementValue(() => OwnerUid, string.Empty).ToSdkGuid(); }
        }

        [ElementName("name")]
        public override string Name
        {
            get { return GetElementValue(() => Name, string.Empty); }
        }

        [ElementName("path")]
        public override string Path
        {
            get { return GetElementValue(() => Path, string.Empty); }
        }

        [ElementName("description")]
        public override string Description
        {
            get { return GetElementValue(() => Description, string.Empty); }
        }

        #endregion

        #region internal methods

        public override DateTime TimestampUtc
        {
            get { return timestampUtc;  }
        }

        internal bool SetStringValue(string value)
        {
            return UpdateValue(value);
        }

        internal bool SetBooleanValue(bool value)
        {
            // Booleans are stored as the inherited TrueValue and FalseValue strings, not as
            // bool.ToString output.
            return UpdateValue(value ? TrueValue : FalseValue);
        }

        internal bool SetSignedValue(long value)
        {
            return UpdateValue(value.ToString());
        }

        internal bool SetUnsignedValue(ulong value)
        {
            return UpdateValue(value.ToString());
        }

        internal bool SetEnumValue<T>(T value)
        {
            // Returns false and stores nothing when the type argument is not an enum.
            if (typeof (T).IsEnum)
            {
                return UpdateValue(value.ToString());
            }
            else
            {
                return false;
            }
        }

        internal bool SetGuidValue(Guid value)
        {
            return UpdateValue(value.ToSdkString());
        }
     
        internal bool UpdateValue(string newValue)
        {
            string oldInvariantValue = value;
            string newInvariantValue = newValue;
            // The comparison uses the invariant culture and ignores case, so changing "On" to "on"
            // is treated as no change: nothing is recorded and false is returned.
            if (!(String.Equals(oldInvariantValue, newInvariantValue, StringComparison.InvariantCultureIgnoreCase)))
            {
                // oldValue keeps the replaced text, and the timestamp is updated only on this
                // path.
                oldValue = value;
                value = newValue;
                timestampUtc = DateTime.UtcNow;
                return true;
            }
            return false;
        }

        internal XmlElement GetXmlChildNode(string name)
        {
            if (xmlElement != null)
            {
                // The indexer finds the first child element with this name; if there is none, one
                // is created and appended, so this lookup can change the document.
                var child = xmlElement[name];
                if (child == null)
                {
                    child = xmlElement.OwnerDocument.CreateElement(name);
                    xmlElement.AppendChild(child);
                }

                return child;
            }
            return null;
        }

        internal string GetElementValue(string name, string defaultValue)
        {
            // Unlike GetXmlChildNode, this lookup never creates the element, so reading a missing
            // field leaves the XML unchanged.
            var child = xmlElement != null ? xmlElement[name] : null;
            return child != null ? child.InnerText : defaultValue;
        }

        internal string GetElementValue<T>(Expression<Func<T>> property, string defaultValue)
        {
            // The lambda only identifies the property and is never invoked; GetMemberName supplies
            // the name that the string overload looks up.
            return GetElementValue(property.GetMemberName(), defaultValue);
        }

        internal void SetElementValue(string name, string value)
        {
            var child = GetXmlChildNode(name);
            if (child != null)
            {
                // Setting InnerText replaces all existing child content of the element with this
                // text.
                child.InnerText = value;
            }
        }

        internal void SetElementValue<T>(Expression<Func<T>> property, string value)
        {
            SetElementValue(property.GetMemberName(), value);
        }

        #endregion
    }
}
