/*
 * A repository resource that stores alarm categories as "category" elements under its Categories
 * XML node. Adding a category creates and appends an element, wraps it, writes the name (and
 * optionally the type), then flags the module as changed. Removing or clearing detaches the
 * wrapped elements from that node. Names must be unique within the repository.
 */
using System.Collections.Generic;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("alarms_categories_repository")]
    internal class AlarmsCategoriesRepository : Resource, IAlarmsCategoriesRepository
    {
        public AlarmsCategoriesRepository(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        /// <summary>
        /// Each read wraps the elements found under the node this property maps to as category
        /// objects. The lambda only tells the helper which property's node to use.
        /// </summary>
        public IEnumerable<IAlarmsCategoriesRepositoryCategory> Categories
        {
            get
            {
                return this.GetComplexElementCollection<AlarmsCategoriesRepositoryCategory, IAlarmsCategoriesRepositoryCategory>(() => Categories);
            }
        }

        public IAlarmsCategoriesRepositoryCategory AddCategory(string categoryName)
        {
            // Uniqueness uses ordinal, case-sensitive string equality, so "Fire" and "fire" can
            // both exist.
            if (Categories.None(d => d.Name == categoryName))
            {
                var xmlNode = this.GetXmlChildNode(() => Categories);
                if (xmlNode != null)
                {
                    var xmlElement = xmlNode.OwnerDocument.CreateElement("category");
                    if (xmlElement != null)
                    {
                        // The element is attached to the document before the wrapper sets Name, so
                        // the name child is written inside the new, already-attached element.
                        xmlNode.AppendChild(xmlElement);
                        var category = new AlarmsCategoriesRepositoryCategory(xmlElement, this) { Name = categoryName };
                        // The module is marked as changed only after an element was actually
                        // added.
                        UpdateModuleHasChanges();
                        return category;
                    }
                }
            }
            // Null means the name was already taken or the Categories node was not found.
            return null;
        }

        /// <summary>
        /// A call such as AddCategory("Fire") binds to the one-argument overload above, which
        /// leaves Type unset. The System default here applies only when the call names this
        /// overload's parameter, for example AddCategory("Fire", type: ...).
        /// </summary>
        public IAlarmsCategoriesRepositoryCategory AddCategory(string categoryName, AlarmsCategoriesRepositoryCategoryType type = AlarmsCategoriesRepositoryCategoryType.System)
        {
            if (Categories.None(d => d.Name == categoryName))
            {
                var xmlNode = this.GetXmlChildNode(() => Categories);
                if (xmlNode != null)
                {
                    var xmlElement = xmlNode.OwnerDocument.CreateElement("category");
                    if (xmlElement != null)
                    {
                        xmlNode.AppendChild(xmlElement);
                        var category = new AlarmsCategoriesRepositoryCategory(xmlElement, this) { Name = categoryName, Type = type };
                        UpdateModuleHasChanges();
                        return category;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Every category element under the node is detached, and the module is flagged once per
        /// removal. The method returns false when the repository had no categories.
        /// </summary>
        public bool ClearCategories()
        {
            var changed = false;
            foreach (var c in Categories)
            {
                var category = c as AlarmsCategoriesRepositoryCategory;
                if (category != null)
                {
                    var xmlNode = this.GetXmlChildNode(() => Categories);
                    if (xmlNode != null && xmlNode.RemoveChild(category.xmlElement) != null)
                    {
                        UpdateModuleHasChanges();
                        changed = true;
                    }
                }
            }
            return changed;
        }

        public bool RemoveCategory(IAlarmsCategoriesRepositoryCategory category)
        {
            // Only the concrete wrapper carries the XML element. A null category or another
            // implementation returns false without touching the document.
            var cat = category as AlarmsCategoriesRepositoryCategory;
            if (cat != null)
            {
                var xmlNode = this.GetXmlChildNode(() => Categories);
                if (xmlNode != null)
                {
                    // XmlNode.RemoveChild throws ArgumentException when the element is not a child
                    // of this node, for example a category taken from another repository.
                    var result = xmlNode.RemoveChild(cat.xmlElement);
                    if (result != null)
                    {
                        UpdateModuleHasChanges();
                    }
                    return result != null;
                }
            }
            return false;
        }
    }
}
