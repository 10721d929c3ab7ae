/*
 * Keeps two live views of alarms: a map from each open alarm uid to its signaled time, and a list
 * of resources that currently have active alarms. The data comes from the active event manager
 * module and, while a CIAS bridge and its IB system are connected, from CIAS sensor status. When a
 * module appears, the current alarms are bulk-loaded and status-change events are subscribed. Each
 * status change then adds or removes an alarm and signals or acknowledges it on the affected video
 * inputs. Every change raises OnAlarmStatusChanged or OnAlarmResourceStatusChanged while its write
 * lock is held. The getters return copies or counts under read locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Alarms
{
    /// <summary>
    ///     An alarms manager which is dedicated to retrieve all signaled alarms regardless of the alarms where triggered.
    /// </summary>
    internal class AlarmsManager : IAlarmsManager, IDisposable
    {
        private readonly IClientSdk clientSdk;
        /// <summary>
        /// Recursion support is needed because the bulk load holds this write lock while calling
        /// SignalActiveAlarm, which enters the same lock again on the same thread.
        /// </summary>
        private readonly ReaderWriterLockSlim alarmResourcesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

        private readonly ReaderWriterLockSlim alarmsLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        /// <summary>
        /// Keyed by alarm uid, valued by signaled time; guarded by alarmsLock. Only event manager
        /// alarms land here, never CIAS sensor alarms.
        /// </summary>
        private Dictionary<Guid, DateTime> alarmedAlarmsList { get; }
        /// <summary>
        /// Guarded by alarmResourcesLock. SignalActiveAlarmUnsafe adds an entry only when none
        /// exists for that ResourceId, which keeps one entry per resource as the Single lookups
        /// below require.
        /// </summary>
        private List<ResourceWithOnGoingAlarms> alarmedAlarmResourcesList { get; }
        /// <summary>
        /// These three hold the module, bridge and IB system whose events are currently subscribed;
        /// each is replaced or unsubscribed before another is subscribed.
        /// </summary>
        private IEventManagerModule eventManagerModule;
        private ICIASBridgeModule ciasBridgeModule;
        private ICIASIBSystem ciasIBSystem;
        private bool disposed;

        /// <summary>
        /// Nothing is loaded here; both collections stay empty until an event manager module
        /// appears.
        /// </summary>
        public AlarmsManager(IClientSdkFactory clientSdkFactory)
        {
            clientSdk = clientSdkFactory.Create();
            clientSdk.OnModuleAppear += ClientSdk_OnModuleAppear;
            clientSdk.OnModuleExpire += ClientSdk_OnModuleExpire;
            alarmedAlarmsList = new Dictionary<Guid, DateTime>();
            alarmedAlarmResourcesList = new List<ResourceWithOnGoingAlarms>();
            disposed = false;
        }

        public event AlarmStatusChangedHandler OnAlarmStatusChanged;
        public event AlarmResourceStatusChangedHandler OnAlarmResourceStatusChanged;

        private void ClientSdk_OnModuleAppear(object sender, ModuleEventArgs e)
        {
            if (e.Module is IEventManagerModule appearedEventManager)
            {
                // Only the module the client SDK reports as active is used; any other event
                // manager that appears is ignored.
                if (e.Module.Uid == clientSdk.GetActiveEventManagerModule().Uid)
                {
                    // The previous module is detached first so that two modules never feed the
                    // same handler.
                    if (eventManagerModule != null)
                        eventManagerModule.OnAlarmStatusChanged -= EventManagerModule_OnAlarmStatusChanged;

                    eventManagerModule = appearedEventManager;

                    // Requests every assigned active alarm over the full date range; the
                    // continuation runs later, when the answer arrives.
                    eventManagerModule.GetAssignedActiveAlarms(DateTime.MinValue, DateTime.MaxValue).ContinueWith(t =>
                    {
                        // A request that was not sent, got no answer or returned no list leaves
                        // the current collections untouched.
                        if (t.Result.CommandSent && t.Result.AnswerReceived && t.Result.Alarms != null)
                        {
                            ClearAlarmedAlarmsList();
                            ClearAlarmedAlarmResourcesList();

                            var alarms = t.Result.Alarms.ToList();
                            try
                            {
                                // Both write locks are held for the whole reload, so readers see
                                // either the old state or the fully rebuilt one.
                                alarmsLock.EnterWriteLock();
                                alarmResourcesLock.EnterWriteLock();
                                // The per-alarm catch keeps one bad alarm from stopping the rest
                                // of the reload.
                                alarms.ForEach(alarm =>
                                {
                                    try
                                    {
                                        // The unsafe variant is used because alarmsLock is already
                                        // held; it still raises OnAlarmStatusChanged for each
                                        // loaded alarm.
                                        AddAlarmUnsafe(alarm.Uid, alarm.SignaledTime, alarm.Status, alarm.AcousticFeedback);
                                        alarm.Resources.ForEach(res =>
                                        {
                                            // A device counts through its first video input only;
                                            // for example, an alarm on a device with inputs A and
                                            // B is recorded on A. A device with no inputs, or any
                                            // other resource type, is skipped.
                                            if (res.Resource is IDevice device)
                                            {
                                                var firstVideoInput = device.VideoInputs.FirstOrDefault();
                                                if (firstVideoInput != null)
                                                {
                                                    // onLoad set to true lets subscribers tell bulk-load
                                                    // signals apart from live ones.
                                                    SignalActiveAlarm(firstVideoInput.Uid, alarm.SignaledTime, alarm.Uid, true);
                                                }
                                            }
                                            else if (res.Resource is IVideoInput)
                                            {
                                                SignalActiveAlarm(res.Uid, alarm.SignaledTime, alarm.Uid, true);
                                            }
                                        });
                                    }
                                    catch (Exception)
                                    {
                                        // ignored
                                    }
                                });
                            }
                            catch (Exception)
                            {
                                // ignored
                            }
                            finally
                            {
                                alarmsLock.ExitWriteLock();
                                alarmResourcesLock.ExitWriteLock();
                            }
                        }
                    });

                    eventManagerModule.OnAlarmStatusChanged += EventManagerModule_OnAlarmStatusChanged;
                }
            }
            else if (e.Module is ICIASBridgeModule appearedBridgeModule)
            {
                // Same replace-and-resubscribe pattern as for the event manager, applied to the
                // active CIAS bridge.
                if (e.Module.Uid == clientSdk.GetActiveCIASBridgeModule().Uid)
                {
                    if (ciasBridgeModule != null)
                        ciasBridgeModule.OnAvailableStatusChanged -= CiasBridgeModule_OnAvailableStatusChanged;

                    ciasBridgeModule = appearedBridgeModule;

                    ciasBridgeModule.OnAvailableStatusChanged += CiasBridgeModule_OnAvailableStatusChanged;
                }
            }
        }

        /// <summary>
        /// Becoming available attaches to the bridge's first IB system. Becoming unavailable
        /// detaches from it and drops every tracked resource that resolves to a CIAS sensor. With
        /// no IB systems on the bridge, nothing happens.
        /// </summary>
        private void CiasBridgeModule_OnAvailableStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            if (ciasBridgeModule?.IBSystems != null && ciasBridgeModule.IBSystems.Any())
            {
                if (e.NewValue)
                {
                    // The IB system is picked once and kept across later availability changes.
                    if (ciasIBSystem == null)
                        ciasIBSystem = ciasBridgeModule.IBSystems.FirstOrDefault();

                    if (ciasIBSystem != null)
                        ciasIBSystem.OnIsIBSystemConnectedChanged += CiasIBSystem_OnIsIBSystemConnectedChanged;
                }
                else
                {
                    if (ciasIBSystem == null)
                        ciasIBSystem = ciasBridgeModule.IBSystems.FirstOrDefault();

                    if (ciasIBSystem != null)
                        ciasIBSystem.OnIsIBSystemConnectedChanged -= CiasIBSystem_OnIsIBSystemConnectedChanged;

                    alarmResourcesLock.EnterWriteLock();
                    try
                    {
                        // ToList takes a snapshot so entries can be removed from the live list
                        // inside the loop; each ResourceId is resolved to test its type.
                        foreach (var resourceWithAlarms in alarmedAlarmResourcesList.ToList().Where(alarmResource => clientSdk.GetResource(alarmResource.ResourceId) is ICIASSensor))
                        {
                            alarmedAlarmResourcesList.Remove(resourceWithAlarms);
                        }
                    }
                    catch
                    {
                        // ignored
                    }
                    finally
                    {
                        alarmResourcesLock.ExitWriteLock();
                    }

                }
            }
        }

        /// <summary>
        /// A connected IB system means every known CIAS sensor is watched. On disconnect the
        /// sensors are unwatched and their entries are purged, as when the bridge becomes
        /// unavailable.
        /// </summary>
        private void CiasIBSystem_OnIsIBSystemConnectedChanged(object sender, BooleanStatusEventArgs e)
        {
            if (e.NewValue)
            {
                clientSdk.GetResources<ICIASSensor>().ForEach(sensor => { sensor.OnSensorStatusChanged += Sensor_OnSensorStatusChanged; });
            }
            else
            {
                clientSdk.GetResources<ICIASSensor>().ForEach(sensor =>
                {
                    sensor.OnSensorStatusChanged -= Sensor_OnSensorStatusChanged;
                });

                alarmResourcesLock.EnterWriteLock();
                try
                {
                    foreach (var resourceWithAlarms in alarmedAlarmResourcesList.ToList().Where(alarmResource => clientSdk.GetResource(alarmResource.ResourceId) is ICIASSensor))
                    {
                        alarmedAlarmResourcesList.Remove(resourceWithAlarms);
                    }
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    alarmResourcesLock.ExitWriteLock();
                }

            }
        }

        /// <summary>
        /// A sensor in the Alarm state is signaled with its own uid as both the resource and the
        /// alarm, so it adds one alarm to its entry. Any other state acknowledges that alarm, and
        /// the entry is then removed.
        /// </summary>
        private void Sensor_OnSensorStatusChanged(object sender, EnumStatusEventArgs<CIASSensorStatus> e)
        {
            if (sender == null) return;

            var sensor = sender as ICIASSensor;

            if (sensor != null)
            {
                // The signaled time comes from the local clock, not from the sensor.
                if (e.NewValue == CIASSensorStatus.Alarm)
                    SignalActiveAlarm(sensor.Uid, DateTime.Now, sensor.Uid);
                else
                    SignalAcknowledgedAlarm(sensor.Uid, sensor.Uid);
            }
        }

        /// <summary>
        /// Reacts only to the expiry of the event manager currently in use. It empties the resource
        /// list but leaves the alarm map as is, then subscribes to whatever module is now active,
        /// without a reload.
        /// </summary>
        private void ClientSdk_OnModuleExpire(object sender, ModuleEventArgs e)
        {
            if (e.Module is IEventManagerModule && eventManagerModule != null && e.Module.Uid == eventManagerModule.Uid)
            {
                eventManagerModule.OnAlarmStatusChanged -= EventManagerModule_OnAlarmStatusChanged;
                alarmResourcesLock.EnterWriteLock();
                try
                {
                    alarmedAlarmResourcesList.Clear();
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    alarmResourcesLock.ExitWriteLock();
                }

                // If no event manager is active now, the field becomes null and nothing is
                // subscribed until a module appears.
                eventManagerModule = clientSdk.GetActiveEventManagerModule();
                if (eventManagerModule != null)
                    eventManagerModule.OnAlarmStatusChanged += EventManagerModule_OnAlarmStatusChanged;
            }
        }

        private void EventManagerModule_OnAlarmStatusChanged(object sender, AlarmStatusChangedArgs args)
        {
            var alarmStatus = args.AlarmStatus;

            // Signaled opens an alarm. Assigned and BeingManaged fall through both branches and
            // change nothing. Every other status closes it.
            if (alarmStatus.Status == AlarmStatusType.Signaled)
            {
                // The status and acoustic-feedback flag are passed through to OnAlarmStatusChanged
                // subscribers unchanged.
                AddAlarm(alarmStatus.Uid, alarmStatus.SignaledTime, alarmStatus.Status, alarmStatus.AcousticFeedback);
                alarmStatus.Resources.ForEach(res =>
                {
                    if (res.Resource is IDevice device)
                    {
                        var firstVideoInput = device.VideoInputs.FirstOrDefault();
                        if (firstVideoInput != null)
                        {
                            SignalActiveAlarm(firstVideoInput.Uid, alarmStatus.SignaledTime, args.AlarmStatus.Uid);
                        }
                    }
                    else if (res.Resource is IVideoInput)
                    {
                        SignalActiveAlarm(res.Uid, alarmStatus.SignaledTime, args.AlarmStatus.Uid);
                    }
                });
            }
            else if (alarmStatus.Status != AlarmStatusType.Signaled && alarmStatus.Status != AlarmStatusType.Assigned && alarmStatus.Status != AlarmStatusType.BeingManaged)// neither mean that it is an "acknowledged" alarm)
            {
                // Removal raises the event even for an alarm that was never in the map, because
                // Dictionary.Remove on a missing key just returns false.
                RemoveAlarm(alarmStatus.Uid, alarmStatus.Status, alarmStatus.AcousticFeedback);
                alarmStatus.Resources.ForEach(res =>
                {
                    if (res.Resource is IDevice device)
                    {
                        var firstVideoInput = device.VideoInputs.FirstOrDefault();
                        if (firstVideoInput != null)
                        {
                            SignalAcknowledgedAlarm(firstVideoInput.Uid, alarmStatus.Uid);
                        }
                    }
                    else if (res.Resource is IVideoInput)
                    {
                        SignalAcknowledgedAlarm(res.Uid, alarmStatus.Uid);
                    }
                });
            }
        }

        /// <summary>
        /// The caller must hold alarmsLock for writing. Re-signaling a known uid replaces its time,
        /// so GetAlarmedAlarmsCount does not grow.
        /// </summary>
        private void AddAlarmUnsafe(Guid uid, DateTime signaledTime, AlarmStatusType alarmStatus, bool acousticFeedback)
        {
            // use last value if one exists
            alarmedAlarmsList[uid] = signaledTime;
            OnAlarmStatusChanged?.Invoke(this, new AlarmManagerAlarmStatusChangedArgs(uid, alarmStatus, acousticFeedback));
        }

        /// <summary>
        /// The catch also swallows exceptions thrown by OnAlarmStatusChanged handlers, so a failing
        /// subscriber never reaches the event source.
        /// </summary>
        private void AddAlarm(Guid uid, DateTime signaledTime, AlarmStatusType alarmStatus, bool acousticFeedback)
        {
            alarmsLock.EnterWriteLock();
            try
            {
                AddAlarmUnsafe(uid, signaledTime, alarmStatus, acousticFeedback);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                alarmsLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The caller must hold alarmsLock for writing; the event fires whether or not the uid was
        /// present.
        /// </summary>
        private void RemoveAlarmUnsafe(Guid uid, AlarmStatusType alarmStatus, bool acousticFeedback)
        {
            alarmedAlarmsList.Remove(uid);
            OnAlarmStatusChanged?.Invoke(this, new AlarmManagerAlarmStatusChangedArgs(uid, alarmStatus, acousticFeedback));
        }

        private void RemoveAlarm(Guid uid, AlarmStatusType alarmStatus, bool acousticFeedback)
        {
            alarmsLock.EnterWriteLock();
            try
            {
                RemoveAlarmUnsafe(uid, alarmStatus, acousticFeedback);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                alarmsLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The caller must hold alarmResourcesLock for writing. For example, a first alarm on input
        /// X creates X's entry, and a second alarm on X joins that entry, so the resource count
        /// stays 1.
        /// </summary>
        private void SignalActiveAlarmUnsafe(Guid sourceIdGuid, DateTime signaledTime, Guid alarmGuid, bool onLoad = false)
        {
            var alarmedAlarmResourceItemIndex = alarmedAlarmResourcesList.FindIndex(r => r.ResourceId == sourceIdGuid);
            if (alarmedAlarmResourceItemIndex == -1)
            {
                // The device has been added to the list of spotted alarms
                var resourceWithOnGoingAlarms = new ResourceWithOnGoingAlarms(sourceIdGuid);
                resourceWithOnGoingAlarms.SignalActiveAlarm(alarmGuid, signaledTime);

                alarmedAlarmResourcesList.Add(resourceWithOnGoingAlarms);
            }
            else
            {
                alarmedAlarmResourcesList[alarmedAlarmResourceItemIndex].SignalActiveAlarm(alarmGuid, signaledTime);
            }
            // Raised for both a new and an existing entry, so subscribers hear about every signal.
            OnAlarmResourceStatusChanged?.Invoke(this, new AlarmManagerAlarmResourceStatusChangedArgs(sourceIdGuid, onLoad));
        }

        private void SignalActiveAlarm(Guid sourceIdGuid, DateTime signaledTime, Guid alarmGuid, bool onLoad = false)
        {
            alarmResourcesLock.EnterWriteLock();
            try
            {
                SignalActiveAlarmUnsafe(sourceIdGuid, signaledTime, alarmGuid, onLoad);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                alarmResourcesLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// The caller must hold alarmResourcesLock for writing. If no entry matches, Single throws,
        /// the wrapper's catch absorbs it and no event is raised. An entry with two alarms stays
        /// after the first acknowledgement and is removed after the second.
        /// </summary>
        private void SignalAcknowledgedAlarmUnsafe(Guid sourceIdGuid, Guid alarmGuid)
        {
            var alarmedAlarmResourceItem = alarmedAlarmResourcesList.Single(x => x.ResourceId == sourceIdGuid);
            if (alarmedAlarmResourceItem == null) return;

            alarmedAlarmResourceItem.SignalAcknowledgedAlarm(alarmGuid);
            if (alarmedAlarmResourceItem.TotalOnGoingAlarmsCount == 0)
                alarmedAlarmResourcesList.Remove(alarmedAlarmResourceItem);

            OnAlarmResourceStatusChanged?.Invoke(this, new AlarmManagerAlarmResourceStatusChangedArgs(sourceIdGuid, false));
        }

        private void SignalAcknowledgedAlarm(Guid sourceIdGuid, Guid alarmGuid)
        {
            alarmResourcesLock.EnterWriteLock();
            try
            {
                SignalAcknowledgedAlarmUnsafe(sourceIdGuid, alarmGuid);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                alarmResourcesLock.ExitWriteLock();
            }
        }

        // We return a snapshot of the actual signaled alarms list in a thread safe fashion
        public Dictionary<Guid, DateTime> GetAlarmedAlarmItems()
        {
            var alarmedAlarmItems = new Dictionary<Guid, DateTime>();
            alarmsLock.EnterReadLock();
            try
            {
                // The copy is handed out so that callers can enumerate it without the lock; if
                // copying fails, the empty dictionary made above is returned.
                alarmedAlarmItems = new Dictionary<Guid, DateTime>(alarmedAlarmsList);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                alarmsLock.ExitReadLock();
            }

            return alarmedAlarmItems;
        }

        /// <summary>
        ///     Gets the signaled time for an alarm.
        /// </summary>
        /// <param name="uid">Alarm identifier</param>
        /// <returns>
        ///     <see cref="DateTime" />
        /// </returns>
        public DateTime GetAlarmedAlarmSignaledTimeByUid(Guid uid)
        {
            // An unknown uid gives default(DateTime), that is DateTime.MinValue. Returning from
            // inside try still runs the finally, so the read lock is always released.
            alarmsLock.EnterReadLock();
            try
            {
                if (alarmedAlarmsList.ContainsKey(uid))
                {
                    return alarmedAlarmsList[uid];
                }
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                alarmsLock.ExitReadLock();
            }

            return default(DateTime);
        }

        public ResourceWithOnGoingAlarms GetAlarmedAlarmItemBySourceUid(Guid sourceUid)
        {
            ResourceWithOnGoingAlarms resourceWithOnGoingAlarms = null;

            alarmResourcesLock.EnterReadLock();
            try
            {
                // Single throws when no entry or more than one matches; the catch turns that into
                // a null return. The returned object is the live entry, not a copy, and is used
                // outside the lock.
                resourceWithOnGoingAlarms = alarmedAlarmResourcesList.Single(it => it.ResourceId == sourceUid);
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                alarmResourcesLock.ExitReadLock();
            }

            return resourceWithOnGoingAlarms;
        }

        public uint GetAlarmedAlarmsCount()
        {
            uint count = 0;

            alarmsLock.EnterReadLock();
            try
            {
                count = (uint)alarmedAlarmsList.Count;
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                alarmsLock.ExitReadLock();
            }

            return count;
        }

        public uint GetAlarmedAlarmResourcesCount()
        {
            uint count = 0;

            alarmResourcesLock.EnterReadLock();
            try
            {
                count = (uint)alarmedAlarmResourcesList.Count;
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                alarmResourcesLock.ExitReadLock();
            }

            return count;
        }

        /// <summary>
        /// Clearing raises no events, so subscribers are not told about the removed alarms.
        /// </summary>
        public void ClearAlarmedAlarmsList()
        {
            alarmsLock.EnterWriteLock();
            try
            {
                alarmedAlarmsList.Clear();
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                alarmsLock.ExitWriteLock();
            }
        }

        public void ClearAlarmedAlarmResourcesList()
        {
            try
            {
                alarmResourcesLock.EnterWriteLock();
                alarmedAlarmResourcesList.Clear();
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                alarmResourcesLock.ExitWriteLock();
            }
        }

        /// <summary>
        ///     Clean up events.
        /// </summary>
        public void Dispose()
        {
            // The flag makes repeated calls harmless. Handlers are detached first, and the locks
            // are disposed last; any later call that enters them throws ObjectDisposedException.
            if (!disposed)
            {
                // remove Event manager's listeners
                if (eventManagerModule != null)
                    eventManagerModule.OnAlarmStatusChanged -= EventManagerModule_OnAlarmStatusChanged;

                if (ciasBridgeModule != null)
                    ciasBridgeModule.OnAvailableStatusChanged -= CiasBridgeModule_OnAvailableStatusChanged;

                if (ciasIBSystem != null)
                    ciasIBSystem.OnIsIBSystemConnectedChanged -= CiasIBSystem_OnIsIBSystemConnectedChanged;

                // Remove clientsdk listeners
                if (clientSdk != null)
                {
                    clientSdk.OnModuleAppear -= ClientSdk_OnModuleAppear;
                    clientSdk.OnModuleExpire -= ClientSdk_OnModuleExpire;
                    // Detaches from every CIAS sensor the client SDK knows now, whether or not it
                    // was subscribed.
                    clientSdk.GetResources<ICIASSensor>().ForEach(sensor => { sensor.OnSensorStatusChanged -= Sensor_OnSensorStatusChanged; });
                }

                alarmsLock.Dispose();
                alarmResourcesLock.Dispose();

                disposed = true;
            }
        }
    }

    /// <summary>
    /// Carries the alarm uid together with the status and acoustic-feedback flag exactly as
    /// received from the event manager.
    /// </summary>
    public class AlarmManagerAlarmStatusChangedArgs : EventArgs
    {
        public Guid Uid;
        public AlarmStatusType AlarmStatus;
        public bool AcousticFeedback;

        public AlarmManagerAlarmStatusChangedArgs(Guid uid, AlarmStatusType alarmStatus, bool acousticFeedback)
        {
            Uid = uid;
            AlarmStatus = alarmStatus;
            AcousticFeedback = acousticFeedback;
        }
    }

    /// <summary>
    /// Uid is the resource (video input or CIAS sensor), not the alarm. OnLoad is true only for
    /// signals raised during the bulk load.
    /// </summary>
    public class AlarmManagerAlarmResourceStatusChangedArgs : EventArgs
    {
        public Guid Uid;
        public bool OnLoad;

        public AlarmManagerAlarmResourceStatusChangedArgs(Guid uid, bool onLoad)
        {
            Uid = uid;
            OnLoad = onLoad;
        }
    }
}
