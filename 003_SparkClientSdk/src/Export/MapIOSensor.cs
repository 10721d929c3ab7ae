/*
 * Adds to MapDevice the resource type iosensor and an AuxOutputID Guid kept as text in the
 * auxoutputid element, converted with ToSdkGuid on read and ToSdkString on write.
 */
using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;

using Spark.Client.Sdk.Extensions;
using System.Windows;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("iosensor")]
    internal class MapIOSensor : MapDevice, IMapIOSensor
    {
        public MapIOSensor(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        [ElementName("auxoutputid")]
        public Guid AuxOutputID
        {
            get { return GetElementValue(() => AuxOutputID, "").ToSdkGuid(); }
            set { SetElementValue(() => AuxOutputID, value.ToSdkString()); }
        }
    }
}
