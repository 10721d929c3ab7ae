/*
 * Abstract base for input resources that adds a read-only Id and an editable Description to
 * Resource; both fall back to an empty string.
 */
using System;
using Spark.Protocol.Interop.Common;
using Spark.Client.Sdk.Extensions;
using System.Linq.Expressions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Protocol
{
    abstract class Input : Resource, IInput
    {
        protected Input(ResourcesFactory resourcesFactory) : base(resourcesFactory) {}

        #region Element Values

        [ElementName("id")]
        public string Id { get { return GetElementValue<String>(() => Id, string.Empty); } }

        [ElementName("description")]
        public string Description
        {
            get { return GetElementValue<String>(() => Description, string.Empty); }
            // Writes go through SetElementValue under the description element name.
            set { SetElementValue(() => Description, value); }
        }
        #endregion //Element Values
    }
}
