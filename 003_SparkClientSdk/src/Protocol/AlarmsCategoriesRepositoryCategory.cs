/*
 * Alarm category entry stored as a protocol element named "category", whose name and type live in
 * child elements read and written through the ComplexElement helpers. The type is held as text and
 * converted to and from the SDK enum by extension methods on every get and set.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Protocol.Interop.Common;
using System;

namespace Spark.Client.Sdk.Protocol
{
    [ElementName("category")]
    internal class AlarmsCategoriesRepositoryCategory : ComplexElement, IAlarmsCategoriesRepositoryCategory
    {
        public AlarmsCategoriesRepositoryCategory()
        {
        }

        /// <summary>
        /// Wraps an existing protocol element belonging to the given resource, so property reads
        /// and writes go to that element.
        /// </summary>
        public AlarmsCategoriesRepositoryCategory(
            Sdk.Protocol.Resource resource,
            Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        [ElementName("name")]
        public string Name
        {
            // Returns an empty string when the name element has no value.
            get { return GetElementValue(() => Name, string.Empty); }
            set { SetElementValue(() => Name, value); }
        }

        [ElementName("type")]
        public AlarmsCategoriesRepositoryCategoryType Type
        {
            get { return GetElementValue(() => Type, string.Empty).ToSdkAlarmsCategoriesRepositoryCategoryTypeName(); }
            set { SetElementValue(() => Type, value.ToSdkAlarmsCategoriesRepositoryCategoryTypeString()); }
        }
    }
}
