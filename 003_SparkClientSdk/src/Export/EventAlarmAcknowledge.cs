/*
 * Presents the acknowledge section of an alarm: a flag saying whether a user comment is required,
 * an auto-acknowledge sub-element, and a list of steps read from the XML. The steps are exposed as
 * IEventAlarmAcknowledgeStep items built from EventAlarmAcknowledgeStep. The methods that add,
 * remove or clear steps throw NotSupportedException, which leaves UserCommentRequired as the only
 * value here that can be set.
 */
using System.Collections.Generic;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ElementName("acknowledge")]
    internal partial class EventAlarmAcknowledge : ComplexElement, IEventAlarmAcknowledge
    {
        public EventAlarmAcknowledge()
        { }

        public EventAlarmAcknowledge(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        { }

        [ElementName("auto_ack")]
        public EventAlarmAcknowledgeAutoAck AutoAck
        {
            get
            {
                return GetComplexElement<EventAlarmAcknowledgeAutoAck>(() => this.AutoAck);
            }
        }

        IEventAlarmAcknowledgeAutoAck IEventAlarmAcknowledge.AutoAck
        {
            get
            {
                return this.AutoAck;
            }
        }

        /// <summary>
        /// Round-trips through ToSdkString and ToSdkBool like the other boolean element values.
        /// </summary>
        [ElementName("user_comment_required")]
        public bool UserCommentRequired
        {
            get
            {
                return GetElementValue<bool>(() => this.UserCommentRequired).ToSdkBool();
            }
            set
            {
                SetElementValue<bool>(() => this.UserCommentRequired, value.ToSdkString());
            }
        }

        [ElementName("steps")]
        public IEnumerable<IEventAlarmAcknowledgeStep> Steps
        {
            get
            {
                return GetComplexElementCollection<EventAlarmAcknowledgeStep, IEventAlarmAcknowledgeStep>(() => this.Steps);
            }
        }

        #region Offline form: operations that need a server are not available in an exported package

        /// <summary>
        /// Throws NotSupportedException whatever the content or rejectFailure value; ClearSteps and
        /// RemoveStep behave the same way.
        /// </summary>
        public IEventAlarmAcknowledgeStep AddStep(string content, bool rejectFailure)
        {
            throw new System.NotSupportedException();
        }

        public bool ClearSteps()
        {
            throw new System.NotSupportedException();
        }

        public bool RemoveStep(IEventAlarmAcknowledgeStep eventAlarmAcknowledgeStep)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
