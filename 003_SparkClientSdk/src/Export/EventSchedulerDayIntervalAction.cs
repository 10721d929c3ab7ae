/*
 * Maps one action reference inside an interval to a uid element, storing the Guid as a string and
 * converting it back on read. QueryIntervalActions in the interval class reads these uids to look
 * up the actions themselves.
 */
using System;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ElementName("action")]
    internal class EventSchedulerDayIntervalAction : ComplexElement, IEventSchedulerDayIntervalAction
    {
        #region Constructors

        public EventSchedulerDayIntervalAction()
        {

        }

        public EventSchedulerDayIntervalAction(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }
        #endregion

        #region Uid
        [ElementName("uid")]
        public Guid Uid
        {
            get { return GetElementValue(() => Uid).ToSdkGuid(); }
            set { SetElementValue(() => Uid, value.ToSdkString()); }
        }
        #endregion
    }
}
