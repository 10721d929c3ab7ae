/*
 * Exposes the alarm section of an exported event as a view over an XML element tied to a parent
 * Resource. Text fields are read and written as strings, while booleans and integers are written
 * with ToSdkString and read back through ToSdkBool and ToSdkInt32. The acknowledge section is a
 * nested complex element. Targets and resources are returned as collections built from concrete
 * element types but typed as their interfaces. Every method that would add, remove or clear
 * entries throws NotSupportedException, so the collections can be read but not changed through
 * this type.
 */
using System.Collections.Generic;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ElementName("alarm")]
    internal partial class EventAlarm : ComplexElement, IEventAlarm
    {
        /// <summary>
        /// Creates an instance without an element or a resource; the other constructor passes both
        /// on to ComplexElement.
        /// </summary>
        public EventAlarm()
        { }

        public EventAlarm(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        { }

        [ElementName("acknowledge")]
        public EventAlarmAcknowledge Acknowledge
        {
            get
            {
                return GetComplexElement<EventAlarmAcknowledge>(() => this.Acknowledge);
            }
        }

        IEventAlarmAcknowledge IEventAlarm.Acknowledge
        {
            get
            {
                return this.Acknowledge;
            }
        }

        /// <summary>
        /// Stored as text: the setter converts through ToSdkString and the getter converts back
        /// with ToSdkBool, the same round trip that AcousticFeedback and IsAlarm use.
        /// </summary>
        [ElementName("allow_manual_trigger")]
        public bool AllowManualTrigger
        {
            get
            {
                return GetElementValue<bool>(() => this.AllowManualTrigger).ToSdkBool();
            }
            set
            {
                SetElementValue<bool>(() => this.AllowManualTrigger, value.ToSdkString());
            }
        }
        [ElementName("acoustic_feedback")]
        public bool AcousticFeedback
        {
            get
            {
                return GetElementValue<bool>(() => this.AcousticFeedback).ToSdkBool();
            }
            set
            {
                SetElementValue<bool>(() => this.AcousticFeedback, value.ToSdkString());
            }
        }
        [ElementName("category")]
        public string Category
        {
            get
            {
                return GetElementValue<string>(() => this.Category);
            }
            set
            {
                SetElementValue<string>(() => this.Category, value);
            }
        }
        [ElementName("description")]
        public string Description
        {
            get
            {
                return GetElementValue<string>(() => this.Description);
            }
            set
            {
                SetElementValue<string>(() => this.Description, value);
            }
        }
        [ElementName("isalarm")]
        public bool IsAlarm
        {
            get
            {
                return GetElementValue<bool>(() => this.IsAlarm).ToSdkBool();
            }
            set
            {
                SetElementValue<bool>(() => this.IsAlarm, value.ToSdkString());
            }
        }
        /// <summary>
        /// Written as ToSdkString text and parsed back through ToSdkInt32; no range is enforced
        /// here, so any int, including a negative one, is accepted.
        /// </summary>
        [ElementName("priority")]
        public int Priority
        {
            get
            {
                return GetElementValue<int>(() => this.Priority).ToSdkInt32();
            }
            set
            {
                SetElementValue<int>(() => this.Priority, value.ToSdkString());
            }
        }

        /// <summary>
        /// The first type argument is the concrete element built for each entry and the second is
        /// the interface the sequence exposes; Resources below follows the same pattern.
        /// </summary>
        [ElementName("targets")]
        public IEnumerable<IEventAlarmTarget> Targets
        {
            get
            {
                return GetComplexElementCollection<EventAlarmTarget, IEventAlarmTarget>(() => this.Targets);
            }
        }

        [ElementName("resources")]
        public IEnumerable<IEventAlarmResource> Resources
        {
            get
            {
                return GetComplexElementCollection<EventAlarmResource, IEventAlarmResource>(() => this.Resources);
            }
        }

        #region Offline form: operations that need a server are not available in an exported package

        /// <summary>
        /// This and the five mutators after it throw NotSupportedException unconditionally, so
        /// IEventAlarm callers cannot change targets or resources on exported data.
        /// </summary>
        public IEventAlarmTarget AddTarget(System.Guid eventAlarmTargetUid)
        {
            throw new System.NotSupportedException();
        }

        public bool RemoveTarget(IEventAlarmTarget eventAlarmTarget)
        {
            throw new System.NotSupportedException();
        }

        public bool ClearTargets()
        {
            throw new System.NotSupportedException();
        }

        public IEventAlarmResource AddResource(System.Guid eventAlarmResourceUid)
        {
            throw new System.NotSupportedException();
        }

        public bool RemoveResource(IEventAlarmResource eventAlarmResource)
        {
            throw new System.NotSupportedException();
        }

        public bool ClearResources()
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
    
}
