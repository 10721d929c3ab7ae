/*
 * An XML-backed category element. Name and Type are read from and written to its "name" and "type"
 * child elements. A missing child reads as an empty string.
 */
using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ElementName("category")]
    internal class AlarmsCategoriesRepositoryCategory : ComplexElement, IAlarmsCategoriesRepositoryCategory
    {
        public AlarmsCategoriesRepositoryCategory()
            : base()
        {
        }

        public AlarmsCategoriesRepositoryCategory(System.Xml.XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }

        [ElementName("name")]
        public string Name
        {
            get { return this.GetElementValue(() => Name, string.Empty); }
            set { this.SetElementValue(() => Name, value); }
        }

        [ElementName("type")]
        public AlarmsCategoriesRepositoryCategoryType Type
        {
            // The stored text is converted to the enum by an extension method. An absent "type"
            // element passes an empty string to that conversion.
            get { return this.GetElementValue(() => Type, string.Empty).ToSdkAlarmsCategoriesRepositoryCategoryTypeName(); }
            // The enum is written back as its string form so that the getter can convert it again.
            set { this.SetElementValue(() => Type, value.ToSdkAlarmsCategoriesRepositoryCategoryTypeString()); }
        }
    }
}
