using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Spark.Protocol.Interop.Packets.Alarms;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Client.Sdk.Extensions;
using ProtocolAlarmStatusType = Spark.Protocol.Interop.Packets.Alarms.AlarmStatusType;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Модуль событий и тревог клиента.
    /// Obtained through the <see cref="IClient.GetModule{T}()"/> 
    /// method of the  <see cref="IClient"/> interface
    /// </summary>
    [ModuleType("Spark.Module.EventsManager")]
    internal class EventManagerModule : Module, IEventManagerModule, IModule, IEntity, IDisposable
    {
        private Factories.AlarmFactory alarmFactory;

        /// <summary>
        /// Создает объект-модуль <see cref="IEventManagerModule"/>
        /// </summary>
        public EventManagerModule(ResourcesFactory resourcesFactory, AlarmFactory alarmFactory) : base(resourcesFactory)
        {
            this.alarmFactory = alarmFactory;
        }
        #region Properties
        /// <summary>
        /// <para>
        ///  Репозиторий действий.
        /// </para>
        /// </summary>
        [ElementName("actions_repository")]
        public Protocol.ActionRepository ActionRepository
        {
            get { return this.GetResources<Protocol.ActionRepository>().FirstOrDefault(); }
        }
        IActionRepository IEventManagerModule.ActionRepository
        {
            get { return this.ActionRepository; }
        }


        /// <summary>
        /// <para>
        ///  Репозиторий категорий тревог.
        /// </para>
        /// </summary>
        [ElementName("alarms_categories_repository")]
        public Protocol.AlarmsCategoriesRepository AlarmsCategoriesRepository
        {
            get { return this.GetResources<Protocol.AlarmsCategoriesRepository>().FirstOrDefault(); }
        }
        IAlarmsCategoriesRepository IEventManagerModule.AlarmsCategoriesRepository
        {
            get { return this.AlarmsCategoriesRepository; }
        }


        /// <summary>
        /// <para>
        ///  События.
        /// </para>
        /// </summary>
        public IEnumerable<IEvent> Events
        {
            get { return this.GetResources<Protocol.Event>(); }
        }
        #endregion Properties
        #region Methods
        /// <summary>
        /// <para>
        ///   Создает событие
        /// </para>
        /// </summary>
        public IEvent CreateEvent()
        {
            return this.CreateResource<Protocol.Event>((Event i) =>
            {
                i.Name = "NewEvent";
                i.Scheduler.CreateDay(DayNames.Everyday);
            });
        }

        /// <summary>
        /// <para>
        ///   Найти событиий, в выражениии которых присутствует ресурс или события требующие ресурса
        /// </para>
        /// </summary>
        /// <param name="resourceUid">
        ///   <para>
        ///     Идентификатор ресурса
        ///   </para>
        /// </param>
        public IEnumerable<IEvent> FindEventsWithResourceInExpression(Guid resourceUid)
        {
            if (resourceUid == Guid.Empty)
                return new Event[0];
            //чтобы было проще передавать параметры, а так же добавить обработку ошибок,
            //все сборки списков и проверки вынесены сюда а не в клиент
            List<Guid> lst = new List<Guid> { resourceUid };
            lst.AddRange(client.GetInnerFlatResources(resourceUid).Select(r => r.Uid));
            return client.GetInnerEventsWithResourcesInExpression(lst);
        }


        /// <summary>
        /// Найти события, в которых присутствует ресурс
        /// Только в выражении, событие не запускается
        /// </summary>
        /// <param name="resourceUid">Идентификатор ресурса</param>
        public IEnumerable<IEvent> FindEventsWithRelatedResource(Guid resourceUid)
        {
            if (resourceUid == Guid.Empty) { return new Event[0]; }

            //чтобы было проще передавать параметры, а так же добавить обработку ошибок,
            //все сборки списков и проверки вынесены сюда а не в клиент
            List<Guid> lst = new List<Guid> { resourceUid };
            lst.AddRange(client.GetInnerFlatResources(resourceUid).Select(r => r.Uid));
            return client.GetInnerEventsWithRelatedResources(lst);
        }

        /// <summary>
        /// <para>
        ///   Найти действия, в которых присутствует ресурс.
        /// </para>
        /// </summary>
        /// <param name="resourceUid">
        ///   <para>
        ///     Идентификатор ресурса
        ///   </para>
        /// </param>
        public IEnumerable<IAction> FindActionsWithRelatedResource(Guid resourceUid)
        {
            if (ActionRepository == null)
                return new List<IAction>();
            return this.ActionRepository.FindActionsWithRelatedResource(resourceUid);
        }

        /// <summary>
        /// <para>
        ///   Создает тревогу по статусу тревоги
        /// </para>
        /// </summary>
        /// <param name="status">
        ///   Статус тревоги
        /// </param>
        public IAlarm GetAlarmFromAlarmStatus(IAlarmStatus status)
        {
            if (status == null) { return null; }
            return alarmFactory.Create(client,this, status);
        }

        /// <summary>
        ///   Запрос в сервер смарт-клиента для получения тревог по заданным параметрам
        /// </summary>
        /// <param name="parameters">
        ///   Параметры запроса (<see cref="AlarmsQueryRequestParameters"/>)
        /// </param>
        /// <returns>
        ///   Список тревог смарт-клиента (<see cref="AlarmsResult"/>)
        /// </returns>
        /// <remarks>
        ///   <para>
        ///     В параметрах запроса может быть указано получать все тревоги (без ограничений по ответственным ресурсам
        ///       (например: конфигуратор в полном доступе) или с учетом оных. В этом случае, сервер будет проверять
        ///       необходимость включения тревоги в формируемый ответ с учетом привилегии пользователя
        ///   </para>
        /// </remarks>
        /// <value>
        /// <para>
        ///   Результат мы можем получить через свойство Result. 
        /// </para>
        /// <para>
        ///   Также нам нужно удостовериться, что операция закончилась успешно. Сделать это можно
        ///   через свойство Success
        /// </para>
        /// </value>
        public Task<AlarmsResult> GetAlarms(AlarmsQueryRequestParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            return PacketsManager.SendPacket<AlarmsResult, AlarmsQueryAnswer>(client, () =>
            {
                var ackBy = parameters.AcknowledgedBy == null
                    ? null
                    : parameters.AcknowledgedBy.Select(it => it.Uid).ToList();
                var ackTimestamps = new KeyValuePair<DateTime, DateTime>(parameters.AcknowledgeTime.Item1, parameters.AcknowledgeTime.Item2);
                var alarmsEvents = parameters.AlarmEvents.Select(it => it.Uid).ToList();
                var assignees = parameters.Assignees.Select(it => it.Uid).ToList();
                var begin = parameters.BeginTimeStamp;
                var categories = parameters.Categories.Select(it => it.Name).ToList();
                var alarmEnd = parameters.EndTimeStamp;
                var priorityRange = parameters.Priority;
                var resources = parameters.Resources.Select(it => it.Uid).ToList();
                var protocolAlarmStatusTypes = Enum.GetValues(typeof(ProtocolAlarmStatusType)).Cast<ProtocolAlarmStatusType>();
                var statuses = parameters.Statuses
                    .Select(it => protocolAlarmStatusTypes.FirstOrDefault(protocolStatus =>
                        (int)protocolStatus == it.ToDec()))
                    .Where(it => it != ProtocolAlarmStatusType.None).ToList();

                var timeout = AlarmsQueryRequestParameters.DefaultAnswerTimeout;

                if (parameters.AnswerTimeouts)
                {
                    timeout = parameters.AnswerTimeout > TimeSpan.Zero
                        ? parameters.AnswerTimeout
                        : AlarmsQueryRequestParameters.DefaultAnswerTimeout;
                }
                else
                {
                    timeout = TimeSpan.Zero;
                }

                var packet = new AlarmsQueryRequest(DateTime.MinValue, DateTime.MaxValue, ClientUid, Uid)
                {
                    AckBy = ackBy,
                    AckTimestamps = ackTimestamps,
                    Alarms = alarmsEvents,
                    Assignees = assignees,
                    Begin = begin,
                    Categories = categories,
                    End = alarmEnd,
                    PriorityRange = priorityRange,
                    Resources = resources,
                    AlarmStatuses = statuses,
                };
                packet.AnswerTimeouts = parameters.AnswerTimeouts;
                packet.AnswerTimeout = timeout;

                return packet;
            }, result =>
            {
                var packet = result.PacketAnswer;
                var alarms = packet == null ? null : packet.Result.Select(it => alarmFactory.Create(client,this,it));
                return alarms != null ? AlarmsResult.FromAnswer(alarms) : AlarmsResult.NoAnswer(result.CommandSent);
            });
        }

        /// <summary>
        ///   Запрос в сервер смарт-клиента для получения тревоги по заданному ключу
        /// </summary>
        /// <param name="alarmId">
        ///   Значение идентификатора тревоги в базе
        /// </param>
        /// <returns>
        ///   <para>
        ///     Тревога смарт-клиента (<see cref="AlarmResult"/>)
        ///   </para>
        /// </returns>
        /// <value>
        /// <para>
        ///   Результат мы можем получить через свойство Result. 
        /// </para>
        /// <para>
        ///   Также нам нужно удостовериться, что операция закончилась успешно. Сделать это можно
        ///   через свойство Success
        /// </para>
        /// </value>
        public Task<AlarmResult> GetAlarmById(Int64 alarmId)
        {
            return PacketsManager.SendPacket<AlarmResult, AlarmsQueryAnswer>(client, () => new AlarmsQueryRequest(DateTime.MinValue, DateTime.MaxValue, ClientUid, Uid)
            {
                AlarmsKey = alarmId,
            }, result =>
            {
                var packet = result.PacketAnswer;
                var alarm = packet == null ? null : packet.Result.FirstOrDefault();
                return alarm != null ? AlarmResult.FromAnswer(alarmFactory.Create(client,this, alarm)) : AlarmResult.NoAnswer(result.CommandSent);
            });
        }

        /// <summary>
        /// <para>
        ///   Получение активных тревог по идентификатору ресурса
        /// </para>
        /// </summary>
        /// <param name="resourceUid">
        ///   <para>
        ///     Идентификатор ресурса
        ///   </para>
        /// </param>
        /// <returns>
        /// <para>Тревоги</para>
        /// </returns>
        /// <value>
        /// <para>
        ///   Результат мы можем получить через свойство Result. 
        /// </para>
        /// <para>
        ///   Также нам нужно удостовериться, что операция закончилась успешно. Сделать это можно
        ///   через свойство Success
        /// </para>
        /// </value>
        public Task<AlarmsResult> GetAssignedActiveAlarmsByResourceUid(Guid resourceUid)
        {
            return PacketsManager.SendPacket<AlarmsResult, AlarmsQueryAnswer>(client, () => new AlarmsQueryRequest(DateTime.MinValue, DateTime.MaxValue, ClientUid, Uid)
            {
                Resources = new List<Guid>
                {
                    resourceUid,
                },
                AlarmStatuses = new List<ProtocolAlarmStatusType>
                {
                    ProtocolAlarmStatusType.for_approve,
                    ProtocolAlarmStatusType.for_fix,
                    ProtocolAlarmStatusType.for_processing,
                }
            }, result =>
            {
                if (result.PacketAnswer != null)
                {
                    var alarms = new List<IAlarm>();
                    result.PacketAnswer.Result.ForEach(answer =>
                    {
                        var alarm = alarmFactory.Create(client,this, answer);
                        if (alarm != null)
                        {
                            alarms.Add(alarm);
                        }
                    });
                    return AlarmsResult.FromAnswer(alarms);
                }

                return AlarmsResult.NoAnswer(result.CommandSent);
            });
        }

        /// <summary>
        /// <para>
        ///   Получение активных тревог, назначенных пользователю
        /// </para>
        /// </summary>
        /// <param name="begin">
        /// <para>
        ///   Временная отметка начала периода
        /// </para>
        /// </param>
        /// <param name="end">
        /// <para>
        ///   Временная отметка конца периода
        /// </para>
        /// </param>
        /// <returns>
        ///   <para>Активные тревоги</para>
        /// </returns>
        /// <value>
        /// <para>
        ///   Результат мы можем получить через свойство Result. 
        /// </para>
        /// <para>
        ///   Также нам нужно удостовериться, что операция закончилась успешно. Сделать это можно
        ///   через свойство Success
        /// </para>
        /// </value>
        public Task<AlarmsResult> GetAssignedActiveAlarms(DateTime begin, DateTime end)
        {
            return PacketsManager.SendPacket<AlarmsResult, UserAlarmsQueryAnswer>(client, () => new UserAlarmsQueryRequest(ClientUid, begin, end, ClientUid, Uid), result =>
            {
                if (result.PacketAnswer != null)
                {
                    var alarms = new List<IAlarm>();
                    result.PacketAnswer.Result.ForEach(answer =>
                    {
                        var alarm = alarmFactory.Create(client,this, answer);
                        if (alarm != null)
                        {
                            alarms.Add(alarm);
                        }
                    });
                    return AlarmsResult.FromAnswer(alarms);
                }

                return AlarmsResult.NoAnswer(result.CommandSent);
            });
        }

        /// <summary>
        /// <para>
        ///   Получение тревог, назначенных пользователю
        /// </para>
        /// </summary>
        /// <param name="begin">
        /// <para>
        ///   Временная отметка начала периода
        /// </para>
        /// </param>
        /// <param name="end">
        /// <para>
        ///   Временная отметка конца периода
        /// </para>
        /// </param>
        /// <returns>
        ///   <para>Тревоги</para>
        /// </returns>
        /// <value>
        /// <para>
        ///   Результат мы можем получить через свойство Result. 
        /// </para>
        /// <para>
        ///   Также нам нужно удостовериться, что операция закончилась успешно. Сделать это можно
        ///   через свойство Success
        /// </para>
        /// </value>
        public Task<AlarmsResult> GetAssignedAlarms(DateTime begin, DateTime end)
        {
            return PacketsManager.SendPacket<AlarmsResult, AlarmsQueryAnswer>(client, () => new AlarmsQueryRequest(begin, end, ClientUid, Uid), result =>
            {
                //Пришел ответ
                if (result.PacketAnswer != null)
                {
                    var alarms = new List<IAlarm>();
                    result.PacketAnswer.Result.ForEach(answer =>
                    {
                        var alarm = alarmFactory.Create(client,this, answer);
                        if (alarm != null)
                        {
                            alarms.Add(alarm);
                        }
                    });
                    return AlarmsResult.FromAnswer(alarms);
                }

                return AlarmsResult.NoAnswer(result.CommandSent);
            });
        }

        /// <summary>
        /// <para>
        ///   Запрос в сервер смарт-клиента для получения истории тревог по заданным параметрам
        /// </para>
        /// </summary>
        /// <param name="parameters">
        /// <para>
        ///   Параметры запроса
        /// </para>
        /// </param>
        /// <remarks>
        ///   <para>
        ///     В параметрах запроса может быть указано получать все истории тревог (без ограничений по ответственным ресурсам
        ///       (например: конфигуратор в полном доступе) или с учетом оных. В этом случае, сервер будет проверять
        ///       необходимость включения тревоги в формируемый ответ с учетом привилегии пользователя
        ///   </para>
        /// </remarks>
        /// <returns>
        ///   <para>Истории тревог</para>
        /// </returns>
        /// <value>
        /// <para>
        ///   Результат мы можем получить через свойство Result. 
        /// </para>
        /// <para>
        ///   Также нам нужно удостовериться, что операция закончилась успешно. Сделать это можно
        ///   через свойство Success
        /// </para>
        /// </value>
        public Task<AlarmLogsResult> GetAlarmsLog(AlarmsLogQueryRequestParameters parameters)
        {
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }
            return PacketsManager.SendPacket<AlarmLogsResult, AlarmsHistoryQueryAnswer>(client, () =>
            {
                var timeout = AlarmsLogQueryRequestParameters.DefaultAnswerTimeout;

                if (parameters.AnswerTimeouts)
                {
                    timeout = parameters.AnswerTimeout > TimeSpan.Zero
                        ? parameters.AnswerTimeout
                        : AlarmsLogQueryRequestParameters.DefaultAnswerTimeout;
                }
                else
                {
                    timeout = TimeSpan.Zero;
                }
                var packet = new AlarmsHistoryQueryRequest(parameters.BeginTimeStamp, parameters.EndTimeStamp, ClientUid, Uid)
                {
                    Alarms = parameters.Alarms.ToList()
                };
                packet.AnswerTimeouts = parameters.AnswerTimeouts;
                packet.AnswerTimeout = timeout;
                return packet;
            }, result =>
            {
                //Тревоги смарт-клиента получены удачно
                if (result.PacketAnswer != null)
                {
                    var alarmsLogs = new List<IAlarmLog>();
                    result.PacketAnswer.Result.ForEach(answer =>
                    {
                        alarmsLogs.Add(new Spark.Client.Sdk.Alarms.AlarmLog(client, answer));
                    });
                    return AlarmLogsResult.FromAnswer(alarmsLogs);
                }

                //Похоже произошла ошибка при получении тревог или они не найдены
                return AlarmLogsResult.NoAnswer(result.CommandSent);
            });
        }

        /// <summary>
        /// <para>
        ///   Получение ближайшей тревоги для ресурса относительно заданного времени.
        /// </para>
        /// </summary>
        /// <param name="isForwardDirection">
        /// <para>
        ///   Направление поиска
        /// </para>
        /// </param>
        /// <param name="now">
        /// <para>
        ///   Временная отметка целевого времени, относительно которой осуществляется поиск
        /// </para>
        /// </param>
        /// <param name="resourceGuid">
        /// <para>
        ///   Идентификатор ресурса
        /// </para>
        /// </param>
        /// <param name="events">
        /// <para>
        ///   События тревог, в которых был задействован ресурс
        /// </para>
        /// </param>
        /// <returns>
        /// <para>Тревога</para>
        /// </returns>
        public Task<AlarmResult> GetNearbyAlarmForResource(bool isForwardDirection, DateTime now,
            Guid resourceGuid, IEnumerable<IEvent> events = null)
        {
            return PacketsManager.SendPacket<AlarmResult, NearbyAlarmForResourceAnswer>(client, () =>
            {
                var eventList = new List<Guid>();
                if (events != null)
                {
                    eventList = events.Select(evt => evt.Uid).ToList();
                    if (eventList.Count > 0)
                    {
                        return new NearbyAlarmForResourceRequest((short)(isForwardDirection ? 1 : -1), now,
                            resourceGuid,
                            ClientUid, Uid)
                        {
                            Alarms = eventList,
                        };
                    }
                }

                return new NearbyAlarmForResourceRequest((short)(isForwardDirection ? 1 : -1), now, resourceGuid,
                    ClientUid, Uid);
            }, result =>
            {
                if (result.PacketAnswer != null)
                {
                    if (result.PacketAnswer.Details == Spark.Protocol.Interop.Packets.Alarms.OpResultDetails.NotFound)
                    {
                        return AlarmResult.NoAnswer(result.CommandSent);
                    }

                    var alarm = result.PacketAnswer.Result;
                    if (alarm != null)
                    {
                        return AlarmResult.FromAnswer(alarmFactory.Create(client,this, alarm));
                    }
                }

                return AlarmResult.NoAnswer(result.CommandSent);
            });
        }
        #endregion Methods
        #region Events
        /// <summary>
        ///   Событие изменения состояния тревоги
        /// </summary>
        /// <remarks>
        ///   <para>
        ///     Событие генерируется при изменении состояния тревоги
        ///   </para>
        /// </remarks>
        public event OnAlarmStatusChangedEventHandler OnAlarmStatusChanged;
        #endregion Events
        #region Privileges
        /// <summary>
        ///   Проверяет наличие привилегии
        /// </summary>
        /// <remarks>
        ///   <para>
        ///     Позволяет клиенту проверить доступ к модулю (только для чтения)
        ///   </para>
        /// </remarks>
        /// <value>
        ///   <para>
        ///     * <b>true</b>: доступ разрешен
        ///   </para>
        ///   <para>
        ///     * <b>false</b>: доступ запрещен
        ///   </para>
        /// </value>
        [ElementName("config")]
        public bool IsConfigPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsConfigPrivilegeAcquired); }
        }

        /// <summary>
        /// Событие о изменении прав (например, при изменении прав устанавливается новый набор привелегий)
        /// </summary>
        public event PrivilegeChangedEventHandler OnConfigPrivilegeChanged;

        /// <summary>
        ///   Проверяет наличие привилегии
        /// </summary>
        /// <remarks>
        ///   <para>
        ///     Позволяет клиенту проверить доступ к модулю (только для чтения)
        ///   </para>
        /// </remarks>
        /// <value>
        ///   <para>
        ///     * <b>true</b>: доступ разрешен
        ///   </para>
        ///   <para>
        ///     * <b>false</b>: доступ запрещен
        ///   </para>
        /// </value>
        [ElementName("force_alarm_closure")]
        public bool IsForceAlarmClosurePrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsForceAlarmClosurePrivilegeAcquired); }
        }

        /// <summary>
        /// Событие о изменении прав (например, при изменении прав устанавливается новый набор привелегий)
        /// </summary>
        public event PrivilegeChangedEventHandler OnForceAlarmClosurePrivilegeChanged;

        /// <summary>
        ///   Проверяет наличие привилегии
        /// </summary>
        /// <remarks>
        ///   <para>
        ///     Позволяет клиенту проверить доступ к модулю (только для чтения)
        ///   </para>
        /// </remarks>
        /// <value>
        ///   <para>
        ///     * <b>true</b>: доступ разрешен
        ///   </para>
        ///   <para>
        ///     * <b>false</b>: доступ запрещен
        ///   </para>
        /// </value>
        [ElementName("assign_alarm")]
        public bool IsAssignAlarmPrivilegeAcquired
        {
            get
            {
                return IsPrivilegeAcquired(() => IsAssignAlarmPrivilegeAcquired);
            }
        }

        /// <summary>
        /// Событие о изменении прав (например, при изменении прав устанавливается новый набор привелегий)
        /// </summary>
        public event PrivilegeChangedEventHandler OnAssignAlarmPrivilegeChanged;

        /// <summary>
        ///   Проверяет наличие привилегии
        /// </summary>
        /// <remarks>
        ///   <para>
        ///     Позволяет клиенту проверить доступ к модулю (только для чтения)
        ///   </para>
        /// </remarks>
        /// <value>
        ///   <para>
        ///     * <b>true</b>: доступ разрешен
        ///   </para>
        ///   <para>
        ///     * <b>false</b>: доступ запрещен
        ///   </para>
        /// </value>
        [ElementName("manual_trigger")]
        public bool IsManualTriggerPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsManualTriggerPrivilegeAcquired); }
        }

        /// <summary>
        /// Событие о изменении прав (например, при изменении прав устанавливается новый набор привелегий)
        /// </summary>
        public event PrivilegeChangedEventHandler OnManualTriggerPrivilegeChanged;

        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            //Fire the corresponding event if the privilege is changed.
            if (e.Privilege.IsNamed(() => IsConfigPrivilegeAcquired))
            {
                OnConfigPrivilegeChanged?.Invoke(this, e);
            }
            else if (e.Privilege.IsNamed(() => IsForceAlarmClosurePrivilegeAcquired))
            {
                OnForceAlarmClosurePrivilegeChanged?.Invoke(this, e);
            }

            else if (e.Privilege.IsNamed(() => IsAssignAlarmPrivilegeAcquired))
            {
                OnAssignAlarmPrivilegeChanged?.Invoke(this, e);
            }

            else if (e.Privilege.IsNamed(() => IsManualTriggerPrivilegeAcquired))
            {
                OnManualTriggerPrivilegeChanged?.Invoke(this, e);
            }

            base.FireOnPrivilegeChanged(e);
        }
        #endregion Privileges

        internal void FireOnAlarmStatusChanged(AlarmStatusChangedArgs args)
        {
            if (OnAlarmStatusChanged != null)
            {
                OnAlarmStatusChanged(this, args);
            }
        }
    }
}
