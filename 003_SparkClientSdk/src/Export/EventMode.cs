/*
 * Maps a mode element with a time and a type. The time is converted between int and string, and
 * the type between EventModeType and its string form, through the SDK extensions. An instance can
 * be built detached, or wrapped around an existing XML element owned by a resource.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using System.Xml;

namespace Spark.Client.Sdk.Export
{
    [ElementName("mode")]
    internal class EventMode : ComplexElement, IEventMode
    {
        #region Constructors

        public EventMode()
        {

        }

        public EventMode(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }
        #endregion

        [ElementName("time")]
        public int Time
        {
            get { return GetElementValue(() => Time).ToSdkInt32(); }
            set { SetElementValue(() => Time, value.ToSdkString()); }
        }

        [ElementName("type")]
        public EventModeType Type
        {
            get { return GetElementValue(() => Type).ToSdkEventModeTypeName(); }
            set { SetElementValue(() => Type, value.ToSdkEventModeTypeString()); }
        }
    }
}
