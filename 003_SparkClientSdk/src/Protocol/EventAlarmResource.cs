/*
 * Wraps the resource element that names the device or tile that raised an alarm, and exposes its
 * uid as a Guid. The single property goes through ComplexElement's accessors.
 */
using System;
using System.Linq.Expressions;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Specifies the resource having triggered the alarm.
    /// </summary>
    [Attributes.ElementName("resource")]
    internal class EventAlarmResource : ComplexElement, IEventAlarmResource
    {
        public EventAlarmResource()
        {
        }

        public EventAlarmResource(Resource resource, Spark.Protocol.Interop.Common.Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        #region Element properties
        /// <summary>
        /// Unique identifier of the resource
        /// </summary>
        /// <type class="X_Standard" name="ReferenceGuid" />
        /// <property_metadata keyword="Device" />
        /// <property_metadata keyword="Tile" />
        [Attributes.ElementName("uid")]
        public Guid Uid
        {
            // The uid is kept as an Sdk string: the getter parses it with ToSdkGuid and the setter
            // formats it with ToSdkString, so both must agree on the Guid layout.
            get { return GetElementValue<Guid>(() => Uid, string.Empty).ToSdkGuid(); }
            set { SetElementValue<Guid>(() => Uid, value.ToSdkString()); }
        }
        #endregion
    }
}
