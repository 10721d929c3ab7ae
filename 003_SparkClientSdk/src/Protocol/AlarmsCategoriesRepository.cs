/*
 * Exposes the alarm categories stored as child elements of this resource's Categories protocol
 * element, and edits that element in place. Each read of Categories builds fresh wrapper objects
 * over the current elements. Add and remove operations therefore look the element up again on
 * every call. Each successful add or remove is followed by UpdateModuleHasChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Protocol.Interop.Common;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("alarms_categories_repository")]
    internal class AlarmsCategoriesRepository : Resource,
        IAlarmsCategoriesRepository
    {
        public AlarmsCategoriesRepository(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {}
        
        public IEnumerable<IAlarmsCategoriesRepositoryCategory> Categories
        {
            get
            {
                var result = new List<IAlarmsCategoriesRepositoryCategory>();
                
                // GetElement is keyed by the Categories property itself; when the element is
                // absent the result is an empty list, not null.
                var p = GetElement(() => Categories);
                if (p != null)
                {
                    p.Elements.ForEach(elem =>
                    {
                        result.Add(new AlarmsCategoriesRepositoryCategory(this, elem));
                    });
                }

                return result;
            } 
        }

        /// <summary>
        /// Names are compared with ordinal, case-sensitive equality, so "Fire" and "fire" are
        /// distinct. A duplicate name, a missing element or a failed Create returns null and
        /// changes nothing.
        /// </summary>
        public IAlarmsCategoriesRepositoryCategory AddCategory(string categoryName)
        {
            if (Categories.None(d => d.Name == categoryName))
            {
                var pe = GetElement(() => Categories);
                if (pe != null)
                {
                    var e = pe.Create();
                    if (e != null)
                    {
                        // Name is written into the newly created element before the module change
                        // is flagged.
                        var p = new AlarmsCategoriesRepositoryCategory(this, e) {Name = categoryName};

                        UpdateModuleHasChanges();

                        return p;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Same flow as the one-parameter overload, but it also sets Type. By C# overload rules, a
        /// call that passes only a name binds to the one-parameter overload, so the System default
        /// here applies only when this overload is chosen explicitly.
        /// </summary>
        public IAlarmsCategoriesRepositoryCategory AddCategory(string categoryName,
            AlarmsCategoriesRepositoryCategoryType type = AlarmsCategoriesRepositoryCategoryType.System)
        {
            if (Categories.None(d => d.Name == categoryName))
            {
                var pe = GetElement(() => Categories);
                if (pe != null)
                {
                    var e = pe.Create();
                    if (e != null)
                    {
                        var p = new AlarmsCategoriesRepositoryCategory(this, e)
                        {
                            Name = categoryName,
                            Type = type
                        };

                        UpdateModuleHasChanges();

                        return p;
                    }
                }
            }

            return null;
        }

        public bool ClearCategories()
        {
            var result = false;
            
            // The snapshot is materialized first so that removals do not disturb the enumeration.
            // The result is true if at least one element was removed, and false for an empty
            // repository.
            var cats = Categories.ToList();
            cats.ForEach(elem =>
            {
                var p = elem as AlarmsCategoriesRepositoryCategory;
                if (p != null)
                {
                    var pe = GetElement(() => Categories);
                    if (pe != null)
                    {
                        if (pe.Remove(p.ProtocolElement))
                        {
                            UpdateModuleHasChanges();

                            result = true;
                        }
                    }
                }
            });

            return result;
        }

        /// <summary>
        /// Returns false for null or for any other implementation of the interface, because only
        /// this class's wrappers carry the ProtocolElement to remove.
        /// </summary>
        public bool RemoveCategory(IAlarmsCategoriesRepositoryCategory category)
        {
            var p = category as AlarmsCategoriesRepositoryCategory;
            if (p != null)
            {
                var pe = GetElement(() => Categories);
                if (pe != null)
                {
                    var result = pe.Remove(p.ProtocolElement);
                    if (result)
                    {
                        UpdateModuleHasChanges();
                    }

                    return result;
                }
            }

            return false;
        }
    }
}
