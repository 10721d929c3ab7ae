/*
 * Keeps the playback view model in step with recorded streams, analytics streams, the video input
 * and device alarms. Event handlers mostly hand their work to the dispatcher along with a
 * not-disposed predicate. That work resynchronises stream lists, error and warning state,
 * thumbnails and recording state. Alarm history is fetched asynchronously from the event manager
 * module and indexed by signaled time in alarmsTimes. A background thread, started and stopped
 * explicitly, waits for time requests and resolves the previous, next and overlaid alarm around
 * the current playback time, blocking on per-direction events until each lookup calls back. Attach
 * and Detach methods come in pairs and must receive the same instance so subscriptions neither
 * leak nor double up.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using log4net;
using Spark.Client.Sdk;
using Spark.Localization;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Services;
using Spark.Utils.Extensions;

using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;

namespace Spark.UserControls
{
    public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel : AbstractSingleVideoInputDeviceViewModel
    {
        #region Protected Methods

        /// <summary>
        /// Runs when the decoded frame time changes. It pauses playback near the archive end and
        /// mirrors the frame time into CurrentTimeUTC.
        /// </summary>
        protected override void CascadeNotificationFrameTime(DateTime oldValue)
        {
            // Precedence makes this (!isGetFrameCommand && !isMoveCurrentTimeToCommand) ||
            // isNextPreviousFrameCommand. A frame produced by a get-frame or move-to-time command
            // is ignored here unless it came from a next/previous frame step.
            if (!isGetFrameCommand && !isMoveCurrentTimeToCommand || isNextPreviousFrameCommand)
            {
                // Only forward playback while recording counts, and only when the archive end is
                // known. DateTime.MaxValue is treated as an unknown end.
                if (PlayScale > 0 && IsPlaying && IsInRecording && ArchiveEndTimeUTC != DateTime.MaxValue)
                {
                    // The margin scales with speed. With PlayScale 2, playback pauses once the
                    // frame time is within 1 second of ArchiveEndTimeUTC. With PlayScale 0.5 the
                    // margin is 0.25 seconds.
                    if (UtcFrameTime > ArchiveEndTimeUTC.AddSeconds(-(0.5 * PlayScale)))
                    {
                        this.Pause();
                    }
                }

                // Update time only if we are playing, or in pan view
                if (((IsPlaying || IsPausing || IsPaused) && !IsPan) || isNextPreviousFrameCommand)
                {
                    // The flag brackets the assignment, so it reads true only while the
                    // CurrentTimeUTC setter and anything it triggers synchronously is running.
                    // This lets that code tell a frame-driven update from any other change.
                    isCurrentTimeUpdatedByFrameTime = true;
                    CurrentTimeUTC = UtcFrameTime;
                    isCurrentTimeUpdatedByFrameTime = false;
                }

                // The next/previous frame flag is one-shot. It is cleared after its first frame so
                // later frames go back to the normal rules.
                isNextPreviousFrameCommand = false;
            }
        }

        protected override void CascadeNotificationPlaybackPerformancesCritical(bool oldValue)
        {
            EvaluateTileInWarning();
        }

        /// <summary>
        /// The base handler runs first, so thumbnail and error evaluation see the newly assigned
        /// video input.
        /// </summary>
        protected override void CascadeNotificationVideoInput(IVideoInput oldValue)
        {
            base.CascadeNotificationVideoInput(oldValue);

            EvaluateAreThumbnailsAvailable();
            EvaluateErrors();
        }

        protected override void CascadeNotificationAreStreamsEmpty(bool oldValue)
        {
            base.CascadeNotificationAreStreamsEmpty(oldValue);

            // This notification only disables operations. Enabling happens in the privilege and
            // node-connection notifications below.
            if (this.AreStreamsEmpty)
                this.DisablePlaybackOperations();
        }
        protected override void CascadeNotificationAreStreamsPrivilegesAcquired()
        {
            base.CascadeNotificationAreStreamsPrivilegesAcquired();

            // Playback operations follow the privilege state in both directions, so a revoked
            // privilege disables them again.
            if (this.AreStreamsPrivilegesAcquired)
                this.EnablePlaybackOperations();
            else
                this.DisablePlaybackOperations();
        }

        /// <summary>
        /// An expired selected stream always disables playback. Nothing in this method re-enables
        /// it.
        /// </summary>
        protected virtual void CascadeNotificationIsSelectedRecordedStreamExpired()
        {
            EvaluateErrors();
            this.DisablePlaybackOperations();
        }

        protected virtual void CascadeNotificationIsSelectedRecordedStreamNodeConnected()
        {
            EvaluateErrors();

            // Connection state of the selected stream's node drives playback enablement both ways,
            // after errors are re-evaluated.
            if (this.IsSelectedRecordedStreamNodeConnected)
                this.EnablePlaybackOperations();
            else
                this.DisablePlaybackOperations();
        }

        /// <summary>
        /// Base subscriptions are made first. A null input is passed to base but adds no handler
        /// here.
        /// </summary>
        protected override void AttachVideoInputEventHandlers(IVideoInput videoInput)
        {
            base.AttachVideoInputEventHandlers(videoInput);

            if (videoInput != null)
            {
                videoInput.OnIsConnectedChanged += this.VideoInput_OnIsConnectedChanged;
            }
        }

        /// <summary>
        /// Mirrors AttachVideoInputEventHandlers. It must get the same instance that was attached,
        /// or the handler stays subscribed.
        /// </summary>
        protected override void DetachVideoInputEventHandlers(IVideoInput videoInput)
        {
            base.DetachVideoInputEventHandlers(videoInput);

            if (videoInput != null)
            {
                videoInput.OnIsConnectedChanged -= this.VideoInput_OnIsConnectedChanged;
            }
        }

        protected virtual void VideoInput_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            // Error evaluation is deferred to the dispatcher with a predicate on disposed, so a
            // late connection event does not act on a disposed view model.
            dispatcher.SafeAccessAsync(() =>
                    {
                        EvaluateErrors();
                    }, () => !disposed);
        }


        /// <summary>
        /// Subscribes the six recorded-stream events. DetachRecordedStreamEventHandlers removes
        /// exactly the same set and must be kept in sync with it.
        /// </summary>
        protected virtual void AttachRecordedStreamEventHandlers(IRecordedStream recordedStream)
        {
            if (recordedStream != null)
            {
                recordedStream.OnIsConnectedChanged += RecordedStream_OnIsConnectedChanged;
                recordedStream.OnResourceChanged += RecordedStream_OnResourceChanged;
                recordedStream.OnPlaybackPrivilegeChanged += RecordedStream_OnPlaybackPrivilegeChanged;
                recordedStream.OnExportPrivilegeChanged += RecordedStream_OnExportPrivilegeChanged;
                recordedStream.OnStreamConnectedStatusChanged += RecordedStream_OnStreamConnectedStatusChanged;
                recordedStream.OnStreamReceivingStatusChanged += RecordedStream_OnStreamReceivingStatusChanged;
            }
        }

        protected virtual void DetachRecordedStreamEventHandlers(IRecordedStream recordedStream)
        {
            if (recordedStream != null)
            {
                recordedStream.OnIsConnectedChanged -= RecordedStream_OnIsConnectedChanged;
                recordedStream.OnResourceChanged -= RecordedStream_OnResourceChanged;
                recordedStream.OnPlaybackPrivilegeChanged -= RecordedStream_OnPlaybackPrivilegeChanged;
                recordedStream.OnExportPrivilegeChanged -= RecordedStream_OnExportPrivilegeChanged;
                recordedStream.OnStreamConnectedStatusChanged -= RecordedStream_OnStreamConnectedStatusChanged;
                recordedStream.OnStreamReceivingStatusChanged -= RecordedStream_OnStreamReceivingStatusChanged;
            }
        }

        /// <summary>
        /// The stream is taken from the event arguments' Entity rather than from sender. A
        /// non-recorded-stream entity is ignored.
        /// </summary>
        private void RecordedStream_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            IRecordedStream recordedStream = e.Entity as IRecordedStream;

            if (recordedStream != null)
            {
                // Check if the recordedstream is the one selected as main one.
                if (selectedRecordedStream != null && selectedRecordedStream.Uid == recordedStream.Uid)
                {
                    dispatcher.SafeAccessAsync(() =>
                        {
                            IsSelectedRecordedStreamNodeConnected = recordedStream.IsConnected;
                        }, () => !disposed);
                }

                // Streams that carry analytics affect analytics error state. On disconnect, the
                // configurations and frames they produced are discarded.
                if (recordedStream.SourceAnalyticsStreams.Any())
                {
                    dispatcher.SafeAccessAsync(() =>
                        {
                            EvaluateAreAnalyticsInError();

                            // If the stream is not connected any more I remove the graphical configurations 
                            // that it has sent to me before and the created frames
                            if (!recordedStream.IsConnected)
                                ClearConfigurationsAndFramesFromStreamUid(recordedStream.Uid);
                        }, () => !disposed);
                }
            }
        }

        /// <summary>
        /// After the base handling, the stream and analytics lists are rebuilt from what is
        /// available, and thumbnail availability is rechecked.
        /// </summary>
        protected override void RecordedStream_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            base.RecordedStream_OnResourceChanged(sender, e);

            dispatcher.SafeAccessAsync(() =>
                {
                    SynchronizeStreamsWithAvailableStreams();
                    SynchronizeAnalyticsStreamsWithAvailableAnalyticsStreams();
                    EvaluateAreThumbnailsAvailable();
                }, () => !disposed);
        }

        /// <summary>
        /// A playback privilege change can add or remove streams from both available lists, so both
        /// are resynchronised.
        /// </summary>
        protected virtual void RecordedStream_OnPlaybackPrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
                {
                    SynchronizeStreamsWithAvailableStreams();
                    SynchronizeAnalyticsStreamsWithAvailableAnalyticsStreams();
                }, () => !disposed);
        }

        /// <summary>
        /// Export privileges are exposed as a computed property, so a change notification is raised
        /// explicitly for bindings to re-read it.
        /// </summary>
        protected virtual void RecordedStream_OnExportPrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
                {
                    this.OnPropertyChanged(() => this.AreExportPrivilegesAcquired);
                    EvaluateAreThumbnailsAvailable();
                }, () => !disposed);
        }



        /// <summary>
        /// Returns early once disposed, before touching the stream. The dispatcher predicate
        /// repeats the check because disposal can happen before the queued work runs.
        /// </summary>
        private void RecordedStream_OnStreamConnectedStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            if (disposed)
            {
                return;
            }

            IRecordedStream recordedStream = sender as IRecordedStream;
            if (recordedStream != null && recordedStream.SourceAnalyticsStreams.Any())
            {
                dispatcher.SafeAccessAsync(() =>
                    {
                        // Only streams already present in AnalyticsStreams, matched by Uid,
                        // trigger a re-evaluation.
                        if (AnalyticsStreams.Any(rs => rs.Uid == recordedStream.Uid))
                        {
                            EvaluateAreAnalyticsInError();
                        }
                    }, () => !disposed);
            }
        }

        /// <summary>
        /// Same logic as the connected-status handler. It applies to the receiving status of
        /// analytics-bearing streams.
        /// </summary>
        protected virtual void RecordedStream_OnStreamReceivingStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            if (disposed)
            {
                return;
            }

            IRecordedStream recordedStream = sender as IRecordedStream;
            if (recordedStream != null && recordedStream.SourceAnalyticsStreams.Any())
            {
                dispatcher.SafeAccessAsync(() =>
                    {
                        if (AnalyticsStreams.Any(rs => rs.Uid == recordedStream.Uid))
                        {
                            EvaluateAreAnalyticsInError();
                        }
                    }, () => !disposed);
            }
        }

        /// <summary>
        /// Subscribes to every analytics stream the recorded stream currently reports. The Detach
        /// counterpart walks SourceAnalyticsStreams again, so it only unsubscribes streams still
        /// listed at that time.
        /// </summary>
        protected virtual void AttachAnaliticsStreamsRelatedToRecordedStreamEventHandlers(IRecordedStream recordedStream)
        {
            if (recordedStream != null)
            {
                recordedStream.SourceAnalyticsStreams.ForEach(analyticsStream =>
                    {
                        analyticsStream.OnResourceChanged += AnalyticsStream_OnResourceChanged;
                    });
            }
        }

        protected virtual void DetachAnaliticsStreamsRelatedToRecordedStreamEventHandlers(IRecordedStream recordedStream)
        {
            if (recordedStream != null)
            {
                recordedStream.SourceAnalyticsStreams.ForEach(analyticsStream =>
                    {
                        analyticsStream.OnResourceChanged -= AnalyticsStream_OnResourceChanged;
                    });
            }
        }

        private void AnalyticsStream_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            // Changes made locally are skipped. Only remote updates to an analytics stream
            // re-evaluate analytics errors.
            if (!e.Resource.IsLocallyChanged)
            {
                dispatcher.SafeAccessAsync(() =>
                    {
                        EvaluateAreAnalyticsInError();
                    }, () => !disposed);
            }
        }

        /// <summary>
        /// Handles new resources reported by the client. Only remotely created recorded streams
        /// with at least one source device whose Uid equals this Device's Uid are considered.
        /// </summary>
        protected override void Client_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            IRecordedStream recordedStream = e.Resource as IRecordedStream;

            if (e.Resource.IsLocallyCreated == false)
            {
                if (recordedStream?.SourceStreamsDevices != null && Device != null && recordedStream.SourceStreamsDevices.Any(d => d != null && d.Uid == Device?.Uid))
                {
                    // The device's own streams count toward IsInRecording and go into the
                    // available stream list. Other matching streams that carry analytics go into
                    // the analytics list instead.
                    if (IsOneOfMyRecordedStreamsForIsInRecordingEvaluation(recordedStream))
                    {
                        // The evaluation set is updated immediately. EvaluateIsInRecording runs on
                        // the dispatcher only if the stream was actually added, which avoids
                        // re-evaluating on a duplicate appearance.
                        bool added = AddRecordedStreamForIsInRecordingEvaluation(recordedStream);

                        dispatcher.SafeAccessAsync(() =>
                            {
                                AddRecordedStreamToAvailableStreams(recordedStream);

                                if (added)
                                {
                                    EvaluateIsInRecording();
                                }
                            }, () => !disposed);
                    }
                    else if (recordedStream.SourceAnalyticsStreams.Any())
                    {
                        dispatcher.SafeAccessAsync(() =>
                            {
                                AddRecordedStreamToAvailableAnalyticsStreams(recordedStream);
                            }, () => !disposed);
                    }
                }
            }
        }

        /// <summary>
        /// The opposite of Client_OnResourceAppear for remotely removed recorded streams. Here no
        /// device match is required before acting.
        /// </summary>
        protected override void Client_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            IRecordedStream recordedStream = e.Resource as IRecordedStream;

            if (e.Resource.IsLocallyRemoved == false && recordedStream != null)
            {
                if (IsOneOfMyRecordedStreamsForIsInRecordingEvaluation(recordedStream))
                {
                    // Same pattern as the appear handler: recording state is re-evaluated only if
                    // the Uid was really present in the evaluation set.
                    bool removed = RemoveRecordedStreamForIsInRecordingEvaluation(recordedStream.Uid);

                    dispatcher.SafeAccessAsync(() =>
                        {
                            RemoveRecordedStreamFromAvailableStreams(recordedStream);

                            if (removed)
                            {
                                EvaluateIsInRecording();
                            }
                        }, () => !disposed);
                }
                else
                {
                    // Any expired recorded stream that is not one of this device's own goes to the
                    // analytics removal path.
                    dispatcher.SafeAccessAsync(() =>
                        {
                            RemoveRecordedStreamFromAvailableAnalyticsStreams(recordedStream);
                        }, () => !disposed);
                }
            }
        }

        /// <summary>
        /// Empty overrides: video input appear and expire notifications cause no action in this
        /// class, and the base implementation is not called.
        /// </summary>
        protected override void VideoInput_OnResourceAppear(object sender, ResourceEventArgs e)
        {
        }

        protected override void VideoInput_OnResourceExpire(object sender, ResourceEventArgs e)
        {
        }

        /// <summary>
        /// Locally originated changes are ignored. A remote change to a video stream resynchronises
        /// the available streams and thumbnails.
        /// </summary>
        protected override void VideoStream_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            IVideoStream videoStream = e.Resource as IVideoStream;
            if (videoStream != null && !videoStream.IsLocallyChanged)
            {
                dispatcher.SafeAccessAsync(() =>
                    {
                        SynchronizeStreamsWithAvailableStreams();
                        EvaluateAreThumbnailsAvailable();
                    }, () => !disposed);
            }
        }

        /// <summary>
        /// Detaches from the old module before attaching to the new one, so handlers are never
        /// subscribed to both modules at once.
        /// </summary>
        protected virtual void CascadeNotificationEventManagerModuleChanged(IEventManagerModule oldValue)
        {
            DetachEventManagerModuleEventHandlers(oldValue);
            AttachEventManagerModuleEventHandlers(EventManagerModule);
        }

        /// <summary>
        /// Any add, remove or reset on the alarm history rebuilds the whole time index rather than
        /// applying the delta.
        /// </summary>
        private void AlarmsHistory_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            updateAlarmTimes();
        }

        /// <summary>
        /// Rebuilds alarmsTimes, the alarm history keyed by SignaledTime. A null history yields an
        /// empty list, so readers never see a null index.
        /// </summary>
        private void updateAlarmTimes()
        {
            if (AlarmsHistory != null)
            {
                // SortedList throws on keys its comparer treats as equal. The custom comparer
                // decides whether two alarms with the same SignaledTime can both be stored.
                SortedList<DateTime, IAlarm> alarmsByTime = new SortedList<DateTime, IAlarm>(new DuplicateKeyComparer<DateTime>());
                AlarmsHistory.ForEach(it =>
                {
                    alarmsByTime.Add(it.SignaledTime, it);
                });
                // The list is filled fully before one reference assignment. The search thread,
                // which reads alarmsTimes, therefore sees either the old list or the complete new
                // one.
                alarmsTimes = alarmsByTime;
            }
            else
            {
                alarmsTimes = new SortedList<DateTime, IAlarm>(new DuplicateKeyComparer<DateTime>());
            }
        }


        /// <summary>
        /// Parameterless variant: derives the query window from CurrentTimeUTC and requests alarms
        /// only. Any failure is logged instead of propagated.
        /// </summary>
        private void UpdateAlarmsHistoryList()
        {
            try
            {
                // The MinValue initial values exist only because ref arguments must be assigned.
                // The calculation overwrites them with the tickbar window around the current time.
                DateTime queryStartTimeUTC = DateTime.MinValue;
                DateTime queryStopTimeUTC = DateTime.MinValue;

                this.CalculateTickbarRecordingsQueryTimeSpanValues(this.CurrentTimeUTC, ref queryStartTimeUTC, ref queryStopTimeUTC);

                this.GetRecordingsAndAlarms(RecordingsQueryType.Alarms, queryStartTimeUTC, queryStopTimeUTC, true);
            }
            catch (Exception e)
            {
                log.Error(string.Format("Cannot get alarms. Details: {0}", e.Message), e);
            }
        }

        /// <summary>
        /// Queries alarms of the filtered event types for this device. A null bound leaves that
        /// side open: start null gives DateTime.MinValue and stop null gives DateTime.MaxValue.
        /// </summary>
        private void UpdateAlarmsHistoryList(DateTime? startTimeUTC, DateTime? stopTimeUTC)
        {
            // With no filtered event ids, or no event manager module, the else branch clears the
            // history and disables both searches instead of querying.
            var eventsId = GetFilteredAlarms();

            if (eventsId.Count > 0 && EventManagerModule != null)
            {
                var startTime = DateTime.MinValue;
                var stopTime = DateTime.MaxValue;

                if (startTimeUTC.HasValue)
                {
                    startTime = startTimeUTC.Value;
                }

                if (stopTimeUTC.HasValue)
                {
                    stopTime = stopTimeUTC.Value;
                }

                // The request is limited to the current Device and waits up to two minutes for an
                // answer.
                AlarmsQueryRequestParameters parameters = new AlarmsQueryRequestParameters()
                {
                    BeginTimeStamp = startTime,
                    EndTimeStamp = stopTime,
                    Resources = (new List<IResource>() { this.Device }),
                    AlarmEvents = eventsId,
                    AnswerTimeouts = true,
                    AnswerTimeout = TimeSpan.FromMinutes(2)
                };

                log.Debug(string.Format("UpdateAlarmsHistoryList - Device: {0} - Start time UTC: {1} - Stop time UTC: {2}", DeviceName, startTime.ToDebugInvariantString(), stopTime.ToDebugInvariantString()));

                try
                {
                    // The continuation may run off the UI thread. View model state is therefore
                    // changed only inside the dispatcher callback.
                    EventManagerModule.GetAlarms(parameters).ContinueWith(t =>
                    {
                        // Faulted and cancelled tasks are handled before t.Result is read, because
                        // reading Result on such a task throws.
                        if (t.IsFaulted || t.IsCanceled)
                        {
                            log.Error(string.Format("UpdateAlarmsHistoryList - Device: {0} - Error while executing alarms query: {1}", DeviceName, t.Exception?.GetBaseException().Message), t.Exception);
                            return;
                        }

                        // A result counts only when the command was both sent and answered.
                        // Otherwise the existing history is kept and a warning is logged.
                        if (t.Result.CommandSent == true && t.Result.AnswerReceived == true)
                        {
                            var alarms = t.Result.Alarms;
                            dispatcher.SafeAccessAsync(() =>
                            {
                                // A fresh collection replaces the history. The cached previous,
                                // next and overlaid alarms are reset and both searches are allowed
                                // again, since they may refer to alarms from the old result.
                                AlarmsHistory = alarms != null ? new ObservableCollection<IAlarm>(alarms) : new ObservableCollection<IAlarm>();
                                canSearchPrevAlarm = true;
                                canSearchNextAlarm = true;
                                PreviousAlarm = null;
                                NextAlarm = null;
                                overlaidAlarm = null;
                                
                                log.Debug(string.Format("UpdateAlarmsHistoryList - Device: {0} - CommandSent: {1} - AnswerReceived: {2} - AlarmsCount: {3}", DeviceName, true, true, AlarmsHistory.Count));

                                // Passing CurrentTimeUTC as both old and requested time asks the
                                // search thread to recompute the neighbours of the current
                                // position against the new history.
                                RequestAlarmPrevNextSearch(CurrentTimeUTC, CurrentTimeUTC);
                            }, () => !disposed);
                        }
                        else
                        {
                            log.Warn(string.Format("UpdateAlarmsHistoryList - Device: {0} - CommandSent: {1} - AnswerReceived: {2}", DeviceName, t.Result.CommandSent, t.Result.AnswerReceived));
                        }
                    });
                }
                catch (Exception e)
                {
                    log.Error(string.Format("UpdateAlarmsHistoryList - Device: {0} - Error while executing alarms query: {1}", DeviceName, e.Message), e);
                }
            }
            else
            {
                // Clearing the history and setting both canSearch flags to false makes later
                // searches set PreviousAlarm and NextAlarm to null without querying.
                dispatcher.SafeAccessAsync(() =>
                {
                    AlarmsHistory.Clear();
                    canSearchPrevAlarm = false;
                    canSearchNextAlarm = false;
                    PreviousAlarm = null;
                    NextAlarm = null;
                    overlaidAlarm = null;
                }, () => !disposed);
            }
        }

        /// <summary>
        /// Starts the thread dedicated to search for previous and next alarms starting from a specific time.
        /// </summary>
        protected void StartAlarmPrevNextSearchingThread()
        {
            // Does nothing after disposal or if the thread is already running, so repeated calls
            // do not create a second worker.
            if (!disposed)
            {
                if (!isAlarmPrevNextThreadRunning)
                {
                    // Both events are reset before the thread starts. A stop or request signal
                    // left over from an earlier run would otherwise end the new loop at once or
                    // start a stale search.
                    alarmPrevNextStopSearchEvent.Reset();
                    alarmPrevNextDateTimeRequestReadyEvent.Reset();

                    alarmPrevNextThread = new Thread(alarmPrevNextThreadMain)
                    {
                        IsBackground = true,
                        Name = string.Format("{0}.AlarmPrevNextThread", DeviceName)
                    };
                    alarmPrevNextThread.Start();
                    isAlarmPrevNextThreadRunning = true;
                }
            }
        }

        /// <summary>
        /// Stops the thread dedicated to search for previous and next alarms.
        /// </summary>
        protected void StopAlarmPrevNextSearchingThread()
        {
            // Signals the worker to stop and blocks the caller in Join until it exits. The events
            // are then reset so a later StartAlarmPrevNextSearchingThread begins clean.
            if (!disposed)
            {
                if (isAlarmPrevNextThreadRunning)
                {
                    // Setting both searching events releases the worker if it is blocked in
                    // WaitOne waiting for a previous or next lookup. It can then reach the loop
                    // check and see the stop event.
                    searchingPrevEvent.Set();
                    searchingNextEvent.Set();
                    alarmPrevNextStopSearchEvent.Set();

                    alarmPrevNextThread.Join();

                    searchingPrevEvent.Reset();
                    searchingNextEvent.Reset();
                    alarmPrevNextStopSearchEvent.Reset();
                    alarmPrevNextDateTimeRequestReadyEvent.Reset();

                    isAlarmPrevNextThreadRunning = false;
                }
            }
        }

        /// <summary>
        /// Requests the search for alarms around the given time interval.
        /// </summary>
        protected void RequestAlarmPrevNextSearch(DateTime oldDateTimeUTC, DateTime requestedDateTimeUTC)
        {
            // Only the latest pair is kept. Several requests made before the worker wakes collapse
            // into one search using the last old and requested times.
            alarmPrevNextOldDateTimeUTC = oldDateTimeUTC;
            alarmPrevNextRequestedDateTimeUTC = requestedDateTimeUTC;
            // WaitOne(0) tests the event without blocking. The fields are written before the event
            // is set, so the worker reads the values of this request.
            if (!alarmPrevNextDateTimeRequestReadyEvent.WaitOne(0))
            {
                alarmPrevNextDateTimeRequestReadyEvent.Set();
            }
        }

        /// <summary>
        /// Main loop of the thread for search alarms.
        /// </summary>
        private void alarmPrevNextThreadMain()
        {
            // Index 0 is the stop event and index 1 the request event. When both are signaled,
            // WaitAny returns the lowest index, so stop wins.
            WaitHandle[] waitHandles = new WaitHandle[] { alarmPrevNextStopSearchEvent, alarmPrevNextDateTimeRequestReadyEvent };

            try
            {
                // A stop signal returns 0 from WaitAny, which no case handles. The loop condition
                // then sees the stop event set and exits.
                while (!alarmPrevNextStopSearchEvent.WaitOne(0))
                {
                    switch (WaitHandle.WaitAny(waitHandles))
                    {
                        case 1:
                            if (alarmPrevNextOldDateTimeUTC != null && alarmPrevNextRequestedDateTimeUTC != null)
                            {
                                // The request event is reset before the times are copied. A
                                // request arriving during the search sets it again and causes
                                // another pass, so no time change is lost.
                                alarmPrevNextDateTimeRequestReadyEvent.Reset();
                                DateTime oldDateTimeUTC = alarmPrevNextOldDateTimeUTC.Value;
                                DateTime requestedDateTimeUTC = alarmPrevNextRequestedDateTimeUTC.Value;
                                searchPreviousNextAlarm(oldDateTimeUTC, requestedDateTimeUTC);
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception ends the loop and the thread. It is logged, not rethrown.
                log.Error("Error while searching for previous and next alarm.", e);
            }
        }

        /// <summary>
        /// Searches for previous and/or next alarm taking into account of the interval with the given current time.
        /// </summary>
        private void searchPreviousNextAlarm(DateTime oldTimeUTC, DateTime currentTimeUTC)
        {
            // Updates PreviousAlarm, NextAlarm and overlaidAlarm for the new time and blocks until
            // the lookups it started call back. Example: previous 09:50, next 10:10. Moving to
            // 10:05 starts no lookup. Moving to 10:15 invalidates the next alarm, so both are
            // searched again.
            bool isOverlaid = overlaidAlarm != null;
            // Leaving an overlaid alarm: if the time moved past it, that alarm becomes the
            // previous one and only the next is searched. If the time moved before it, it becomes
            // the next one and only the previous is searched.
            if (isOverlaid && overlaidAlarm.SignaledTime != currentTimeUTC)
            {
                // We go out of the overlaid alarm so we have to search for one or both previous and next alarm.

                canSearchPrevAlarm = true;
                canSearchNextAlarm = true;

                if (overlaidAlarm.SignaledTime < currentTimeUTC)
                {
                    PreviousAlarm = overlaidAlarm;
                    searchNextAlarm(currentTimeUTC);
                    searchingNextEvent?.WaitOne();
                }
                else
                {
                    NextAlarm = overlaidAlarm;
                    searchPreviousAlarm(currentTimeUTC);
                    searchingPrevEvent?.WaitOne();
                }

                overlaidAlarm = null;
            }

            // Check if we are overlaying an alarm, i.e. an alarm signaled exactly at the current time.
            var overlaidAlarmData = alarmsTimes.FirstOrDefault(it => it.Key == currentTimeUTC);
            if (overlaidAlarmData.Key != default(DateTime))
            {
                overlaidAlarm = overlaidAlarmData.Value;
            }

            // If an alarm was overlaid on entry, the neighbours were already settled above or
            // still hold, so the invalidation checks are skipped.
            if (isOverlaid)
            {
                return;
            }

            bool invalidatedPrev = false;
            if (PreviousAlarm != null)
            {
                // Moving to or before the previous alarm's time, or to or past the next alarm's
                // time, makes the cached neighbours stale.
                invalidatedPrev = currentTimeUTC <= PreviousAlarm.SignaledTime;
            }

            bool invalidatedNext = false;
            if (NextAlarm != null)
            {
                invalidatedNext = currentTimeUTC >= NextAlarm.SignaledTime;
            }

            if (invalidatedPrev || invalidatedNext)
            {
                // Invalidate previous and next alarms in order to retrigger searching also for a previous or next alarms that can be present on the list.
                canSearchPrevAlarm = true;
                canSearchNextAlarm = true;
            }

            // A direction is searched when its alarm is unknown or when either side was
            // invalidated. Otherwise the cached alarm is kept.
            bool searchedPrev = PreviousAlarm == null || invalidatedPrev || invalidatedNext;
            if (searchedPrev)
            {
                searchPreviousAlarm(currentTimeUTC);
            }

            bool searchedNext = NextAlarm == null || invalidatedPrev || invalidatedNext;
            if (searchedNext)
            {
                searchNextAlarm(currentTimeUTC);
            }

            // The thread blocks until the lookups it started report back, so the next request is
            // handled only after PreviousAlarm and NextAlarm are final.
            if (searchedPrev && searchedNext)
            {
                WaitHandle.WaitAll(alarmSearchEvents);
            }
            else if (searchedPrev || searchedNext)
            {
                (searchedPrev ? searchingPrevEvent : searchingNextEvent)?.WaitOne();
            }
        }

        /// <summary>
        /// Searches the previous alarm starting from a given time.
        /// </summary>
        private void searchPreviousAlarm(DateTime currentTimeUTC)
        {
            // When the last lookup found nothing, the query is skipped, PreviousAlarm stays null
            // and the event is set so the waiting thread continues.
            if (canSearchPrevAlarm)
            {
                if (searchingPrevEvent != null)
                {
                    // Reset before the asynchronous lookup, so the waiter blocks until the
                    // callback sets the event again.
                    searchingPrevEvent.Reset();
                    GetPreviousAlarm(currentTimeUTC, alarm =>
                    {
                        // A null result disables further previous searches until something sets
                        // canSearchPrevAlarm back to true.
                        canSearchPrevAlarm = (alarm != null);
                        PreviousAlarm = alarm;
                        searchingPrevEvent?.Set();
                    });
                }
            }
            else
            {
                PreviousAlarm = null;
                searchingPrevEvent?.Set();
            }
        }

        /// <summary>
        /// Searched the next alarm of the device starting from a given time.
        /// </summary>
        private void searchNextAlarm(DateTime currentTimeUTC)
        {
            // Mirrors searchPreviousAlarm for the next direction, using canSearchNextAlarm and
            // searchingNextEvent.
            if (canSearchNextAlarm)
            {
                if (searchingNextEvent != null)
                {
                    searchingNextEvent.Reset();
                    GetNextAlarm(currentTimeUTC, alarm =>
                    {
                        // A null result disables further next searches until invalidation, leaving
                        // an overlay or a new history sets canSearchNextAlarm again.
                        canSearchNextAlarm = (alarm != null);
                        NextAlarm = alarm;
                        searchingNextEvent?.Set();
                    });
                }
            }
            else
            {
                NextAlarm = null;
                searchingNextEvent?.Set();
            }
        }
        #endregion
    }
}
