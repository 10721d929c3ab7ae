/*
 * Wraps one alarm-management mode: the delay between a mode change and the enabling of its rules,
 * and the mode type. Each property names itself by lambda to ComplexElement's accessors and
 * converts between the typed value and its Sdk string.
 */
using System.Linq.Expressions;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Defines a mode of alarm management.
    /// </summary>
    [Attributes.ElementName("mode")]
    internal class EventMode : ComplexElement, IEventMode
    {
        public EventMode()
        {
        }

        public EventMode(Resource resource, Spark.Protocol.Interop.Common.Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        #region Element properties
        /// <summary>
        /// An integer that describes the delay between mode change and enablement of rules.
        /// </summary>
        /// <type class="X_Standard" name="Time" />
        [Attributes.ElementName("time")]
        public int Time
        {
            get { return GetElementValue<int>(() => Time, string.Empty).ToSdkInt32(); }
            set { SetElementValue<int>(() => Time, value.ToSdkString()); }
        }

        /// <summary>
        /// The type of event mode.
        /// </summary>
        /// <type class="X_Standard" name="CompoundEnumCollection" />
        [Attributes.ElementName("type")]
        public EventModeType Type
        {
            // The type travels as a string: ToSdkEventModeTypeName turns the stored text into an
            // EventModeType and ToSdkEventModeTypeString produces that text, so the two mappings
            // must stay paired for every enum value.
            get { return GetElementValue<EventModeType>(() => Type, string.Empty).ToSdkEventModeTypeName(); }
            set { SetElementValue<EventModeType>(() => Type, value.ToSdkEventModeTypeString()); }
        }
        #endregion
    }
}
