/*
 * Wraps the target element that names the output an alarm activates, and exposes its uid as a Guid
 * through ComplexElement's accessors in the same way as EventAlarmResource.
 */
using System;
using System.Linq.Expressions;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Specifies the output to be activated
    /// </summary>
    [Attributes.ElementName("target")]
    internal class EventAlarmTarget : ComplexElement, IEventAlarmTarget
    {
        public EventAlarmTarget()
        {
        }

        public EventAlarmTarget(Resource resource, Spark.Protocol.Interop.Common.Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        #region Element properties
        /// <summary>
        /// The Guid of the output to activate
        /// </summary>
        /// <type class="X_Standard" name="ReferenceGuid" />
        /// <property_metadata keyword="Device" />
        [Attributes.ElementName("uid")]
        public Guid Uid
        {
            // The getter parses the stored uid with ToSdkGuid and the setter writes
            // value.ToSdkString(), so changing either conversion alone breaks reading back what
            // was set.
            get { return GetElementValue<Guid>(() => Uid, string.Empty).ToSdkGuid(); }
            set { SetElementValue<Guid>(() => Uid, value.ToSdkString()); }
        }
        #endregion
    }
}
