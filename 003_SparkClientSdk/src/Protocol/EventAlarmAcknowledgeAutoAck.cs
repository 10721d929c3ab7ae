/*
 * Wraps the auto_ack protocol element so that its enabled flag and time can be used as typed
 * properties. Each getter reads through ComplexElement.GetElementValue, naming the property with a
 * lambda, and converts the result with an Sdk extension. Each setter turns the value into its Sdk
 * string with ToSdkString before calling SetElementValue, so a value only reads back correctly
 * while the get and set conversions stay matched.
 */
using System.Linq.Expressions;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Alarm acknowledge automatic acknowledgement
    /// </summary>
    [Attributes.ElementName("auto_ack")]
    internal class EventAlarmAcknowledgeAutoAck : ComplexElement, IEventAlarmAcknowledgeAutoAck
    {
        public EventAlarmAcknowledgeAutoAck()
        {
        }

        /// <summary>
        /// Binds the wrapper to an existing protocol element that belongs to the given resource,
        /// passing both straight to ComplexElement.
        /// </summary>
        public EventAlarmAcknowledgeAutoAck(Resource resource, Spark.Protocol.Interop.Common.Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        #region Element properties
        /// <summary>
        /// True if auto acknowledgement should be enabled
        /// </summary>
        /// <type class="X_Standard" name="Boolean" />
        [Attributes.ElementName("enabled")]
        public bool Enabled
        {
            get { return GetElementValue<bool>(() => Enabled, string.Empty).ToSdkBool(); }
            set { SetElementValue<bool>(() => Enabled, value.ToSdkString()); }
        }

        /// <summary>
        /// Integer that is the time span before auto acknowledgement occurs
        /// </summary>
        /// <type class="X_Standard" name="Time" />
        [Attributes.ElementName("time")]
        public int Time
        {
            get { return GetElementValue<int>(() => Time, string.Empty).ToSdkInt32(); }
            set { SetElementValue<int>(() => Time, value.ToSdkString()); }
        }
        #endregion
    }
}
