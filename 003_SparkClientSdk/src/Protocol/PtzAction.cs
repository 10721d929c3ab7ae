/*
 * Represents a PTZ action resource whose index, target resource and action type are kept as string
 * element values on the underlying action. Each getter reads the stored string, with an empty
 * string as the default, and converts it through an SDK extension; each setter converts the value
 * back to a string before storing it.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using System;
using System.Linq.Expressions;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Represents ptz action instance.
    /// </summary>
    [ResourceType("ptzaction")]
    internal class PtzAction : Action, IPtzAction
    {
        /// <summary>
        /// Only passes the resources factory on to the base action.
        /// </summary>
        public PtzAction(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {

        }

        [ElementName("index")]
        public long Index
        {
            // The property is passed to the accessor as an expression, tying the read and the
            // write to this property and its element name.
            get { return GetElementValue(() => Index, string.Empty).ToSdkInt64(); }
            set { SetElementValue(() => Index, value.ToSdkString()); }
        }

        [ElementName("target_resource")]
        public Guid TargetResource
        {
            get { return GetElementValue(() => TargetResource, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => TargetResource, value.ToSdkString()); }
        }

        [ElementName("type")]
        public PtzActionType PtzActionType
        {
            get { return GetElementValue(() => PtzActionType, string.Empty).ToSdkPtzActionTypeName(); }
            set { SetElementValue(() => PtzActionType, value.ToSdkPtzActionTypeString()); }
        }
    }
}
