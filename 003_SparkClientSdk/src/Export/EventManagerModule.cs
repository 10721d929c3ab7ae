/*
 * Exposes the event manager module as typed views over its resources: action repositories, alarm
 * category repositories, aux, PTZ, recording and send-email actions, and events. Each collection
 * property asks the Module base for resources of one concrete type, and each singular property
 * returns the first of that collection, or null when it is empty. Create methods go through
 * CreateResource, sometimes with an initializer that fills in required values. Four privileges are
 * read from named elements, and FireOnPrivilegeChanged routes each privilege change to the
 * matching event before passing it to the base. The alarm calls, the status and entity queries and
 * the event searches throw NotSupportedException.
 */
using System.Collections.Generic;
using System.Linq;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;
using System.Threading.Tasks;
using System;

namespace Spark.Client.Sdk.Export
{
    [ModuleType("Spark.Module.EventManager")]
    internal class EventManagerModule : Module, IEventManagerModule
    {
        public EventManagerModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {

        }


        #region ActionRepository

        public IEnumerable<IActionRepository> ActionRepositories
        {
            // Each read asks the base for the current resources, so the sequence reflects what
            // exists at the time of the call.
            get { return GetResources<ActionRepository>(); }
        }

        public IActionRepository ActionRepository
        {
            // When there are several repositories, this returns only the first one. The other
            // singular properties in this class follow the same rule.
            get { return ActionRepositories.FirstOrDefault(); }
        }

        public IActionRepository CreateActionRepositories(string name)
        {
            // The name is assigned inside the initializer, so the repository is returned already
            // named.
            return CreateResource<ActionRepository>(actionRepositories => actionRepositories.Name = name);
        }

        #endregion


        #region AlarmsCategoriesRepository

        public IEnumerable<IAlarmsCategoriesRepository> AlarmsCategoriesRepositories
        {
            get { return GetResources<AlarmsCategoriesRepository>(); }
        }

        public IAlarmsCategoriesRepository AlarmsCategoriesRepository
        {
            // Alarm category repositories have no create method here; they are only read, and this
            // returns the first one or null.
            get { return AlarmsCategoriesRepositories.FirstOrDefault(); }
        }

        #endregion


        #region AuxActions

        public IEnumerable<IAuxAction> AuxActions
        {
            get { return GetResources<AuxAction>(); }
        }

        public IAuxAction AuxAction
        {
            get { return AuxActions.FirstOrDefault(); }
        }

        public IAuxAction CreateAuxAction()
        {
            // No initializer is passed, so the action comes back with whatever defaults the
            // resource factory gives it. The PTZ, recording and send-email create methods behave
            // the same way.
            return CreateResource<AuxAction>();
        }
        #endregion


        #region Events

        public IEnumerable<IEvent> Events
        {
            get { return GetResources<Event>(); }
        }

        public IEvent Event
        {
            get { return Events.FirstOrDefault(); }
        }

        /// <summary>
        /// Creates a new Event and returns the object created.
        /// </summary>
        /// <returns>The created Event</returns>
        public IEvent CreateEvent()
        {
            // A new event starts with the name NewEvent and a scheduler holding an Everyday day,
            // so it has a schedule entry from the moment it exists. The result of CreateDay is not
            // checked, so the event is returned even if no day was added.
            return CreateResource<Event>(i =>
            {
                i.Name = "NewEvent";
                i.Scheduler.CreateDay(DayNames.Everyday);
            });
        }

        public IEnumerable<IEvent> FindEventsWithResourceInExpression(Guid resourceUid)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IEvent> FindEventsWithRelatedResource(Guid resourceUid)
        {
            throw new NotSupportedException();
        }
        #endregion


        #region Actions

        public IEnumerable<IAction> FindActionsWithRelatedResource(Guid resourceUid)
        {
            // With no action repository, the search yields an empty list rather than null, so
            // callers can enumerate the result directly. Otherwise the lookup goes only to the
            // first repository, reached through the ActionRepository property.
            if (ActionRepository == null) return new List<IAction>();
            return ActionRepository.FindActionsWithRelatedResource(resourceUid);
        }
        #endregion

        #region AlarmStatus

        public IAlarm GetAlarmFromAlarmStatus(IAlarmStatus status)
        {
            throw new NotSupportedException();
        }

        public event OnAlarmStatusChangedEventHandler OnAlarmStatusChanged;
        #endregion

        #region PtzActions

        public IEnumerable<IPtzAction> PtzActions
        {
            get { return GetResources<PtzAction>(); }
        }

        public IPtzAction PtzAction
        {
            get { return PtzActions.FirstOrDefault(); }
        }

        public IPtzAction CreatePtzAction()
        {
            return CreateResource<PtzAction>();
        }
        #endregion


        #region RecordingActions

        public IEnumerable<IRecordingAction> RecordingActions
        {
            get { return GetResources<RecordingAction>(); }
        }

        public IRecordingAction RecordingAction
        {
            get { return RecordingActions.FirstOrDefault(); }
        }

        public IRecordingAction CreateRecordingAction()
        {
            return CreateResource<RecordingAction>();
        }

        #endregion

        #region SendEmailActions

        public IEnumerable<ISendEmailAction> SendEmailActions
        {
            get { return GetResources<SendEmailAction>(); }
        }

