/*
 * Reads a reference to another protocol entity from named elements: the target's uid, category,
 * type string, and a semicolon-separated list of key=value pairs. Each element is read through the
 * base resource's element lookup, with a default when the element is missing. Nested references
 * come from the base resource collection. The target type string is matched against the names that
 * attributes give SDK classes. It can check one generic type at a time or scan the calling
 * assembly for a matching node, module or resource class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Protocol.Interop.Common;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("entityref")]
    internal class EntityReference : Resource, IEntityReference
    {
        public EntityReference(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        [ElementName("target_uid")]
        public Guid TargetUid
        {
            get { return GetElementValue(() => TargetUid, string.Empty).ToSdkGuid(); }
        }

        [ElementName("target_category")]
        public EntityReferenceCategories TargetCategory
        {
            // When the element is missing, the name of the None category is passed to the
            // conversion as the default.
            get { return GetElementValue(() => TargetCategory, EntityReferenceCategories.None.ToString()).ToSdkEntityReferenceCategory(); }
        }

        [ElementName("target_type")]
        public string TargetType
        {
            get { return GetElementValue(() => TargetType, string.Empty); }
        }

        [ElementName("values")]
        public IEnumerable<KeyValuePair<string, string>> Values
        {
            get
            {
                // Text such as "a=1;b=2" becomes two entries, while a missing element or blank
                // text gives an empty dictionary.
                var result = new Dictionary<string, string>();
                var element = GetElement(() => Values);
                if (element != null)
                {
                    string values = element.Value;
                    if (!string.IsNullOrWhiteSpace(values))
                    {
                        string[] arrayKvp = values.Split(';');
                        arrayKvp.ForEach(kvp =>
                        {
                            string[] splitedKvp = kvp.Split('=');
                            // Pieces without exactly one '=' are skipped, such as "a", "a=b=c" or
                            // the empty piece after a trailing ';'. Dictionary.Add throws on a
                            // repeated key, so "a=1;a=2" makes the whole getter fail.
                            if (splitedKvp.Length == 2)
                            {
                                result.Add(splitedKvp[0], splitedKvp[1]);
                            }
                        });
                    }
                }
                return result;
            }
        }

        public IEnumerable<EntityReference> EntityReferences
        {
            get { return GetResources<EntityReference>(); }
        }

        IEnumerable<IEntityReference> IEntityReference.EntityReferences
        {
            get { return EntityReferences; }
        }

        /// <summary>
        /// Each of these checks compares TargetType, ordinally and case-sensitively, with the name
        /// taken from the generic type's attribute.
        /// </summary>
        internal bool IsResourceTargetType<TResource>() where TResource : Resource
        {
            return TargetType == typeof (TResource).GetResourceType();
        }

        internal bool IsModuleTargetType<TModule>() where TModule : Module
        {
            return TargetType == typeof (TModule).GetModuleType();
        }

        internal bool IsNodeTargetType<TNode>() where TNode : Node
        {
            return TargetType == typeof (TNode).GetNodeType();
        }

        internal Type GetTargetType()
        {
            // Node types are searched first, then module types, then resource types. The first
            // class whose attribute name equals TargetType and whose namespace contains "Protocol"
            // wins, so a name shared by a node and a resource resolves to the node. The search
            // covers the assembly of this method's caller.
            var type= Assembly.GetCallingAssembly()
                .GetTypesWithCustomAttribute<NodeTypeAttribute>(true)
                .FirstOrDefault(t => t.GetNodeType() == TargetType && t.Namespace != null && t.Namespace.Contains("Protocol"));
            if (type != null) return type;
            type = Assembly.GetCallingAssembly()
                .GetTypesWithCustomAttribute<ModuleTypeAttribute>(true)
                .FirstOrDefault(t => t.GetModuleType() == TargetType && t.Namespace != null && t.Namespace.Contains("Protocol"));
            if (type != null) return type;
            type = Assembly.GetCallingAssembly()
                .GetTypesWithCustomAttribute<ResourceTypeAttribute>(true)
                .FirstOrDefault(t => t.GetResourceType() == TargetType && t.Namespace != null && t.Namespace.Contains("Protocol"));
            if (type != null) return type;
            // Reached when none of the three groups has a match.
            return null;
        }

        public override string ToString()
        {
            return string.Format("{0} - TargetCategory: {1} - TargetType: {2} - TargetUid: {3}", base.ToString(), TargetCategory, TargetType, TargetUid);
        }
    }
}
