/*
 * Wraps an "alarm" protocol element as the alarm settings of an event. Each scalar setting is read
 * and written through the element value helpers of ComplexElement. Booleans and the priority are
 * kept as text and converted on every access. The acknowledgement settings come from a nested
 * complex element. Targets and resources are child lists that are rebuilt as new wrapper objects
 * on every read. The add, remove and clear methods edit those child containers directly and call
 * UpdateModuleHasChanges after each successful edit.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using Attributes;
    using Extensions;
    using Spark.Client.Sdk.Extensions;

    [ElementName("alarm")]
    internal class EventAlarm : ComplexElement, IEventAlarm
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="EventAlarm" /> class.
        /// </summary>
        public EventAlarm()
        {
        }

        /// <summary>
        /// Binds the wrapper to an existing protocol element; the child wrappers created below
        /// receive the same Resource.
        /// </summary>
        public EventAlarm(Resource resource, Spark.Protocol.Interop.Common.Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        [ElementName("acknowledge")]
        public EventAlarmAcknowledge Acknowledge
        {
            get { return GetComplexElement(() => Acknowledge); }
        }

        IEventAlarmAcknowledge IEventAlarm.Acknowledge
        {
            get { return Acknowledge; }
        }

        [ElementName("allow_manual_trigger")]
        public bool AllowManualTrigger
        {
            // The flag is stored as text: ToSdkString converts it on write and ToSdkBool converts
            // it back on read.
            get { return GetElementValue(() => AllowManualTrigger, string.Empty).ToSdkBool(); }
            set { SetElementValue(() => AllowManualTrigger, value.ToSdkString()); }
        }

        [ElementName("acoustic_feedback")]
        public bool AcousticFeedback
        {
            get { return GetElementValue(() => AcousticFeedback, string.Empty).ToSdkBool(); }
            set { SetElementValue(() => AcousticFeedback, value.ToSdkString()); }
        }

        [ElementName("category")]
        public string Category
        {
            get { return GetElementValue(() => Category, string.Empty); }
            set { SetElementValue(() => Category, value); }
        }

        [ElementName("description")]
        public string Description
        {
            get { return GetElementValue(() => Description, string.Empty); }
            set { SetElementValue(() => Description, value); }
        }

        [ElementName("isalarm")]
        public bool IsAlarm
        {
            get { return GetElementValue(() => IsAlarm, string.Empty).ToSdkBool(); }
            set { SetElementValue(() => IsAlarm, value.ToSdkString()); }
        }

        [ElementName("priority")]
        public int Priority
        {
            // Priority is kept as text and parsed with ToSdkInt32 on every read, so it is never
            // held as an int field here.
            get { return GetElementValue(() => Priority, string.Empty).ToSdkInt32(); }
            set { SetElementValue(() => Priority, value.ToSdkString()); }
        }

        [ElementName("targets")]
        public IEnumerable<IEventAlarmTarget> Targets
        {
            get
            {
                // A new list is built on every read, so no two calls share wrappers; if there is
                // no targets element the result is an empty list, never null.
                var targetList = new List<EventAlarmTarget>();

                var targetsCE = GetElement(() => Targets);
                if (targetsCE != null)
                {
                    // Each child element gets its own EventAlarmTarget wrapper, added in the order
                    // of the container's Elements.
                    targetsCE.Elements.ForEach(elem => targetList.Add(new EventAlarmTarget(Resource, elem)));
                }

                return targetList;
            }
        }

        IEnumerable<IEventAlarmTarget> IEventAlarm.Targets
        {
            get { return Targets; }
        }

        /// <summary>
        /// Creates a child under the targets element and stamps it with the given Uid; it returns
        /// null, without flagging a change, when the container is missing or Create returns null.
        /// </summary>
        public IEventAlarmTarget AddTarget(Guid eventAlarmTargetUid)
        {
            var targetsCE = GetElement(() => Targets);
            if (targetsCE != null)
            {
                var newPCE = targetsCE.Create();
                if (newPCE != null)
                {
                    var targetCE = new EventAlarmTarget(Resource, newPCE);
                    targetCE.Uid = eventAlarmTargetUid;

                    UpdateModuleHasChanges();
                    return targetCE;
                }
            }

            return null;
        }

        public bool RemoveTarget(IEventAlarmTarget eventAlarmTargetUid)
        {
            // Only the concrete EventAlarmTarget type carries a ProtocolElement to remove; any
            // other implementation falls through and returns false.
            var target = eventAlarmTargetUid as EventAlarmTarget;
            if (target != null)
            {
                var targetsCE = GetElement(() => Targets);
                if (targetsCE != null)
                {
                    var ret = targetsCE.Remove(target.ProtocolElement);
                    // Only a successful removal marks the module changed, but the Remove result is
                    // returned in either case.
                    if (ret)
                    {
                        UpdateModuleHasChanges();
                    }

                    return ret;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns true if at least one target was removed, and false when the list is empty.
        /// </summary>
        public bool ClearTargets()
        {
            var ret = false;
            // Targets returns a new list, so removing elements from the container inside the loop
            // does not alter the collection being enumerated.
            foreach (var eventAlarmTarget in Targets)
            {
                var target = eventAlarmTarget as EventAlarmTarget;
                if (target != null)
                {
                    var targetsCE = GetElement(() => Targets);
                    if (targetsCE != null && targetsCE.Remove(target.ProtocolElement))
                    {
                        // UpdateModuleHasChanges runs once per removed target, so clearing three
                        // targets calls it three times.
                        UpdateModuleHasChanges();
                        ret = true;
                    }
                }
            }

            return ret;
        }

        [ElementName("resources")]
        public IEnumerable<IEventAlarmResource> Resources
        {
            get
            {
                var resourceList = new List<EventAlarmResource>();

                var resourceCE = GetElement(() => Resources);
                if (resourceCE != null)
                {
                    resourceCE.Elements.ForEach(elem => resourceList.Add(new EventAlarmResource(Resource, elem)));
                }

                return resourceList;
            }
        }

        IEnumerable<IEventAlarmResource> IEventAlarm.Resources
        {
            get { return Resources; }
        }

        /// <summary>
        /// Works like AddTarget on the resources element: it returns null when the container or the
        /// new element is missing, and otherwise a wrapper carrying the given Uid.
        /// </summary>
        public IEventAlarmResource AddResource(Guid eventAlarmResourceUid)
        {
            var resourceCE = GetElement(() => Resources);
            if (resourceCE != null)
            {
                var newPCE = resourceCE.Create();
                if (newPCE != null)
                {
                    var resourceTargetCE = new EventAlarmResource(Resource, newPCE);
                    resourceTargetCE.Uid = eventAlarmResourceUid;

                    UpdateModuleHasChanges();
                    return resourceTargetCE;
                }
            }

            return null;
        }

        public bool RemoveResource(IEventAlarmResource eventAlarmResource)
        {
            // The same concrete-type rule as RemoveTarget applies, so a foreign implementation
            // gives false.
            var resource = eventAlarmResource as EventAlarmResource;
            if (resource != null)
            {
                var resourceCE = GetElement(() => Resources);
                if (resourceCE != null)
                {
                    var ret = resourceCE.Remove(resource.ProtocolElement);
                    if (ret)
                    {
                        UpdateModuleHasChanges();
                    }

                    return ret;
                }
            }

            return false;
        }

        public bool ClearResources()
        {
            var ret = false;
            // Like ClearTargets, it loops over a list built by Resources, so removals do not
            // disturb the loop.
            foreach (var eventAlarmResource in Resources)
            {
                var resource = eventAlarmResource as EventAlarmResource;
                if (resource != null)
                {
                    var resourceCE = GetElement(() => Resources);
                    if (resourceCE != null && resourceCE.Remove(resource.ProtocolElement))
                    {
                        UpdateModuleHasChanges();
                        ret = true;
                    }
                }
            }

            return ret;
        }
    }
}
