/*
 * Maps one interval of a scheduler day: its start and end times, converted between TimeSpan and
 * string, and the action references listed under its actions node. Adding, removing and clearing
 * actions throw NotSupportedException. QueryIntervalActions resolves the stored references through
 * the client of the owning resource.
 */
using System.Collections.Generic;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using System.Xml;
using System;

namespace Spark.Client.Sdk.Export
{
    [ElementName("interval")]
    internal class EventSchedulerDayInterval : ComplexElement, IEventSchedulerDayInterval
    {

        #region Constructors

        public EventSchedulerDayInterval()
        {
        }
        
        public EventSchedulerDayInterval(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }
        #endregion
        #region Actions

        [ElementName("actions")]
        public IEnumerable<IEventSchedulerDayIntervalAction> Actions
        {
            get { return GetComplexElementCollection<EventSchedulerDayIntervalAction, IEventSchedulerDayIntervalAction>(() => Actions); }
        }
        #endregion

        #region Start
        /// <summary>
        /// The XML element is named start, while the property is called Begin.
        /// </summary>
        [ElementName("start")]
        public TimeSpan Begin
        {
            get { return GetElementValue(() => Begin).ToSdkTimeSpan(); }
            set { SetElementValue(() => Begin, value.ToSdkString()); }
        }
        #endregion

        #region End
        [ElementName("end")]
        public TimeSpan End
        {
            get { return GetElementValue(() => End).ToSdkTimeSpan(); }
            set { SetElementValue(() => End, value.ToSdkString()); }
        }
        #endregion

        #region Offline form: operations that need a server are not available in an exported package

        public IEventSchedulerDayIntervalAction AddAction(System.Guid uid)
        {
            throw new System.NotSupportedException();
        }

        public bool RemoveAction(IEventSchedulerDayIntervalAction eventSchedulerDayIntervalAction)
        {
            throw new System.NotSupportedException();
        }

        public bool ClearAction()
        {
            throw new System.NotSupportedException();
        }

        public System.Collections.Generic.IEnumerable<IAction> QueryIntervalActions()
        {
            // The Uid of each action element is collected and passed to the client in one call,
            // which returns the matching IAction resources. An empty actions node passes an empty
            // sequence of uids.
            return Resource.Client.GetResources<IAction>(System.Linq.Enumerable.Select(Actions, ac => ac.Uid));
        }

        #endregion
    }
}