        public ISendEmailAction SendEmailAction
        {
            get { return SendEmailActions.FirstOrDefault(); }
        }

        public ISendEmailAction CreateSendEmailAction()
        {
            return CreateResource<SendEmailAction>();
        }
        #endregion

        #region Queries

        public IEnumerable<string> QueryStatusesCategories()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IStatus> QueryStatusesByCategory(string category)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IStatus> QueryStatusByName(string name)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IEntity> QueryEntitiesByStatusName(string statusName)
        {
            throw new NotSupportedException();
        }

        public IStatus QueryStatusByResourceTypeAndName(string resourceType, string eventName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IStatus> QueryStatusesByAnalyticSubcategory(string category)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IResource> QueryResourcesByResourceTypeAndName(string resourceType, string eventName)
        {
            throw new NotSupportedException();
        }

        public IEnumerable<IEntity> QueryEntitiesByStatus(string uniqueTypeUid)
        {
            throw new NotSupportedException();
        }

        public string QueryStatusFromOwnerUid(string owneruid)
        {
            throw new NotSupportedException();
        }
        #endregion
        public Task<AlarmsResult> GetAlarms(AlarmsQueryRequestParameters parameters)
        {
            throw new NotSupportedException();
        }
        public Task<AlarmResult> GetAlarmById(long alarmId)
        {
            throw new NotSupportedException();
        }

        public Task<AlarmsResult> GetAssignedActiveAlarms(DateTime begin, DateTime end)
        {
            throw new NotSupportedException();
        }
        public Task<AlarmsResult> GetAssignedAlarms(DateTime begin, DateTime end)
        {
            throw new NotSupportedException();
        }

        public Task<AlarmLogsResult> GetAlarmsLog(AlarmsLogQueryRequestParameters parameters)
        {
            throw new NotSupportedException();
        }

        public Task<AlarmsResult> GetAssignedActiveAlarmsByResourceUid(Guid resourceUid)
        {
            throw new NotSupportedException();
        }

        public Task<AlarmResult> GetNearbyAlarmForResource(bool isForwardDirection, DateTime now, Guid resourceGuid, IEnumerable<IEvent> events = null)
        {
            throw new NotSupportedException();
        }

        #region IsConfigPrivilegeAcquired
        [ElementName("config")]
        public bool IsConfigPrivilegeAcquired
        {
            get
            {
                // The privilege is looked up under the element name config given in the attribute.
                // The three other privilege properties below use force_alarm_closure, assign_alarm
                // and manual_trigger in the same way.
                return IsPrivilegeAcquired(() => IsConfigPrivilegeAcquired);
            }
        }

        public event PrivilegeChangedEventHandler OnConfigPrivilegeChanged;
        #endregion

        #region IsForceAlarmClosurePrivilegeAcquired
        [ElementName("force_alarm_closure")]
        public bool IsForceAlarmClosurePrivilegeAcquired
        {
            get
            {
                return IsPrivilegeAcquired(() => IsForceAlarmClosurePrivilegeAcquired);
            }
        }
        public event PrivilegeChangedEventHandler OnForceAlarmClosurePrivilegeChanged;
        #endregion

        #region IsAssignAlarmPrivilegeAcquired
        [ElementName("assign_alarm")]
        public bool IsAssignAlarmPrivilegeAcquired
        {
            get
            {
                return IsPrivilegeAcquired(() => IsAssignAlarmPrivilegeAcquired);
            }
        }
        public event PrivilegeChangedEventHandler OnAssignAlarmPrivilegeChanged;
        #endregion

        #region IsManualTriggerPrivilegeAcquired
        [ElementName("manual_trigger")]
        public bool IsManualTriggerPrivilegeAcquired
        {
            get
            {
                return IsPrivilegeAcquired(() => IsManualTriggerPrivilegeAcquired);
            }
        }
        public event PrivilegeChangedEventHandler OnManualTriggerPrivilegeChanged;
        #endregion

        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            // The else-if chain means at most one specific event fires per change, chosen by
            // matching the privilege name to one of the four properties. A privilege that matches
            // none of them raises no specific event.
            if (e.Privilege.IsNamed(() => IsConfigPrivilegeAcquired))
            {
                // The null check skips raising the event when no handler is attached. The same
                // check guards each branch below.
                if(OnConfigPrivilegeChanged != null)
                {
                    OnConfigPrivilegeChanged(this, e);
                }
            }
            else
                if (e.Privilege.IsNamed(() => IsForceAlarmClosurePrivilegeAcquired))
                {
                    if(OnForceAlarmClosurePrivilegeChanged != null)
                    {
                        OnForceAlarmClosurePrivilegeChanged(this, e);
                    }
                }
                else
                    if (e.Privilege.IsNamed(() => IsAssignAlarmPrivilegeAcquired))
                    {
                        if(OnAssignAlarmPrivilegeChanged != null)
                        {
                            OnAssignAlarmPrivilegeChanged(this, e);
                        }
                    }
                    else
                        if (e.Privilege.IsNamed(() => IsManualTriggerPrivilegeAcquired))
                        {
                            if(OnManualTriggerPrivilegeChanged != null)
                            {
                                OnManualTriggerPrivilegeChanged(this, e);
                            }
                        }
            // The base handler runs for every privilege change, whether or not a specific event
            // was raised above.
            base.FireOnPrivilegeChanged(e);
        }
    }
}
