/*
 * Client-side alarm object that refreshes its state from server status updates and sends
 * acknowledge, assign and being-managed requests as protocol packets. Each request goes through
 * PacketsManager.SendPacket with a lazily built request and a mapper that turns the typed answer
 * into an AlarmRequestDetailedResult, or into a no-answer result carrying whether the command was
 * sent. The client and module given at construction are kept for the alarm's lifetime and exposed
 * through Client and Module. Equality compares identity, status and descriptive fields, so two
 * instances with the same Id and Uid but different state are unequal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Spark.Client.Sdk.Alarms;
using Spark.Protocol.Interop.Packets.Alarms;
using Spark.Protocol.Interop.Packet.Ipc;
using Spark.Utils;

namespace Spark.Client.Sdk.Protocol
{
    internal class Alarm : AbstractAlarm
    {
        private readonly SparkProtocolClientSdk client;
        private readonly Module module;


        public Alarm(
            SparkProtocolClientSdk client, 
            Module module,
            long alarmId,
            Guid alarmUid)
        {
            this.client = client;
            this.module = module;
            this.Id = alarmId;
            this.Uid = alarmUid;
        }

        public override IClientSdk Client
        {
            get { return client; }
        }

        public override IModule Module
        {
            get { return module; }
        }

        /// <summary>
        /// Applies a status only when both Id and Uid match this alarm, otherwise ignores it
        /// silently; only the fields that change over an alarm's life are copied, while Name,
        /// Event, Priority, Actions, Targets and StepsDescription stay as they were.
        /// </summary>
        public override void UpdateFromAlarmStatus(IAlarmStatus alarmStatus)
        {
            if (Id != alarmStatus.Id ||
                Uid != alarmStatus.Uid)
            {
                return;
            }

            this.Category = alarmStatus.Category;
            this.Status = alarmStatus.Status;
            this.AcousticFeedback = alarmStatus.AcousticFeedback;
            this.SignaledTime = alarmStatus.SignaledTime;
            this.AssignedTime = alarmStatus.AssignedTime;
            this.ClosedTime = alarmStatus.ClosedTime;
            this.Assigner = alarmStatus.Assigner;
            this.Assignee = alarmStatus.Assignee;
            this.Resources = alarmStatus.Resources;
        }

        /// <summary>
        /// Async method for confirming the alarm with a commentary and a selected type of acknowledgement.
        /// If type is acknowledge, then you must acknowledge all the steps available.
        /// </summary>
        /// <param name="ackType"> The type of acknowledgement. At 'Acknowledge', you must acknowledge all steps. Otherwise 'Clear'.</param>
        /// <param name="comment"> Commentary describing the situation encountered in the Alarm.</param>
        /// <returns> Async detailed result of the request. </returns>
        public override Task<AlarmRequestDetailedResult> Ack(
            AcknowledgeType ackType,
            string comment)
        {
            // For a full acknowledge every step must have IsExecuted set, either true or false; if
            // two steps lack it, the exception message lists their two descriptions on separate
            // lines and is thrown synchronously, before any packet is built.
            if (ackType == AcknowledgeType.Acknowledge)
            {
                var notAcknowledgedSteps = StepsDescription.Where(it => !it.IsExecuted.HasValue).ToList();
                if (notAcknowledgedSteps.Any())
                {
                    throw new InvalidOperationException(
                        string.Format(
                            "Some steps have not been set:\n{0}", 
                            notAcknowledgedSteps.Select(it => it.Description).Aggregate((it, next) => it + "\n" + next)));
                }
            }
            return PacketsManager.SendPacket<AlarmRequestDetailedResult, AlarmAckAnswer>(
                client,
                () =>
                {
                    // A Clear acknowledge sends an empty step map; an Acknowledge sends each
                    // step's Index mapped to its executed flag.
                    var completeStepDescription = new Dictionary<ushort, bool>();
                    if (ackType == AcknowledgeType.Acknowledge)
                    {
                        completeStepDescription = StepsDescription.ToDictionary(it => it.Index, it => it.IsExecuted.Value);
                    }
                    return new AlarmAckRequest(Uid, (AlarmAckRequest.AcknowledgeType)ackType, completeStepDescription, comment);
                },
                result => result.PacketAnswer != null
                    ? AlarmRequestDetailedResult.FromAnswer(result.PacketAnswer.Result, (OpResultDetails)result.PacketAnswer.Details)
                    : AlarmRequestDetailedResult.NoAnswer(result.CommandSent));
        }

        /// <summary>
        /// Async method to assign an other users to manage the selected Alarm.
        /// A current user cannot be assigned a second time.
        /// </summary>
        /// <returns> Async detailed result of the request. </returns>
        public override Task<AlarmRequestDetailedResult> AssignTo(
            Guid assigneeUid,
            string comment)
        {
            // Throws when no user session exists, so an assignment is never sent without a known
            // assigner.
            if (client.GetCurrentUserSession() == null)
            {
                throw new InvalidOperationException("No session available");
            }
            var currentUserSession = client.GetCurrentUserSession();
            // When the session user already is the assignee, no packet is sent and the task
            // reports success with AlreadyAssigned.
            if (currentUserSession.User.Uid == Assignee.Uid)
            {
                return Task.Factory.StartNew(
                    () => AlarmRequestDetailedResult.FromAnswer(true, OpResultDetails.AlreadyAssigned));
            }

            return PacketsManager.SendPacket<AlarmRequestDetailedResult, AlarmAssignAnswer>(
                client,
                () => new AlarmAssignRequest(Uid, currentUserSession.User.Uid, assigneeUid, comment),
                result => result.PacketAnswer != null
                    ? AlarmRequestDetailedResult.FromAnswer(result.PacketAnswer.Result, (OpResultDetails)result.PacketAnswer.Details)
                    : AlarmRequestDetailedResult.NoAnswer(result.CommandSent));
        }

        /// <summary>
        /// Tells every users that the current user manage an alarm
        /// </summary>
        public override Task<AlarmRequestDetailedResult> BeingManaged()
        {

            // Sends only the alarm Uid; the answer is mapped the same way as for Ack and AssignTo.
            return PacketsManager.SendPacket<AlarmRequestDetailedResult, AlarmBeingManagedAnswer>(
                client,
                () => new AlarmBeingManaged(Uid),
                result => result.PacketAnswer != null
                    ? AlarmRequestDetailedResult.FromAnswer(result.PacketAnswer.Result, (OpResultDetails)result.PacketAnswer.Details)
                    : AlarmRequestDetailedResult.NoAnswer(result.CommandSent));
        }

        protected bool Equals(Alarm other)
        {
            return
                Id == other.Id &&
                Uid == other.Uid &&
                Name == other.Name &&
                Event == other.Event &&
                Category == other.Category &&
                Status == other.Status &&
                IsActive == other.IsActive &&
                AcousticFeedback == other.AcousticFeedback &&
                SignaledTime == other.SignaledTime &&
                AssignedTime == other.AssignedTime &&
                ClosedTime == other.ClosedTime &&
                Priority == other.Priority &&
                Assigner == other.Assigner &&
                Assignee == other.Assignee &&
                Actions == other.Actions &&
                Targets == other.Targets &&
                Resources == other.Resources &&
                StepsDescription == other.StepsDescription;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Requiring the exact runtime type means an instance of a derived type never equals a
            // plain Alarm.
            if (obj.GetType() != GetType()) return false;
            return Equals((Alarm)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same fields as Equals except Status, so alarms that are equal still
            // always produce equal hashes.
            return HashCodeHelper.GetHashCode(
                Id,
                Uid,
                Name,
                Event,
                Category,
                IsActive,
                AcousticFeedback,
                SignaledTime,
                AssignedTime,
                ClosedTime,
                Priority,
                Assigner,
                Assignee,
                Actions,
                Targets,
                Resources,
                StepsDescription
            );
        }

        public static bool operator ==(Alarm left, Alarm right)
        {
            // Resolves to the static object.Equals, which treats two nulls as equal and one null
            // as unequal before calling the overridden Equals.
            return Equals(left, right);
        }

        public static bool operator !=(Alarm left, Alarm right)
        {
            return !Equals(left, right);
        }
    }
}
