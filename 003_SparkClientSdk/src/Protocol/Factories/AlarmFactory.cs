/*
 * Builds SDK Alarm objects from three inputs: a live alarm record, an alarm history record and an
 * IAlarmStatus. Each public overload first makes a bare Alarm through the private Create helper
 * and then fills its properties inside a try block. Any exception there is logged and turned into
 * a null return, so callers must handle null. The two record overloads read the alarm name from
 * the record's XML, and a parse failure there is only logged. The live-record and status overloads
 * also fetch the alarm's event from the client SDK through GetResource, using the alarm Uid.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Xml;
using log4net;
using Spark.Client.Sdk.Alarms;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Packets.Alarms;

namespace Spark.Client.Sdk.Protocol.Factories
{
    // the protocol's records (the SDK has records of the same names)
    using AlarmsRecordType = Spark.Protocol.Interop.Packets.Alarms.AlarmsRecordType;
    using AlarmsHistoryRecordType = Spark.Protocol.Interop.Packets.Alarms.AlarmsHistoryRecordType;

    /// <summary>
    /// Holds no state besides the shared static logger, so one instance can serve any number of
    /// calls.
    /// </summary>
    internal class AlarmFactory 
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AlarmFactory));

        /// <summary>
        /// The only place the Alarm constructor is called; the public overloads pass the record Key
        /// or status Id as alarmId and the alarm Guid as alarmUid.
        /// </summary>
        private Alarm Create(SparkProtocolClientSdk clientSdk, Module module, long alarmId, Guid alarmUid)
        {
            return new Alarm(clientSdk, module, alarmId, alarmUid);
        }


        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public Alarm Create(SparkProtocolClientSdk clientSdk, EventManagerModule module,
                            AlarmsRecordType alarmRecordType)
        {
            // Created outside the try block, so an exception from the constructor reaches the
            // caller instead of being logged and turned into null.
            var alarm = Create(clientSdk, module, alarmRecordType.Key, alarmRecordType.Alarm.Key);

            try
            {
                alarm.Uid = alarmRecordType.Alarm.Key;

                // Nested try so that bad XML only costs the Name; the rest of the record is still
                // copied.
                try
                {
                    var alarmXmlDocument = new XmlDocument();
                    alarmXmlDocument.LoadXml(alarmRecordType.Alarm.Value);
                    // Name is the root element's name attribute; a missing root or attribute
                    // yields a null Name through the null-conditional access, not an exception.
                    alarm.Name = alarmXmlDocument.DocumentElement?.Attributes["name"]?.Value;
                }
                catch (Exception exception)
                {
                    log.Error("Error trying to retrieve the alarm description,", exception);
                }

                // An empty Uid skips the event lookup, which leaves Event and AcousticFeedback
                // untouched.
                if (alarm.Uid != Guid.Empty)
                {
                    alarm.Event = clientSdk.GetResource<IEvent>(alarm.Uid);
                    // Falls back to false when the event, its alarm part or the flag is missing.
                    alarm.AcousticFeedback = alarm.Event?.Alarm?.AcousticFeedback ?? false;
                }

                alarm.Assignee = new AlarmUser(clientSdk, alarmRecordType.Assignee);
                alarm.Assigner = new AlarmUser(clientSdk, alarmRecordType.Assigner);
                alarm.Category = alarmRecordType.Category;
                alarm.Priority = alarmRecordType.Priority;

                // Only the value of each record entry is wrapped; the keys are dropped.
                var actions = new List<IAlarmAction>();
                alarmRecordType.Actions.ForEach(pair => actions.Add(new AlarmAction(clientSdk, pair.Value)));
                alarm.Actions = actions;

                var targets = new List<IAlarmTarget>();
                alarmRecordType.Targets.ForEach(pair => targets.Add(new AlarmTarget(clientSdk, pair.Value)));
                alarm.Targets = targets;

                var resources = new List<IAlarmResource>();
                alarmRecordType.Resources.ForEach(
                    pair => resources.Add(new AlarmResource(clientSdk, pair.Value)));
                alarm.Resources = resources;

                alarm.Status = (AlarmStatusType)alarmRecordType.Status;

                var stepsDescription = new List<IAlarmStep>();
                // Each step description is paired with the resolution that has the same key, or
                // with null if there is none. A resolution whose key has no description is
                // ignored.
                alarmRecordType.StepsDescription.ForEach(pair =>
                {
                    if (alarmRecordType.StepsResolution.ContainsKey(pair.Key))
                    {
                        stepsDescription.Add(new AlarmStep(pair.Value, alarmRecordType.StepsResolution[pair.Key]));
                    }
                    else
                    {
                        stepsDescription.Add(new AlarmStep(pair.Value, null));
                    }
                });
                // Sorted by the step Index so the result does not follow dictionary enumeration
                // order.
                alarm.StepsDescription = stepsDescription.OrderBy(it => it.Index);


                // BeginTimestamp and EndTimestamp become the signaled and closed times;
                // AssignedTime is not set from this record.
                alarm.SignaledTime = alarmRecordType.BeginTimestamp;
                alarm.ClosedTime = alarmRecordType.EndTimestamp;
            }
            catch (Exception exception)
            {
                log.Error(string.Format("Failed to create an instance for alarm with Uid: {0}",
                                        alarmRecordType.Alarm.Key), exception);
                return null;
            }

            return alarm;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public Alarm Create(SparkProtocolClientSdk clientSdk, EventManagerModule module,
                            AlarmsHistoryRecordType alarmsHistoryRecordType)
        {
            // History records carry fewer fields: only the name, assignee, status and one
            // timestamp are copied, and no event lookup is made.
            var alarm = Create(clientSdk, module, alarmsHistoryRecordType.Key, alarmsHistoryRecordType.Alarm.Key);

            try
            {
                alarm.Uid = alarmsHistoryRecordType.Alarm.Key;

                try
                {
                    var alarmXmlDocument = new XmlDocument();
                    alarmXmlDocument.LoadXml(alarmsHistoryRecordType.Alarm.Value);
                    alarm.Name = alarmXmlDocument.DocumentElement?.Attributes["name"]?.Value;
                }
                catch (Exception exception)
                {
                    log.Error("Error trying to retrieve the alarm description,", exception);
                }

                alarm.Assignee = new AlarmUser(clientSdk, alarmsHistoryRecordType.Assignee);

                alarm.Status = (AlarmStatusType)alarmsHistoryRecordType.Status;

                // The history record's single Timestamp becomes SignaledTime; ClosedTime stays
                // unset.
                alarm.SignaledTime = alarmsHistoryRecordType.Timestamp;
            }
            catch (Exception exception)
            {
                log.Error(string.Format("Failed to create an instance for alarm with Uid: {0}",
                                        alarmsHistoryRecordType.Alarm.Key), exception);
                return null;
            }

            return alarm;
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public Alarm Create(SparkProtocolClientSdk clientSdk, EventManagerModule module, IAlarmStatus status)
        {
            // Unlike the record overloads, most fields here come from the resolved event rather
            // than from the input.
            var alarm = Create(clientSdk, module, status.Id, status.Uid);

            try
            {
                // The name, priority and acknowledge steps are read from the event, so a Uid whose
                // event cannot be resolved returns null at once.
                if (alarm.Uid != Guid.Empty)
                {
                    alarm.Event = clientSdk.GetResource<IEvent>(alarm.Uid);
                    if (alarm.Event == null)
                    {
                        return null;
                    }
                }

                alarm.Name = alarm.Event.Name;
                alarm.Assignee = status.Assignee;
                alarm.Assigner = status.Assigner;

                alarm.Category = status.Category;

                // The event's alarm priority is cast to ushort to match the Priority set by the
                // record overload.
                alarm.Priority = (ushort)alarm.Event.Alarm.Priority;

                alarm.Resources = status.Resources;
                alarm.Status = status.Status;

                var stepsDescription = new List<IAlarmStep>();
                // Steps are numbered from 0 in the order the event's acknowledge steps are
                // enumerated; three steps get indexes 0, 1 and 2. Each resolution is null.
                ushort index = 0;
                alarm.Event.Alarm.Acknowledge.Steps.ForEach(
                    step => stepsDescription.Add(new AlarmStep(index++, step.Content, null, step.RejectFailure)));
                alarm.StepsDescription = stepsDescription;

                // This overload also copies AssignedTime, which neither record overload sets.
                alarm.SignaledTime = status.SignaledTime;
                alarm.AssignedTime = status.AssignedTime;
                alarm.ClosedTime = status.ClosedTime;
            }
            catch (Exception exception)
            {
                log.Error(
                    string.Format("Failed to create an instance for alarm from alarm status - Id: {0} - Uid: {1}.",
                                  status.Id, status.Uid), exception);
                return null;
            }

            return alarm;
        }
    }
}
