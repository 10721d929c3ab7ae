/*
 * Runs the playback side of a single-camera view model. It turns range-slider drags and value
 * changes into a new selected time window. It maps hardware controller keys (jog, shuttle, play,
 * speed, zoom, frame steps) to changes of current time, speed index and zoom. It also keeps a
 * sorted list of alarm filter view models in step with the event manager's alarms for the current
 * device. Nearly every handler queues its work through dispatcher.SafeAccessAsync together with a
 * !disposed condition, and selected filters drive the alarm history. Dispose signals the worker
 * threads' wait handles before closing them, then detaches handlers and empties the collections.
 */
namespace Spark.UserControls
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using log4net;
    using Topics.Radical.ComponentModel;
    using Topics.Radical.Linq;
    using Topics.Radical.Model;
    using Topics.Radical.Windows;
    using Topics.Radical.Windows.Input;
    using Topics.Radical.Windows.Presentation;
    using Spark.Cameras;
    using Spark.UserControls.Messaging;
    using Spark.Media;
    using Spark.Membership;
    using Spark.Client.Sdk;
    using Spark.Client.Sdk.ControlKeyboards;
    using Spark.Directory.Cleaner;
    using Spark.Utils;
    using Spark.Utils.Extensions;
    using Spark.UserControls.Presentation.ComponentModel.Alarms;

    public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel : AbstractSingleVideoInputDeviceViewModel
    {
        #region ................................................................Static
        /// <summary>
        /// Threshold for the collapsed alarm filter list: the "more" toggle becomes visible only
        /// when the filter view holds more than this many entries, that is five or more.
        /// </summary>
        private static readonly int FILTER_LIST_REDUCED_SIZE = 4;
        #endregion .............................................................Static

        #region ................................................................Fields
        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractSingleVideoInputDevicePlaybackViewModel));
        #endregion .............................................................Fields

        #region ................................................................RelictCommands
        /// <summary>
        /// Marks that the user is dragging the range slider; OnSliderRangeDragCompleted clears the
        /// flag again.
        /// </summary>
        private void OnSliderRangeDragStarted(object o)
        {
            isSliderRangeDragging = true;
        }

        /// <summary>
        /// Both drag commands are enabled only while the selected-range overlay is shown.
        /// </summary>
        private bool CanSliderRangeDragStarted(object o)
        {
            return ShowRangeTime;
        }

        /// <summary>
        /// Ending a drag clears the pan signal and both edge flags together, so no
        /// pan-with-selected-range signal stays raised after the thumb is released and the next
        /// value change starts from a clean state.
        /// </summary>
        private void OnSliderRangeDragCompleted(object o)
        {
            isSliderRangeDragging = false;
            eventNewPanWithSelectedRangeTime.Reset();
            isLowerRangeTimeValue = false;
            isUpperRangeTimeValue = false;
        }

        private bool CanSliderRangeDragCompleted(object o)
        {
            return ShowRangeTime;
        }
        #endregion .............................................................RelictCommands

        #region ................................................................ChangedNotifications

        private void OnIsSelectedRecordedStreamExpiredChanged(PropertyValueChangedArgs<bool> a)
        {
            CascadeNotificationIsSelectedRecordedStreamExpired();
        }

        private void OnIsSelectedRecordedStreamNodeConnectedChanged(PropertyValueChangedArgs<bool> a)
        {
            CascadeNotificationIsSelectedRecordedStreamNodeConnected();
        }

        /// <summary>
        /// The range slider values are pixel offsets on the timeline, so a new
        /// milliseconds-per-pixel scale needs them recomputed; this is skipped while the range is
        /// hidden.
        /// </summary>
        private void OnMillisecondsForOnePixelChanged(PropertyValueChangedArgs<uint> a)
        {
            if (ShowRangeTime) SetRangeSliderValues();
        }

        private void OnTickBarZoomLevelChanged(PropertyValueChangedArgs<int> a)
        {
            CascadeNotificationsTickBarZoomLevel(a.OldValue);
        }

        private void OnTickBarTimeSpanChanged(PropertyValueChangedArgs<TimeSpan> a)
        {
            CascadeNotificationTickBarTimeSpan(a.OldValue);
        }

        /// <summary>
        /// A value of 0 means the range thumb sits at the left edge of the timeline. The first time
        /// that happens while isExternalSetSliderValues is true, the pan event is raised and
        /// isLowerRangeTimeValue records that the lower edge raised it. Moving off 0 resets the
        /// event only if the lower edge raised it, so a pan signalled in some other way is left
        /// alone.
        /// </summary>
        private void OnRangeSliderValueChanged(PropertyValueChangedArgs<double> a)
        {
            if (ShowRangeTime)
            {
                if (a.NewValue == 0)
                {
                    // WaitOne(0) only tests whether the event is signalled, without blocking.
                    if (!eventNewPanWithSelectedRangeTime.WaitOne(0))
                    {
                        if (isExternalSetSliderValues)
                        {
                            eventNewPanWithSelectedRangeTime.Set();
                            isLowerRangeTimeValue = true;
                        }
                    }
                }
                else
                {
                    if (eventNewPanWithSelectedRangeTime.WaitOne(0))
                    {
                        if (isLowerRangeTimeValue)
                        {
                            eventNewPanWithSelectedRangeTime.Reset();
                            isLowerRangeTimeValue = false;
                        }
                    }
                }
                // The start time comes from the pixel value, with the middle of the timeline
                // standing for CurrentTimeUTC. Example: TimeLineWidth 800, value 100 and 1000 ms
                // per pixel give (400 - 100 + 1) × 1000 = 301000 ms, so the start is 301 seconds
                // before the current time. The duration then follows from the unchanged stop time.
                if (isExternalSetSliderValues)
                {
                    StartTimeSelectedUTC = CurrentTimeUTC.AddMilliseconds(-(TimeLineWidth / 2d - a.NewValue + 1d) * MillisecondsForOnePixel);
                    DurationTimeSelected = StopTimeSelectedUTC - StartTimeSelectedUTC;
                }
            }
        }
        #endregion .............................................................ChangedNotifications


        #region ................................................................Functions

        #region .............................................................AlarmsFilters
        /// <summary>
        /// Builds one filter view model for each alarm event whose resources include this device's
        /// Uid, and moves each one into its sorted position as it is added. Nothing happens when
        /// either the event manager module or the device is missing. Afterwards the "more" toggle
        /// is set from the filter view's count compared with FILTER_LIST_REDUCED_SIZE.
        /// </summary>
        protected virtual void CreateAlarmsFilters() // Only when Device and EventManagerModule are availables
        {
            if (EventManagerModule != null && Device != null)
            {
                EventManagerModule.Events.Where(it => it.Alarm.IsAlarm && it.Alarm.Resources.Any(r => r.Uid == Device.Uid)).ForEach(evt =>
                {
                    var alarmForFilterVM = viewModelResolver.GetViewModel<AlarmForFilterViewModel>();
                    alarmForFilterVM.Initialize(evt, true);
                    alarmsFilterList.Add(alarmForFilterVM);
                    SortAlarmsFilters(alarmForFilterVM);

                    // The view is refreshed after every insertion so its order follows the moves
                    // made by SortAlarmsFilters.
                    FilterAlarmVMs.Refresh();
                });

                IsFilterByAlarmsMoreVisible = FilterAlarmVMs.Count > FILTER_LIST_REDUCED_SIZE;
                FilterAlarmVMs.ApplyFilter(it => FilterAlarmVMs.Count < FILTER_LIST_REDUCED_SIZE);
            }
        }

        /// <summary>
        /// Each filter view model is disposed before the list is emptied, and the view is refreshed
        /// so it shows no stale entries.
        /// </summary>
        protected virtual void ClearAlarmsFilters()
        {
            alarmsFilterList.ForEach(vm => vm.Dispose());
            alarmsFilterList.Clear();
            FilterAlarmVMs.Refresh();
        }

        /// <summary>
        /// Reacts to changes on single filter items. Selecting or deselecting a filter rebuilds the
        /// alarm history, and a changed description re-sorts that item because the list is ordered
        /// by description. Other property names are ignored.
        /// </summary>
        protected virtual void AlarmsFilterList_ItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSelected":
                    UpdateAlarmsHistoryList();
                    return;

                case "Description":
                    var eventFilter = sender as AlarmForFilterViewModel;

                    if (eventFilter != null)
                        SortAlarmsFilters(eventFilter);

                    return;
            }
        }

        /// <summary>
        /// Returns the events behind the selected filters in list order; the result is empty when
        /// nothing is selected.
        /// </summary>
        protected virtual List<IEvent> GetFilteredAlarms()
        {
            return alarmsFilterList.Where(vm => vm.IsSelected).Select(vm => vm.Event).ToList();
        }

        /// <summary>
        /// Moves one item to the position it would have in a copy of the list ordered by
        /// description with StringAlphanumericComparer. The other items stay where they are, so the
        /// list stays ordered as long as it was ordered before the item was added or renamed.
        /// Example: with [B, D] and C appended at index 2, the ordered copy is [B, C, D], so C
        /// moves from 2 to 1. A list with fewer than two items, or a null item, needs no work.
        /// </summary>
        private void SortAlarmsFilters(AlarmForFilterViewModel item)
        {
            if (alarmsFilterList != null && alarmsFilterList.Count > 1 && item != null)
            {
                var comparer  = new StringAlphanumericComparer();
                var oldIndex  = alarmsFilterList.IndexOf(item);
                var newIndex  = alarmsFilterList.Where(it => it != null).OrderBy(i => i.Description, comparer).ToList().IndexOf(item);

                if (oldIndex != newIndex)
                {
                    alarmsFilterList.Move(oldIndex, newIndex);
                    FilterAlarmVMs.Refresh();
                }
            }
        }

        #endregion ..........................................................AlarmsFilters

        #region .............................................................Player Events
        /// <summary>
        /// A shuttle position moves the current time by MillisecondsForOnePixel × NewShuttle / -10
        /// milliseconds, so a positive shuttle value steps backward. Example: 100 ms per pixel and
        /// a shuttle of 5 give 500 / -10 = -50, moving back 50 ms each time the event fires.
        /// </summary>
        protected override void Controller_OnShuttlePosition(object sender, ShuttlePositionArgs e)
        {
            dispatcher.SafeAccessAsync(() => CurrentTimeUTC = CurrentTimeUTC.AddMilliseconds(MillisecondsForOnePixel * e.NewShuttle / -10),
                                       () => !disposed);
        }

        /// <summary>
        /// A jog step moves the current time back by exactly one pixel's worth of milliseconds;
        /// Controller_OnJogNext moves it forward by the same amount.
        /// </summary>
        protected override void Controller_OnJogPrev(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() => CurrentTimeUTC = CurrentTimeUTC.AddMilliseconds(-MillisecondsForOnePixel),
                                       () => !disposed);
        }

        protected override void Controller_OnJogNext(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() => CurrentTimeUTC = CurrentTimeUTC.AddMilliseconds(MillisecondsForOnePixel),
                                       () => !disposed);
        }

        /// <summary>
        /// PlayPause is called only when IsPlaying is false and CanPlayPause allows it, so pressing
        /// Play while already playing does nothing; Controller_OnPause mirrors this for the playing
        /// state.
        /// </summary>
        protected override void Controller_OnPlay(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                if (!IsPlaying)
                {
                    if (CanPlayPause)
                    {
                        PlayPause();
                    }
                }
            }, () => !disposed);
        }

        protected override void Controller_OnPause(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                if (IsPlaying)
                {
                    if (CanPlayPause)
                    {
                        PlayPause();
                    }
                }
            }, () => !disposed);
        }

        /// <summary>
        /// Stop first pauses, then in a second queued action sets the speed slider to the index of
        /// the 1f entry in PlayScaleValues. The reset is skipped when 1f is missing (index -1) or
        /// sits at index 0.
        /// </summary>
        protected override void Controller_OnStop(object sender, EventArgs e)
        {
            Controller_OnPause(sender, e);

            // X1
            dispatcher.SafeAccessAsync(() =>
            {
                int iScaleValueOne = Array.IndexOf(PlayScaleValues, 1f);
                if (iScaleValueOne > 0 && SliderScaleValue != iScaleValueOne)
                {
                    SliderScaleValue = iScaleValueOne;
                }
            }, () => !disposed);
        }

        /// <summary>
        /// Rewind steps the speed slider toward the start of PlayScaleValues. From the -1f index or
        /// above, it jumps to the entry just below -1f; below that index it moves down one step
        /// until it reaches index 0. Example with values [-4, -2, -1, 1, 2]: -1f is at 2, so index
        /// 4 goes to 1, then 1 goes to 0, where it stops. Nothing changes when -1f is missing or at
        /// index 0.
        /// </summary>
        protected override void Controller_OnRewind(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
            int iScaleValueMinusOne = Array.IndexOf(PlayScaleValues, -1f); // Number Index Value -1

            if (iScaleValueMinusOne > 0)
            {
                if (SliderScaleValue >= iScaleValueMinusOne)
                {
                    SliderScaleValue = iScaleValueMinusOne - 1;
                }
                else if (SliderScaleValue > 0)
                {
                    SliderScaleValue = SliderScaleValue - 1;
                }
            }
            }, () => !disposed);
        }

        /// <summary>
        /// Fast forward mirrors rewind. Below the 1f index it jumps to the entry just above 1f;
        /// otherwise it steps up one until the last index. With [-4, -2, -1, 1, 2, 4], 1f is at 3,
        /// so index 0 goes to 4, 4 goes to 5, and 5 stays.
        /// </summary>
        protected override void Controller_OnFastForward(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                int iScaleValueOne = Array.IndexOf(PlayScaleValues, 1f); // Number Index Value 1

                if (iScaleValueOne > 0)
                {
                    if (SliderScaleValue < iScaleValueOne)
                    {
                        SliderScaleValue = iScaleValueOne + 1;
                    }
                    else if ((SliderScaleValue + 1) < PlayScaleValues.Length)
                    {
                        SliderScaleValue = SliderScaleValue + 1;
                    }
                }
            }, () => !disposed);
        }

        /// <summary>
        /// Focus keys change the tick bar zoom one level at a time. Near never goes below 0, and
        /// Controller_OnFocusFar never goes above 10.
        /// </summary>
        protected override void Controller_OnFocusNear(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                if (TickBarZoomLevel > 0)
                {
                    TickBarZoomLevel -= 1;
                }
            }, () => !disposed);
        }

        protected override void Controller_OnFocusFar(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                if (TickBarZoomLevel < 10)
                {
                    TickBarZoomLevel += 1;
                }
            }, () => !disposed);
        }

        /// <summary>
        /// Frame stepping runs only when the matching Can property allows it, so a key press at an
        /// unavailable frame is ignored.
        /// </summary>
        protected override void Controller_OnPrevFrame(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                if (CanGetPreviousFrame)
                    GetPreviousFrame();
            }, () => !disposed);
        }

        protected override void Controller_OnNextFrame(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                if (CanGetNextFrame)
                    GetNextFrame();
            }, () => !disposed);
        }

        /// <summary>
        /// DateTime.MinValue and DateTime.MaxValue act as "bound not known" markers. The jump is
        /// skipped until the archive begin time, or in Controller_OnLastFrame the end time, has
        /// been set.
        /// </summary>
        protected override void Controller_OnFirstFrame(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                if (ArchiveBeginTimeUTC != DateTime.MinValue)
                    MoveCurrentTimeTo(ArchiveBeginTimeUTC, null);
            }, () => !disposed);
        }

        protected override void Controller_OnLastFrame(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                if (ArchiveEndTimeUTC != DateTime.MaxValue)
                    MoveCurrentTimeTo(ArchiveEndTimeUTC, null);
            }, () => !disposed);
        }
        #endregion ..........................................................Player Events

        #region .............................................................EventManager
        /// <summary>
        /// Subscribes this view model to the module's resource and alarm-status events.
        /// DetachEventManagerModuleEventHandlers undoes this for the same module instance, and
        /// Dispose calls it; a null module is ignored in both.
        /// </summary>
        protected virtual void AttachEventManagerModuleEventHandlers(IEventManagerModule eventManagerModule)
        {
            if (eventManagerModule != null)
            {
                eventManagerModule.OnResourceAppear += EventManagerModule_OnResourceAppear;
                eventManagerModule.OnResourceChanged += EventManagerModule_OnResourceChanged;
                eventManagerModule.OnResourceExpire += EventManagerModule_OnResourceExpire;

                eventManagerModule.OnAlarmStatusChanged += EventManagerModule_OnAlarmStatusChanged;
            }
        }

        protected virtual void DetachEventManagerModuleEventHandlers(IEventManagerModule eventManagerModule)
        {
            if (eventManagerModule != null)
            {
                eventManagerModule.OnResourceAppear -= EventManagerModule_OnResourceAppear;
                eventManagerModule.OnResourceChanged -= EventManagerModule_OnResourceChanged;
                eventManagerModule.OnResourceExpire -= EventManagerModule_OnResourceExpire;

                eventManagerModule.OnAlarmStatusChanged -= EventManagerModule_OnAlarmStatusChanged;
            }
        }

        /// <summary>
        /// Locally created alarms and non-alarm resources are skipped before any dispatcher work.
        /// On the dispatcher, the alarm is added only if it names this device and no filter with
        /// the same Uid exists yet, so repeated appear events do not create duplicates. A new
        /// filter is moved into its sorted place and the alarm history is rebuilt.
        /// </summary>
        private void EventManagerModule_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            var evt = e.Resource as IEvent;

            // Check resource is an alarm and is not Local
            if (evt != null && evt.Alarm.IsAlarm && !evt.IsLocallyCreated)
            {
                dispatcher.SafeAccessAsync(() =>
                {

                    if (Device != null && evt.Alarm.Resources.Any(r => r.Uid == Device.Uid))
                        {
                            if (alarmsFilterList.All(vm => vm.Uid != evt.Uid))
                            {
                                var alarmForFilterVM = viewModelResolver.GetViewModel<AlarmForFilterViewModel>();
                                alarmForFilterVM.Initialize(evt, true);
                                alarmsFilterList.Add(alarmForFilterVM);

                                SortAlarmsFilters(alarmForFilterVM);
                                FilterAlarmVMs.Refresh();
                                UpdateAlarmsHistoryList();
                            }
                        }

                }, () => !disposed);
            }
        }

        /// <summary>
        /// A remote change can both add and remove. If the event is now an alarm that names this
        /// device and has no filter, it gets one. Otherwise, including when Device is null, any
        /// filter with that Uid is removed, refreshed out of the view and then disposed. An alarm
        /// that still applies and already has a filter is left as it is.
        /// </summary>
        private void EventManagerModule_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            var evt = e.Resource as IEvent;

            // Check resource is not Local
            if (evt != null && !evt.IsLocallyChanged)
            {
                dispatcher.SafeAccessAsync(() =>
                {
                    if (Device != null && evt.Alarm.IsAlarm && evt.Alarm.Resources.Any(r => r.Uid == Device.Uid))
                    {
                        if (alarmsFilterList.All(vm => vm.Uid != evt.Uid))
                        {
                            var alarmForFilterVM = viewModelResolver.GetViewModel<AlarmForFilterViewModel>();
                            alarmForFilterVM.Initialize(evt, true);
                            alarmsFilterList.Add(alarmForFilterVM);

                            SortAlarmsFilters(alarmForFilterVM);
                            FilterAlarmVMs.Refresh();
                            UpdateAlarmsHistoryList();
                        }                        
                    }
                    else
                    {
                        var alarmForFilterVM = alarmsFilterList.FirstOrDefault(vm => vm.Uid == evt.Uid);

                        if (alarmForFilterVM != null)
                        {
                            alarmsFilterList.Remove(alarmForFilterVM);
                            FilterAlarmVMs.Refresh();
                            alarmForFilterVM.Dispose();
                            UpdateAlarmsHistoryList();
                        }
                    }
                }, () => !disposed);
            }
        }

        /// <summary>
        /// An expired alarm loses its filter. The item is removed and the view refreshed before the
        /// item is disposed, then the history is rebuilt. Locally removed alarms and non-alarm
        /// resources are ignored.
        /// </summary>
        private void EventManagerModule_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            var evt = e.Resource as IEvent;
            if (evt != null && evt.Alarm.IsAlarm && !evt.IsLocallyRemoved)
            {
                dispatcher.SafeAccessAsync(() =>
                {
                    var alarmForFilterVM = alarmsFilterList.FirstOrDefault(vm => vm.Uid == evt.Uid);

                    if (alarmForFilterVM != null)
                    {
                        alarmsFilterList.Remove(alarmForFilterVM);
                        FilterAlarmVMs.Refresh();
                        alarmForFilterVM.Dispose();
                        UpdateAlarmsHistoryList();
                    }
                }, () => !disposed);
            }
        }

        /// <summary>
        /// Only a Cleared status for an alarm whose filter is currently selected is acted on. The
        /// full alarm is fetched by Id through a task continuation, which is not guaranteed to run
        /// on the dispatcher thread. That is why a second SafeAccessAsync call wraps the changes to
        /// AlarmsHistory and the previous and next markers.
        /// </summary>
        private void EventManagerModule_OnAlarmStatusChanged(object sender, AlarmStatusChangedArgs args)
        {
            dispatcher.SafeAccessAsync(() =>
            {
            if (args.AlarmStatus.Status == AlarmStatusType.Cleared &&
                alarmsFilterList.Any(vm => vm.Uid == args.AlarmStatus.Uid && vm.IsSelected))
            {
                EventManagerModule.GetAlarmById(args.AlarmStatus.Id)
                    .ContinueWith(response =>
                        {
                            var newAlarm = response.Result.Alarm;
                            if (newAlarm != null)
                            {
                                dispatcher.SafeAccessAsync(() =>
                                {
                                AlarmsHistory.Add(newAlarm);

                                // Check if prev or next buttons are visibles and update their Datetime alarm values. If new alarm > current time then is next alarm, else is prev alarm
                                if (newAlarm.SignaledTime < CurrentTimeUTC)
                                {
                                    // Example: with current time T, a previous alarm at T − 30 min
                                    // and a new one at T − 15 min, the new one is nearer, so it
                                    // replaces PreviousAlarm. The next-alarm branch likewise keeps
                                    // the earliest alarm after the current time.
                                    if (PreviousAlarm == null || newAlarm.SignaledTime > PreviousAlarm.SignaledTime)
                                        PreviousAlarm = newAlarm;

                                    canSearchPrevAlarm = true;
                                }
                                else if (newAlarm.SignaledTime > CurrentTimeUTC)
                                {
                                    if (NextAlarm == null || newAlarm.SignaledTime < NextAlarm.SignaledTime)
                                        NextAlarm = newAlarm;

                                    canSearchNextAlarm = true;
                                }
                                else
                                {
                                    // An alarm signalled exactly at the current time is neither
                                    // previous nor next and is kept as overlaidAlarm.
                                    overlaidAlarm = newAlarm;
                                }
                                }, () => !disposed);
                            }
                        });
            }
            }, () => !disposed);
        }
        #endregion ..........................................................EventManager

        #endregion ..............................................................Functions

        #region ................................................................Methods
        /// <summary>
        /// Records whether playback was running when a new fullscreen id appeared, so
        /// HandleCloseFullScreenRequestedAndShouldPlay resumes only a stream that this method
        /// paused. The flag is also cleared when nothing was playing, so a true value left from an
        /// earlier fullscreen cannot restart playback.
        /// </summary>
        protected override void HandleNewFullscreenIdAppearedAndShouldStop()
        {
            if (IsPlaying)
            {
                wasStreamArrestedBecauseOfFullscreen = true;
                PlayPause();
            }
            else
            {
                wasStreamArrestedBecauseOfFullscreen = false;
            }
        }

        protected override void HandleCloseFullScreenRequestedAndShouldPlay()
        {
            if (wasStreamArrestedBecauseOfFullscreen)
            {
                PlayPause();
            }
        }

        /// <summary>
        /// Managed teardown runs once, guarded by disposed, while base.Dispose is reached on every
        /// call. Order matters here: worker threads are signalled through their wait handles before
        /// those handles are closed, and event handlers are detached before the collections they
        /// feed are cleared.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    //Dispose of managed resources
                    IsOpenFlyoutTickbar = false;

                    this.DeactivateThumbnails();
                    this.DisposeThumbnailsObjects();

                    // Setting the pause event before closing it releases any thread still waiting
                    // on it.
                    this.waitForPauseEvent.Set();
                    this.waitForPauseEvent.Close();
                    this.waitForPauseEvent.Dispose();

                    // The delete event is signalled only when a pan thread was created; the
                    // handles are closed in both cases.
                    if (panSliderThread != null)
                    {
                        this.threadPanWithSliderSpeedDelete.Set();
                    }
                    this.threadPanWithSliderSpeedDelete.Close();
                    this.threadPanWithSliderSpeedDelete.Dispose();
                    this.eventNewPanWithSliderSpeed.Close();
                    this.eventNewPanWithSliderSpeed.Dispose();

                    if (panForSelectionTimeThread != null)
                    {
                        this.threadPanWithSelectedRangeTimeDelete.Set();
                    }
                    this.threadPanWithSelectedRangeTimeDelete.Close();
                    this.threadPanWithSelectedRangeTimeDelete.Dispose();
                    this.eventNewPanWithSelectedRangeTime.Close();
                    this.eventNewPanWithSelectedRangeTime.Dispose();

                    // The recordings query thread is stopped before its ready and stop events are
                    // closed.
                    this.StopRecordingsQueryThread(false);
                    this.recordingsQueryReadyEvent.Close();
                    this.recordingsQueryReadyEvent.Dispose();
                    this.stopRecordingsQueryThreadEvent.Close();
                    this.stopRecordingsQueryThreadEvent.Dispose();

                    this.StopBufferingCommandsThread();

                    this.SwitchPlaybackSourceToArchiveCamera();

                    this.DetachPlayerEventHandlers(Player);

                    #region .....................................................................................Remove Cameras
                    // Errors from disposing the buffered camera are swallowed and the reference is
                    // cleared in finally, so teardown continues either way.
                    if (this.bufferedCamera != null)
                    {
                        try { this.bufferedCamera.Dispose(); }
                        catch { }
                        finally { this.bufferedCamera = null; }
                    }

                    // If buffering is still registered for the selected stream on this instance,
                    // the buffering monitor is told that it has ended; any exception is swallowed.
                    if (archiveCamera != null)
                    {
                        try
                        {
                            if (this.SelectedStream != null && bufferingMonitor.IsBufferingRunningForCameraEncoderOnThisEntity(this.SelectedStream.Uid, this))
                                bufferingMonitor.NotifyBufferingForCameraEncoderEnded(this.SelectedStream.Uid, this);
                        }
                        catch (Exception)
                        { }
                    }

                    this.ClearCameraRecordings();
                    this.ClearBufferedRecordings();
                    recordingViewModelInCurrentTime = null;

                    timer.Stop();

                    // Closes the open buffering notification through the broker and forgets its
                    // id, so it is not closed a second time.
                    if (bufferingCriticalNotificationGuid != Guid.Empty)
                    {
                        this.broker.Broadcast(this, new CloseMetroNotificationToastViewRequest(bufferingCriticalNotificationGuid));
                        bufferingCriticalNotificationGuid = Guid.Empty;
                    }

                    #endregion //....................................................................Remove Cameras

                    // Event manager handlers are detached before the filters are cleared, so the
                    // module stops raising new resource events into this view model.
                    this.DetachEventManagerModuleEventHandlers(EventManagerModule);
                    this.ClearAlarmsFilters();

                    // The collection handler is removed before Clear, so emptying the history does
                    // not run AlarmsHistory_OnCollectionChanged.
                    AlarmsHistory.CollectionChanged -= AlarmsHistory_OnCollectionChanged;
                    AlarmsHistory.Clear();
                    alarmsTimes.Clear();

                    // The previous and next alarm search thread is stopped before its four events
                    // are closed and, below, set to null.
                    this.StopAlarmPrevNextSearchingThread();
                    this.searchingPrevEvent.Close();
                    this.searchingPrevEvent.Dispose();
                    this.searchingNextEvent.Close();
                    this.searchingNextEvent.Dispose();
                    this.alarmPrevNextDateTimeRequestReadyEvent.Close();
                    this.alarmPrevNextDateTimeRequestReadyEvent.Dispose();
                    this.alarmPrevNextStopSearchEvent.Close();
                    this.alarmPrevNextStopSearchEvent.Dispose();
                    this.alarmSearchEvents = null;
                }
                //Releasing reference types to favour GC
                this.playbackPlayer = null;
                this.searchingPrevEvent = null;
                this.searchingNextEvent = null;
                this.alarmPrevNextDateTimeRequestReadyEvent = null;
                this.alarmPrevNextStopSearchEvent = null;

                // disposed is set last, so a second Dispose call skips all of the above and only
                // reaches base.Dispose.
                disposed = true;
            }
            //Call base class implementation
            base.Dispose(disposing);
        }
        #endregion ..............................................................Methods
    }
}
