/*
 * Exposes a PTZ action's target resource, action type and index as read/write properties backed by
 * child elements of the action's XML; the Sdk extension methods convert each value between its
 * type and the stored text.
 */
using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("ptzaction")]
    internal class PtzAction : Action, IPtzAction
    {
        #region Constructors

        public PtzAction(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {

        }

        #endregion

        #region Public Properties

        [ElementName("target_resource")]
        public Guid TargetResource
        {
            get
            {
                return GetElementValue(() => TargetResource, "").ToSdkGuid();
            }
            set
            {
                SetElementValue(() => TargetResource, value.ToSdkString());
            }
        }

        /// <summary>
        /// Stored as text and mapped back through ToSdkPtzActionTypeName; a missing element passes
        /// an empty string to that conversion.
        /// </summary>
        [ElementName("type")]
        public PtzActionType PtzActionType
        {
            get
            {
                return GetElementValue(() => PtzActionType, "").ToSdkPtzActionTypeName();
            }
            set
            {
                SetElementValue(() => PtzActionType, value.ToSdkPtzActionTypeString());
            }
        }

        [ElementName("index")]
        public long Index
        {
            get
            {
                return GetElementValue(() => Index, "").ToSdkInt64();
            }
            set
            {
                SetElementValue(() => Index, value.ToSdkString());
            }
        }


        #endregion

    }
}
