/*
 * Exposes an auxiliary action's status flag and target resource as read-write elements. Values are
 * converted between the stored text and bool or Guid by the Sdk extension helpers.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using System;
using System.Linq.Expressions;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("auxaction")]
    internal class AuxAction : Action, IAuxAction
    {
        #region Constructors

        public AuxAction(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region Elements

        [ElementName("status")]
        public bool Status
        {
            // When the element is absent, the empty string is passed to ToSdkBool or ToSdkGuid.
            // The setters store the value through ToSdkString.
            get { return GetElementValue(() => Status, string.Empty).ToSdkBool(); }
            set { SetElementValue(() => Status, value.ToSdkString()); }
        }

        [ElementName("target_resource")]
        public Guid TargetResource
        {
            get { return GetElementValue(() => TargetResource, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => TargetResource, value.ToSdkString()); }
        }

        #endregion

    }
}
