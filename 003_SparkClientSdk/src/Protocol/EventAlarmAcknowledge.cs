/*
 * Wraps the "acknowledge" protocol element of an alarm. It exposes the user-comment flag as a
 * converted text value, the auto-acknowledge settings as a nested complex element, and a list of
 * acknowledgement steps. Steps are rebuilt as new wrappers on each read. AddStep, RemoveStep and
 * ClearSteps edit the steps container directly and call UpdateModuleHasChanges after every
 * successful edit.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using Attributes;
    using Extensions;
    using Spark.Client.Sdk.Extensions;

    [ElementName("acknowledge")]
    internal class EventAlarmAcknowledge : ComplexElement, IEventAlarmAcknowledge
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="EventAlarmAcknowledge" /> class.
        /// </summary>
        public EventAlarmAcknowledge()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="EventAlarmAcknowledge" /> class.
        /// </summary>
        /// <param name="resource">The resource.</param>
        /// <param name="protocolElement">The protocol element.</param>
        public EventAlarmAcknowledge(Resource resource, Spark.Protocol.Interop.Common.Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        [ElementName("auto_ack")]
        public EventAlarmAcknowledgeAutoAck AutoAck
        {
            get { return GetComplexElement(() => AutoAck); }
        }

        IEventAlarmAcknowledgeAutoAck IEventAlarmAcknowledge.AutoAck
        {
            get { return AutoAck; }
        }

        [ElementName("user_comment_required")]
        public bool UserCommentRequired
        {
            // The flag is stored as text and converted with ToSdkBool on read and ToSdkString on
            // write.
            get { return GetElementValue(() => UserCommentRequired, string.Empty).ToSdkBool(); }
            set { SetElementValue(() => UserCommentRequired, value.ToSdkString()); }
        }

        [ElementName("steps")]
        public IEnumerable<IEventAlarmAcknowledgeStep> Steps
        {
            get
            {
                // The list is built fresh on every read; it is empty, never null, when there is no
                // steps element.
                var stepList = new List<EventAlarmAcknowledgeStep>();

                var stepsCE = GetElement(() => Steps);
                if (stepsCE != null)
                {
                    // Wrappers are added in the order of the container's Elements, and each one
                    // shares this element's Resource.
                    stepsCE.Elements.ForEach(elem => stepList.Add(new EventAlarmAcknowledgeStep(Resource, elem)));
                }

                return stepList;
            }
        }

        /// <summary>
        /// Creates a step under the steps element and fills in Content and RejectFailure; it
        /// returns null, without flagging a change, when the container is missing or Create returns
        /// null.
        /// </summary>
        public IEventAlarmAcknowledgeStep AddStep(string content, bool rejectFailure)
        {
            var stepsCE = GetElement(() => Steps);
            if (stepsCE != null)
            {
                var newPCE = stepsCE.Create();
                if (newPCE != null)
                {
                    var stepCE = new EventAlarmAcknowledgeStep(Resource, newPCE);
                    stepCE.Content = content;
                    stepCE.RejectFailure = rejectFailure;

                    UpdateModuleHasChanges();
                    return stepCE;
                }
            }

            return null;
        }

        public bool ClearSteps()
        {
            var ret = false;
            // The loop runs over a list built by Steps, so removing elements does not alter the
            // list being enumerated; the result is true when at least one step was removed.
            foreach (var eventAlarmAcknowledgeStep in Steps)
            {
                var step = eventAlarmAcknowledgeStep as EventAlarmAcknowledgeStep;
                if (step != null)
                {
                    var stepsCE = GetElement(() => Steps);
                    if (stepsCE != null && stepsCE.Remove(step.ProtocolElement))
                    {
                        // The change flag is raised once for each removed step.
                        UpdateModuleHasChanges();
                        ret = true;
                    }
                }
            }

            return ret;
        }

        public bool RemoveStep(IEventAlarmAcknowledgeStep eventAlarmAcknowledgeStep)
        {
            // Steps of any type other than EventAlarmAcknowledgeStep cannot be removed and yield
            // false.
            var step = eventAlarmAcknowledgeStep as EventAlarmAcknowledgeStep;
            if (step != null)
            {
                var stepsCE = GetElement(() => Steps);
                if (stepsCE != null)
                {
                    var ret = stepsCE.Remove(step.ProtocolElement);
                    // The change flag is raised only when Remove reports success, and its result
                    // is returned either way.
                    if (ret)
                    {
                        UpdateModuleHasChanges();
                    }

                    return ret;
                }
            }

            return false;
        }
    }
}
