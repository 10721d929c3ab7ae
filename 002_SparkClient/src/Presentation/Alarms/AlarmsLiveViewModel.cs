/*
 * Keeps a grid of live alarms in step with the event manager module and drives the alarm actions
 * (acknowledge, reject, forced acknowledge, forward) and the saved view options. The constructor
 * loads the current assigned active alarms, subscribes to module events and starts a background
 * queue thread. Status-change events are appended to a lock-guarded list, and the thread drains it
 * one entry at a time, posting each grid change to the dispatcher and waiting for it to finish
 * before taking the next. Selection works in two modes, single (SelectedAlarm) and multi (per-item
 * IsSelected flags), and the Can* properties and getSelectedAlarms branch on that mode. Dispose
 * stops the thread, unhooks the module events and releases the synchronization objects.
 */
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Observers;
using Spark.Client.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.DAL.Properties;
using Spark.DAL.Types;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Castle.Core.Internal;
using Spark.UserControls.Services;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.Client.Presentation.ComponentModel;
using Spark.Utils.MVVM;
using Spark.UserControls.Messaging;

namespace Spark.Client.Presentation.Alarms
{
  /// <summary>
  /// View Model of the view that connects to and manages live alarms for the Alarms Workspace.
  /// </summary>
  internal class AlarmsLiveViewModel : AbstractAlarmsViewModel
  {
    /// <summary>
    /// Only client SDK instance.
    /// </summary>
    private readonly IClientSdk clientSdk;

    /// <summary>
    /// Gets alarm connections manager.
    /// </summary>
    private readonly IEventManagerModule eventManagerModule;

    /// <summary>
    /// Dedicated Alarm queueing thread.
    /// </summary>
    private Thread alarmQueueThread;

    /// <summary>
    /// The dedicated alarm queueing thread event.
    /// </summary>
    private readonly ManualResetEventSlim alarmQueueThreadStop;

    /// <summary>
    /// The dedicated alarm queueing thread wake event.
    /// </summary>
    private readonly ManualResetEventSlim alarmQueueThreadWake;

    /// <summary>
    /// Incoming alarms to be processed.
    /// </summary>
    private readonly List<AlarmStatusChangedArgs> toBeProcessedAlarms;

    /// <summary>
    /// The lock for the alarm queue.
    /// </summary>
    private readonly ReaderWriterLockSlim alarmQueueLock;

    /// <summary>
    /// Passed as the condition of every dispatcher call in this class, so that queued UI work is
    /// tied to this instance not yet being disposed.
    /// </summary>
    private bool disposed;

    public AlarmsLiveViewModel(
        IMessageBroker broker,
        ISmartDispatcher dispatcher,
        ISystemTouchSupported systemTouchSupported,
        IClientSdkFactory clientSdkFactory,
        IUserControlResolver userControlResolver,
        IInitializeParametersResolver initializeParametersResolver,
        IKeyboard keyboard,
        IMouse mouse,
        ICommonSettingsFactory commonSettingsFactory)
        : base(
            broker,
            dispatcher,
            systemTouchSupported,
            clientSdkFactory,
            userControlResolver,
            initializeParametersResolver,
            keyboard,
            mouse,
            commonSettingsFactory)
    {
      // Both events start unset: the stop event unset lets the queue loop run, and the wake event
      // unset makes the thread sleep until the first status change arrives.
      this.alarmQueueThreadStop = new ManualResetEventSlim(false);
      this.alarmQueueThreadWake = new ManualResetEventSlim(false);
      this.toBeProcessedAlarms = new List<AlarmStatusChangedArgs>();
      // NoRecursion still allows the upgrade from an upgradeable read lock to a write lock, which
      // the queue thread does when it prunes pending events.
      this.alarmQueueLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
      this.disposed = false;

      // The SDK may yield no module; in that case no alarms are loaded and no events are hooked,
      // but the queue thread below still starts and simply idles.
      this.clientSdk = clientSdkFactory.Create();
      this.eventManagerModule = this.clientSdk?.GetActiveEventManagerModule();
      if (this.eventManagerModule != null)
      {
        // Loads the initial snapshot asynchronously. The handlers are attached afterwards, and
        // later changes arrive through the queue.
        this.UpdateAlarms();
        this.eventManagerModule.OnAlarmStatusChanged += this.EventManagerModule_OnAlarmStatusChanged;
        this.eventManagerModule.OnForceAlarmClosurePrivilegeChanged += this.EventManagerModule_OnForceAlarmClosurePrivilegeChanged;
        this.eventManagerModule.OnAssignAlarmPrivilegeChanged += this.EventManagerModule_OnAssignAlarmPrivilegeChanged;
      }

      // Seeds the backing value that the DataGridSelectedAlarm getter falls back to when
      // SelectedAlarm is null.
      this.SetInitialPropertyValue(() => this.DataGridSelectedAlarm, () => null);

      // Started whether or not a module exists, because Dispose always stops it.
      this.StartAlarmQueueThread();

      // Switching multi-selection on carries the current single selection over as a checked row.
      // Any other change, including switching it off, unchecks every row. Example: off→on with
      // alarm A selected checks A only; on→off clears all checks.
      this.GetPropertyMetadata(() => this.IsMultiAlarmSelectionEnabled)
          .OnChanged((pvc) =>
          {
            if (!pvc.OldValue && pvc.NewValue)
            {
              if (this.SelectedAlarm != null)
              {
                this.SelectedAlarm.IsSelected = true;
              }
            }
            else
            {
              this.Alarms.ForEach(alarm =>
              {
                alarm.IsSelected = false;
              });
            }

            this.UpdateUI();
          });

      // Connection state feeds the Can* flags, so they are re-raised through UpdateUI.
      PropertyObserver
          .For(this)
          .Observe(vm => vm.IsEventManagerModuleConnected)
          .Changed += (s, e) =>
          {
            this.UpdateUI();
          };

      // CanSaveOptions compares these option properties with Settings.Default, so every edit must
      // re-raise it.
      this.GetPropertyMetadata(() => this.PreAlarmVisualizationTimeRange)
          .OnChanged((pvc) =>
          {
            this.OnPropertyChanged(() => this.CanSaveOptions);
          });

      this.GetPropertyMetadata(() => this.IsPlaybackAutoplayEnabled)
          .OnChanged((pvc) =>
          {
            this.OnPropertyChanged(() => this.CanSaveOptions);
          });

      // A new quad mode is applied to the currently selected alarm at once, not only when it is
      // saved.
      this.GetPropertyMetadata(() => this.SelectedAlarmQuadMode)
          .OnChanged((pvc) =>
          {
            this.UpdateSelectedAlarm(this.SelectedAlarm, pvc.NewValue);
            this.OnPropertyChanged(() => this.CanSaveOptions);
          });

      // Only a non-null selection is pushed to the grid. When the selection becomes null, the
      // getter keeps returning the last row the grid set.
      PropertyObserver
        .For(this)
        .Observe(m => m.SelectedAlarm)
        .Changed += (m, p) =>
        {
          if (this.SelectedAlarm != null)
          {
            this.OnPropertyChanged(() => this.DataGridSelectedAlarm);
          }
        };

      // Both messages re-derive the multi-selection count and the single SelectedAlarm from the
      // items' IsSelected flags.
      this.broker.Subscribe<AlarmGridViewItemViewModelSelectionChanged>(this, InvocationModel.Default, (s, m) =>
      {
        this.updateAfterAlarmSelectionChanged();
      });

      this.broker.Subscribe<ActionOnAlarmsFinished>(this, InvocationModel.Default, (s, m) =>
      {
        this.updateAfterAlarmSelectionChanged();
      });
    }

    public AlarmGridViewItemViewModelLight DataGridSelectedAlarm
    {
      // Prefers the view model's own selection and falls back to the value last written by the
      // grid.
      get { return this.SelectedAlarm ?? this.GetPropertyValue(() => this.DataGridSelectedAlarm); }
      set
      {
        this.SetPropertyValue(() => this.DataGridSelectedAlarm, value);

        // In multi-selection mode, clicking a row only records it. SelectedAlarm is then driven by
        // updateAfterAlarmSelectionChanged from the checked items.
        if (!this.IsMultiAlarmSelectionEnabled)
        {
          this.SelectedAlarm = value;
        }
      }
    }

    /// <summary>
    /// Ack the selected Alarm.
    /// </summary>
    public bool CanAck => this.areMinimumRequirementsForActionsSatisfied()
                             && (!IsMultiAlarmSelectionEnabled || SelectedAlarmsCount == 1);

    /// <summary>
    /// Ack the selected Alarm.
    /// </summary>
    public void Ack()
    {
      // Each selected alarm goes through two server steps: assign to the current user, then mark
      // as being managed. Every alarm that finishes both steps broadcasts a request to open the
      // acknowledge view for the whole selection.
      if (this.checkIfCanProceedWithActionOnAlarms())
      {
        this.IsAlarmGridBusy = true;

        // Materialized once so that the iteration and the list handed to the acknowledge view are
        // the same set.
        var selectedAlarms = this.getSelectedAlarms().ToList();
        selectedAlarms.ForEach(alarm =>
        {
          var userSession = this.clientSdk.GetCurrentUserSession();
          alarm.AssignTo(userSession.User.Uid, Strings.SelfAssignment)
            .ContinueWith(response =>
            {
              var assignToResult = response.Result;
              if (assignToResult != null)
              {
                // An owner that has already changed is not treated as a failure. Only other
                // unsuccessful results stop the chain for this alarm.
                if (!assignToResult.Result && assignToResult.ResultDetails != OpResultDetails.AlarmOwnerAlreadyChanged)
                {
                  this.broker.Broadcast(this, 
                    new ShowMetroMessageBoxInsideWindow(
                      $"{Strings.AlarmAssignToMeFailed}: {assignToResult.ResultDetailsToString()}", 
                      "Error", 
                      MessageBoxButton.OK, 
                      MessageBoxImage.Error));

                  // The continuation is not guaranteed to run on the UI thread, so the busy flag
                  // is reset through the dispatcher.
                  this.dispatcher.SafeAccessAsync(() =>
                  {
                    this.IsAlarmGridBusy = false;
                  }, () => !this.disposed);
                }
                else
                {
                  // The second step runs only after assignment succeeded or the owner had already
                  // changed.
                  alarm.BeingManaged().ContinueWith(response2 =>
                  {
                    var beingManagedResult = response2.Result;
                    if (beingManagedResult != null)
                    {
                      if (beingManagedResult.Result)
                      {
                        this.broker.Broadcast(this, new OpenAlarmsAckViewRequested(AcknowledgeType.Ack, selectedAlarms));
                      }
                      else
                      {
                        this.broker.Broadcast(this, 
                          new ShowMetroMessageBoxInsideWindow(
                            $"{Strings.AlarmBeingManagedFailed}: {beingManagedResult.ResultDetailsToString()}",
                            "Error",
                            MessageBoxButton.OK,
                            MessageBoxImage.Error));
                      }
                    }
                    else
                    {
                      // A null result carries no details, so the generic unknown-error text is
                      // shown.
                      this.broker.Broadcast(this,
                        new ShowMetroMessageBoxInsideWindow(
                          $"{Strings.AlarmBeingManagedFailed}: {Strings.UnknownError}",
                          "Error",
                          MessageBoxButton.OK,
                          MessageBoxImage.Error));
                    }

                    this.dispatcher.SafeAccessAsync(() =>
                    {
                      this.IsAlarmGridBusy = false;
                    }, () => !this.disposed);
                  });
                }
              }
              else
              {
                // Same handling as above for a null assignment result: the message shows the
                // unknown-error text and the busy flag is cleared.
                this.broker.Broadcast(this,
                    new ShowMetroMessageBoxInsideWindow(
                      $"{Strings.AlarmAssignToMeFailed}: {Strings.UnknownError}",
                      "Error",
                      MessageBoxButton.OK,
                      MessageBoxImage.Error));

                this.dispatcher.SafeAccessAsync(() =>
                {
                  this.IsAlarmGridBusy = false;
                }, () => !this.disposed);
              }
            });
        });
      }
    }

    /// <summary>
    /// Reject Alarm.
    /// </summary>
    public bool CanFalseAlarm => this.areMinimumRequirementsForActionsSatisfied()
                                     && (!IsMultiAlarmSelectionEnabled || SelectedAlarmsCount >= 1);

    /// <summary>
    /// Reject Alarm.
    /// </summary>
    public void FalseAlarm()
    {
      // Runs on a task because it blocks until every selected alarm has finished both server
      // steps, and the reject view opens only after all of them.
      Task.Factory.StartNew(() =>
      {
        if (this.checkIfCanProceedWithActionOnAlarms())
        {
          this.IsAlarmGridBusy = true;

          var selectedAlarms = this.getSelectedAlarms().ToList();
          var numberOfSelectedAlarms = selectedAlarms.Count();
          // One event per alarm, indexed like selectedAlarms. Each completion path of an alarm's
          // chain (success, failed assign, null result) sets its own event once.
          var alarmsBeingManagedWaitEvents = new WaitHandle[numberOfSelectedAlarms];
          for (var alarmIndex = 0; alarmIndex < numberOfSelectedAlarms; ++alarmIndex)
          {
            alarmsBeingManagedWaitEvents[alarmIndex] = new ManualResetEvent(false);
          }

          // Shared by all continuations. Any failure sets the flag to false, and errorMessage
          // holds the text of whichever failure wrote last.
          var canProceedWithFalseAlarm = true;
          var errorMessage = string.Empty;
          selectedAlarms.ForEachIndexed((alarm, index) =>
          {
            var userSession = this.clientSdk.GetCurrentUserSession();
            alarm.AssignTo(userSession.User.Uid, Strings.SelfAssignment)
              .ContinueWith(response =>
              {
                var assignToResult = response.Result;
                if (assignToResult != null)
                {
                  // Mirrors Ack: an owner that has already changed counts as success for the
                  // assignment step.
                  if (assignToResult.Result || assignToResult.ResultDetails == OpResultDetails.AlarmOwnerAlreadyChanged)
                  {
                    alarm.BeingManaged().ContinueWith(response2 =>
                    {
                      var beingManagedResult = response2.Result;
                      if (beingManagedResult != null)
                      {
                        if (!beingManagedResult.Result)
                        {
                          // Records the failure without stopping the other alarms' chains, since
                          // the decision is taken only after all of them finish.
                          canProceedWithFalseAlarm = false;
                          errorMessage = $"{Strings.AlarmBeingManagedFailed}: {beingManagedResult.ResultDetailsToString()}";
                        }
                      }
                      else
                      {
                        canProceedWithFalseAlarm = false;
                        errorMessage = $"{Strings.AlarmBeingManagedFailed}: {Strings.UnknownError}";
                      }

                      ((ManualResetEvent)alarmsBeingManagedWaitEvents[index]).Set();
                      this.dispatcher.SafeAccessAsync(() =>
                      {
                        this.IsAlarmGridBusy = false;
                      }, () => !this.disposed);
                    });
                  }
                  else
                  {
                    canProceedWithFalseAlarm = false;
                    errorMessage = $"{Strings.AlarmAssignToMeFailed}: {assignToResult.ResultDetailsToString()}";
                    ((ManualResetEvent)alarmsBeingManagedWaitEvents[index]).Set();
                    this.dispatcher.SafeAccessAsync(() =>
                    {
                      this.IsAlarmGridBusy = false;
                    }, () => !this.disposed);
                  }
                }
                else
                {
                  canProceedWithFalseAlarm = false;
                  errorMessage = $"{Strings.AlarmAssignToMeFailed}: {Strings.UnknownError}";
                  ((ManualResetEvent)alarmsBeingManagedWaitEvents[index]).Set();
                  this.dispatcher.SafeAccessAsync(() =>
                  {
                    this.IsAlarmGridBusy = false;
                  }, () => !this.disposed);
                }
              });
          });

          // Waits for each alarm in order, so the total wait equals the slowest chain. With zero
          // selected alarms the array is empty and the flag stays true.
          foreach (var waitEvent in alarmsBeingManagedWaitEvents)
          {
            waitEvent.WaitOne();
            waitEvent.Dispose();
          }
          // All or nothing. Example: with three alarms where the second fails assignment, no
          // reject view opens and the message box shows that failure's text.
          if (canProceedWithFalseAlarm)
          {
            this.broker.Broadcast(this, new OpenAlarmsAckViewRequested(AcknowledgeType.Reject, selectedAlarms));
          }
          else
          {
            this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(errorMessage, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error));
          }
        }
      });
    }

    /// <summary>
    /// Force Ack.
    /// </summary>
    public bool CanForceAck => this.areMinimumRequirementsForActionsSatisfied()
                                   && hasUserAlarmForceAckPrivilege()
                                   && (!IsMultiAlarmSelectionEnabled || SelectedAlarmsCount >= 1);

    /// <summary>
    /// Force Ack.
    /// </summary>
    public void ForceAck()
    {
      // Unlike Ack and FalseAlarm, there is no assign step here. The selection is passed as
      // returned; in multi-selection mode it is a deferred query over Alarms.
      if (this.checkIfCanProceedWithActionOnAlarms())
      {
        this.broker.Broadcast(this, new OpenAlarmsAckViewRequested(AcknowledgeType.ForcedAck, this.getSelectedAlarms()));
      }
    }

    /// <summary>
    /// Forward Alarm.
    /// </summary>
    public bool CanForward => this.areMinimumRequirementsForActionsSatisfied()
                                  && hasUserAlarmForwardPrivilege()
                                  && !hasAnySelectedAlarmAlreadyBeenAssigned()
                                  && (!IsMultiAlarmSelectionEnabled || SelectedAlarmsCount >= 1);


    /// <summary>
    /// Forward Alarm.
    /// </summary>
    public void Forward()
    {
      // Forwarding likewise opens its view directly with the current selection.
      if (this.checkIfCanProceedWithActionOnAlarms())
      {
        this.broker.Broadcast(this, new OpenAlarmsForwardViewRequested(this.getSelectedAlarms()));
      }
    }

    /// <summary>
    /// Log Alarm.
    /// </summary>
    public override bool CanLog => base.CanLog
                                      && (!IsMultiAlarmSelectionEnabled || SelectedAlarmsCount == 1);

    /// <summary>
    /// Save options.
    /// </summary>
    public override bool CanSaveOptions
    {
      get
      {
        // True as soon as any one of the four options differs from its saved setting.
        return this.IsAlarmsQuadViewVisualizationExpanded != Settings.Default.IsAlarmsQuadViewVisualizationExpanded ||
               this.PreAlarmVisualizationTimeRange != Settings.Default.PreAlarmVisualizationTimeRange ||
               this.IsPlaybackAutoplayEnabled != Settings.Default.IsPlaybackAutoplayEnabled ||
               this.SelectedAlarmQuadMode != Settings.Default.AlarmQuadMode;
      }
    }

    /// <summary>
    /// Save options.
    /// </summary>
    public override void SaveOptions()
    {
      // Writes only the settings that differ and saves only if at least one changed. Afterwards
      // CanSaveOptions becomes false.
      var changed = false;
      if (this.IsAlarmsQuadViewVisualizationExpanded != Settings.Default.IsAlarmsQuadViewVisualizationExpanded)
      {
        Settings.Default.IsAlarmsQuadViewVisualizationExpanded = this.IsAlarmsQuadViewVisualizationExpanded;
        changed = true;
      }

      if (this.PreAlarmVisualizationTimeRange != Settings.Default.PreAlarmVisualizationTimeRange)
      {
        Settings.Default.PreAlarmVisualizationTimeRange = this.PreAlarmVisualizationTimeRange;
        changed = true;
      }

      if (this.IsPlaybackAutoplayEnabled != Settings.Default.IsPlaybackAutoplayEnabled)
      {
        Settings.Default.IsPlaybackAutoplayEnabled = this.IsPlaybackAutoplayEnabled;
        changed = true;
      }

      if (this.SelectedAlarmQuadMode != Settings.Default.AlarmQuadMode)
      {
        Settings.Default.AlarmQuadMode = this.SelectedAlarmQuadMode;
        changed = true;
      }

      if (changed)
      {
        Settings.Default.Save();
      }

      // Raised even when nothing changed, so bound commands re-evaluate either way.
      this.OnPropertyChanged(() => this.CanSaveOptions);
    }

    /// <summary>
    /// Cancel options.
    /// </summary>
    public override bool CanCancelOptions => this.CanSaveOptions;

    /// <summary>
    /// Cancel options.
    /// </summary>
    public override void CancelOptions()
    {
      var args = new ShowMetroMessageBoxInsideWindow(Strings.QuestionDiscardChanges, Strings.Question, MessageBoxButton.YesNo, MessageBoxImage.Question);
      // The result is read from args right after Dispatch returns, so the message box handler must
      // fill it in during this call.
      this.broker.Dispatch(this, args);

      if (args.Result == MessageBoxResult.Yes)
      {
        // Reverting each property fires its change handler. SelectedAlarmQuadMode reapplies the
        // quad, and the others re-raise CanSaveOptions.
        this.IsAlarmsQuadViewVisualizationExpanded = Settings.Default.IsAlarmsQuadViewVisualizationExpanded;
        this.PreAlarmVisualizationTimeRange = Settings.Default.PreAlarmVisualizationTimeRange;
        this.IsPlaybackAutoplayEnabled = Settings.Default.IsPlaybackAutoplayEnabled;
        this.SelectedAlarmQuadMode = Settings.Default.AlarmQuadMode;
      }
    }

    private void UpdateAlarms()
    {
      // Marks the grid busy before the reload. It is cleared only once the new list has been
      // swapped in on the dispatcher.
      this.dispatcher.SafeAccessAsync(() =>
      {
        this.IsAlarmGridBusy = true;
      },
      () => !this.disposed);

      // MinValue..MaxValue applies no time filter, so every assigned active alarm is returned.
      this.eventManagerModule?.GetAssignedActiveAlarms(DateTime.MinValue, DateTime.MaxValue)
        .ContinueWith(assignedAlarms =>
        {
          // Item view models are built off the UI thread, then swapped in as one new collection.
          var newAlarms = new List<AlarmGridViewItemViewModelLight>();
          if (assignedAlarms.Result != null)
          {
            assignedAlarms.Result.Alarms.ForEach(alarm =>
            {
              var ai = new AlarmGridViewItemViewModelLight(this.broker, this.dispatcher, this.clientSdk);
              ai.Initialize(alarm);
              newAlarms.Add(ai);
            });
          }

          this.dispatcher.SafeAccessAsync(() =>
          {
            this.ClearAlarms();
            // Sorted by priority, then newest trigger first. Example: (P5, 10:00), (P3, 11:00),
            // (P5, 12:00) becomes (P5, 12:00), (P5, 10:00), (P3, 11:00).
            this.Alarms = new System.Collections.ObjectModel.ObservableCollection<AlarmGridViewItemViewModelLight>(newAlarms.OrderByDescending(i => i.Priority).ThenByDescending(i => i.TriggerTime));
            // A full reload always resets the selection to the top row, or to null when the list
            // is empty.
            this.SelectedAlarm = this.Alarms.FirstOrDefault();
            this.IsAlarmGridBusy = false;
          },
          () => !this.disposed);
        });
    }

    protected override void UpdateUI(bool doNotTriggerSelectedAlarmChange = false)
    {
      // The four action flags below belong to this class, so they are re-raised here after the
      // base refresh.
      base.UpdateUI(doNotTriggerSelectedAlarmChange);

      this.dispatcher.SafeAccessAsync(() =>
      {
        this.OnPropertyChanged(() => this.CanAck);
        this.OnPropertyChanged(() => this.CanFalseAlarm);
        this.OnPropertyChanged(() => this.CanForceAck);
        this.OnPropertyChanged(() => this.CanForward);
      },
      () => !this.disposed);
    }

    protected override void EventManagerModule_OnIsConnectedChanged(object sender, EntityEventArgs e)
    {
      base.EventManagerModule_OnIsConnectedChanged(sender, e);
      // A change in connection state triggers a full reload instead of relying on queued
      // incremental updates.
      this.UpdateAlarms();
    }

    protected override void EventManagerModule_OnAvailableStatusChanged(object sender, BooleanStatusEventArgs e)
    {
      base.EventManagerModule_OnAvailableStatusChanged(sender, e);
      // A change in availability is handled the same way, with a full reload.
      this.UpdateAlarms();
    }

    private void EventManagerModule_OnAlarmStatusChanged(object sender, AlarmStatusChangedArgs args)
    {
      // Appending and setting wake happen under the same write lock the consumer uses when it
      // resets wake on an empty queue. A pending entry therefore never sits with wake cleared.
      this.alarmQueueLock.EnterWriteLock();
      try
      {
        this.toBeProcessedAlarms.Add(args);
        this.alarmQueueThreadWake.Set();
      }
      finally
      {
        this.alarmQueueLock.ExitWriteLock();
      }
    }

    private void EventManagerModule_OnForceAlarmClosurePrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
    {
      // Only the forced-acknowledge flag depends on this privilege.
      this.dispatcher.SafeAccessAsync(() =>
      {
        this.OnPropertyChanged(() => this.CanForceAck);
      },
      () => !this.disposed);
    }

    private void EventManagerModule_OnAssignAlarmPrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
    {
      // Only the forward flag depends on the assign privilege.
      this.dispatcher.SafeAccessAsync(() =>
      {
        this.OnPropertyChanged(() => this.CanForward);
      },
      () => !this.disposed);
    }

    private void StartAlarmQueueThread()
    {
      // Any exception while creating or starting the thread is swallowed, leaving the view without
      // incremental updates.
      try
      {
        // restart if thread is dead.
        if (this.alarmQueueThread != null && !this.alarmQueueThread.IsAlive)
        {
          this.StopAlarmQueueThread();
        }

        // this will cause to actually start a new thread instead of calling again the same existing thread (that just died).
        this.alarmQueueThread = new Thread(this.AlarmQueueThread) { Name = "Alarm Queue Thread", IsBackground = true };
        if (this.alarmQueueThreadStop != null)
        {
          // The stop event is reset before Start, so a newly started loop does not see a stale
          // stop signal and exit at once.
          this.alarmQueueThreadStop.Reset();
          this.alarmQueueThread.Start();
        }
      }
      catch (Exception)
      {
      }
    }

    private void StopAlarmQueueThread()
    {
      if (this.alarmQueueThread != null && this.alarmQueueThread.IsAlive)
      {
        if (this.alarmQueueThreadStop != null)
        {
          // Every WaitAny in the loop includes the stop handle, so setting it ends those waits and
          // Join can return.
          this.alarmQueueThreadStop.Set();
          this.alarmQueueThread.Join();
        }
      }
    }

    private void AlarmQueueThread()
    {
      // Used to block this thread until each posted dispatcher action has run, so the queue is
      // applied to the grid strictly one entry at a time.
      var innerDispatcherLockEvent = new ManualResetEventSlim();
      // The stop handle sits at index 0 in both arrays. WaitAny reports the lowest signalled
      // index, so a stop request wins over a pending wake or completion.
      var mainThreadWaitHandles = new WaitHandle[] { this.alarmQueueThreadStop.WaitHandle, this.alarmQueueThreadWake.WaitHandle };
      var innerThreadWaitHandles = new WaitHandle[] { this.alarmQueueThreadStop.WaitHandle, innerDispatcherLockEvent.WaitHandle };
      while (!this.alarmQueueThreadStop.IsSet)
      {
        if (0 == WaitHandle.WaitAny(mainThreadWaitHandles))
        {
          break;
        }

        AlarmStatusChangedArgs currentElement = null;
        this.alarmQueueLock.EnterWriteLock();
        try
        {
          // FIFO: the oldest pending status change is taken first.
          currentElement = this.toBeProcessedAlarms.FirstOrDefault();
          if (currentElement != null)
          {
            this.toBeProcessedAlarms.Remove(currentElement);
          }

          // Wake is cleared only when the queue empties. Example: with three entries queued, wake
          // stays set through the first two dequeues and is reset on the third.
          if (this.toBeProcessedAlarms.Count == 0)
          {
            this.alarmQueueThreadWake.Reset();
          }
        }
        finally
        {
          this.alarmQueueLock.ExitWriteLock();
        }

        if (currentElement != null)
        {
          // Reset before posting, so the wait below can end only after this lookup has run, or on
          // stop.
          innerDispatcherLockEvent.Reset();
          AlarmGridViewItemViewModelLight foundAlarm = null;
          this.dispatcher.SafeAccessAsync(() =>
          {
            // Alarms is read only inside dispatcher actions here, and the match is by alarm id.
            var it = this.Alarms.FirstOrDefault(item => item.Id == currentElement.AlarmStatus.Id);
            foundAlarm = it;
            innerDispatcherLockEvent.Set();
          },
          () => !this.disposed);

          if (0 == WaitHandle.WaitAny(innerThreadWaitHandles))
          {
            break;
          }

          // An inactive status removes the alarm from the grid. If it is not in the grid, there is
          // nothing to do.
          if (!currentElement.AlarmStatus.IsActive)
          {
            //Handle the disappearence of the alarm from the EngineZone
            if (foundAlarm != null)
            {
              innerDispatcherLockEvent.Reset();
              this.dispatcher.SafeAccessAsync(() =>
              {
                // Unchecked before removal so that multi-selection counts do not include a row
                // that is gone.
                foundAlarm.IsSelected = false;
                this.Alarms.Remove(foundAlarm);

                // While hidden, the single selection moves to the top row only if it was the
                // removed alarm. While visible, it moves only when the current selection has no
                // alarm.
                if (this.IsHidden)
                {
                  //Reset SelectedAlarm even when it's not selected and when it currently not visible
                  if (!IsMultiAlarmSelectionEnabled)
                  {
                    if (this.SelectedAlarm == foundAlarm)
                    {
                      this.SelectedAlarm = this.Alarms.FirstOrDefault();
                    }
                  }
                }
                else
                {
                  if (!IsMultiAlarmSelectionEnabled)
                  {
                    if (this.SelectedAlarm?.Alarm == null)
                    {
                      this.SelectedAlarm = this.Alarms.FirstOrDefault();
                    }
                  }
                }

                // Disposed only after it is out of the collection and the selection has been
                // updated.
                foundAlarm.Dispose();
                this.UpdateUI();

                innerDispatcherLockEvent.Set();
              },
              () => !this.disposed);

              if (0 == WaitHandle.WaitAny(innerThreadWaitHandles))
              {
                // Ending here on stop leaves the method entirely. The break elsewhere in the loop
                // has the same effect.
                return;
              }
            }
          }
          else //Active alarm...
          {
            if (foundAlarm != null)
            {
              //The alarm has been found and has been updated
              innerDispatcherLockEvent.Reset();
              this.dispatcher.SafeAccessAsync(() =>
              {
                // An active alarm that is already in the grid is updated in place, keeping its
                // position and selection.
                foundAlarm.UpdateFromAlarmStatus(currentElement.AlarmStatus);
                this.UpdateUI();
                innerDispatcherLockEvent.Set();
              },
              () => !this.disposed);

              if (0 == WaitHandle.WaitAny(innerThreadWaitHandles))
              {
                return;
              }
            }
            else
            {
              //Handle the insertion of the alarm in the EngineZone
              //Alarm need to be added to the collection
              var newAlarm = this.eventManagerModule.GetAlarmFromAlarmStatus(currentElement.AlarmStatus);

              //The alarm was already present in the EngineZone...
              if (newAlarm != null)
              {
                // The module's local copy is used when available. Only active alarms are added,
                // inserted at the top without re-sorting by priority.
                if (newAlarm.IsActive)
                {
                  var newAlarmVm = new AlarmGridViewItemViewModelLight(this.broker, this.dispatcher, this.clientSdk);
                  newAlarmVm.Initialize(newAlarm);
                  innerDispatcherLockEvent.Reset();
                  this.dispatcher.SafeAccessAsync(() =>
                  {
                    this.Alarms.Insert(0, newAlarmVm);
                    this.UpdateUI();

                    innerDispatcherLockEvent.Set();
                  },
                  () => !this.disposed);

                  if (0 == WaitHandle.WaitAny(innerThreadWaitHandles))
                  {
                    return;
                  }
                }
              }
              else
              {
                //The alarm was not present in the EngineZone...
                //Need to search for and include the new alarm in the Active alarms grid...
                var alarmResult = this.eventManagerModule.GetAlarmById(currentElement.AlarmStatus.Id);
                // Blocks this thread on the server lookup. Faults are swallowed here and judged
                // from the task status below.
                try
                {
                  alarmResult.Wait();
                }
                catch (AggregateException)
                {
                }

                // Accepted only when the task completed and the reply reports both that the
                // command was sent and that an answer was received.
                if (alarmResult.Status == TaskStatus.RanToCompletion && alarmResult.Result != null && alarmResult.Result.CommandSent && alarmResult.Result.AnswerReceived)
                {
                  newAlarm = alarmResult.Result.Alarm;

                  if (newAlarm != null && newAlarm.IsActive)
                  {
                    var alreadyAdded = true;
                    // Scans the pending queue for later inactive events for the same alarm. The
                    // upgradeable lock holds off the producer's writes during the scan.
                    this.alarmQueueLock.EnterUpgradeableReadLock();
                    try
                    {
                      var toBeRemovedAlarmStatusChangedArgs = this.toBeProcessedAlarms.Where(al => al.AlarmStatus.Id == newAlarm.Id && !al.AlarmStatus.IsActive).ToList();
                      // True means no later deactivation is pending, so the alarm is inserted.
                      // Example: alarm 42 is fetched while the queue still holds an inactive
                      // status for 42; that entry is dropped and 42 is not added.
                      alreadyAdded = toBeRemovedAlarmStatusChangedArgs.Count == 0;
                      if (toBeRemovedAlarmStatusChangedArgs.Count > 0)
                      {
                        this.alarmQueueLock.EnterWriteLock();
                        try
                        {
                          toBeRemovedAlarmStatusChangedArgs.ForEach(al =>
                          {
                            this.toBeProcessedAlarms.Remove(al);
                          });

                          // Same rule as the main dequeue: wake is cleared only when the removals
                          // left the queue empty.
                          if (this.toBeProcessedAlarms.Count == 0)
                          {
                            this.alarmQueueThreadWake.Reset();
                          }
                        }
                        finally
                        {
                          this.alarmQueueLock.ExitWriteLock();
                        }
                      }
                    }
                    finally
                    {
                      this.alarmQueueLock.ExitUpgradeableReadLock();
                    }

                    if (alreadyAdded)
                    {
                      var newAlarmVm = new AlarmGridViewItemViewModelLight(this.broker, this.dispatcher, this.clientSdk);
                      newAlarmVm.Initialize(newAlarm);
                      innerDispatcherLockEvent.Reset();
                      this.dispatcher.SafeAccessAsync(() =>
                      {
                        this.Alarms.Insert(0, newAlarmVm);
                        this.UpdateUI();

                        innerDispatcherLockEvent.Set();
                      },
                      () => !this.disposed);

                      if (0 == WaitHandle.WaitAny(innerThreadWaitHandles))
                      {
                        break;
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
    }

    public override void Show()
    {
      base.Show();
      // Reapplies the saved quad mode, not the unsaved SelectedAlarmQuadMode, to the selection
      // when the view is shown.
      this.UpdateSelectedAlarm(SelectedAlarm, Settings.Default.AlarmQuadMode);
      this.UpdateUI();
      // Re-raised so that bindings pick up the selection that may have changed while the view was
      // hidden.
      this.OnPropertyChanged(() => this.SelectedAlarm);
    }

    public override void Hide()
    {
      base.Hide();
      // The quad is cleared whenever the view is hidden, and Show rebuilds it for the selection.
      this.PurgeQuad();
    }

    protected override IEnumerable<IAlarm> getSelectedAlarms()
    {
      if (this.IsMultiAlarmSelectionEnabled)
      {
        // A deferred query: it reflects the checked rows at the time it is enumerated, not when
        // this method returns.
        return this.Alarms.Where(it => it.IsSelected).Select(it => it.Alarm);
      }
      else
      {
        return base.getSelectedAlarms();
      }
    }

    protected bool hasAnySelectedAlarmAlreadyBeenAssigned()
    {
      var hasAnySelectedAlarmAlreadyBeenAssigned = false;
      // In multi-selection mode this is true when no item is null, which includes an empty list.
      // In single mode it needs a SelectedAlarm.
      var isAnyAlarmSelected = IsMultiAlarmSelectionEnabled ? this.Alarms.All(it => it != null) : SelectedAlarm != null;

      if (isAnyAlarmSelected)
      {
        // True if any checked row, or the single selection, has an assignee user. Example: an
        // empty Alarms in multi-selection mode gives All true, then Any false, so the result is
        // false.
        hasAnySelectedAlarmAlreadyBeenAssigned = IsMultiAlarmSelectionEnabled switch
        {
          true => this.Alarms.Where(it => it.IsSelected).Any(alarm => alarm.Alarm?.Assignee?.User != null),
          false => SelectedAlarm.Alarm?.Assignee?.User != null
        };
      }

      return isAnyAlarmSelected && hasAnySelectedAlarmAlreadyBeenAssigned;
    }

    protected bool hasUserAlarmForceAckPrivilege()
    {
      if (IsMultiAlarmSelectionEnabled)
      {
        // Every checked row's module must hold the privilege, and a row without an alarm or module
        // counts as lacking it. With no checked rows All yields true; CanForceAck's count check
        // covers that case.
        return this.Alarms.Where(it => it != null && it.IsSelected).All(alarmItemVM => ((IEventManagerModule)alarmItemVM.Alarm?.Module)?.IsForceAlarmClosurePrivilegeAcquired ?? false);
      }

      var alarm = SelectedAlarm?.Alarm;
      // Single mode: the selected alarm's own module decides.
      return alarm != null && ((IEventManagerModule)alarm.Module).IsForceAlarmClosurePrivilegeAcquired;
    }

    protected bool hasUserAlarmForwardPrivilege()
    {
      if (IsMultiAlarmSelectionEnabled)
      {
        // Same rule as the forced-acknowledge check, using the assign-alarm privilege.
        return this.Alarms.Where(it => it != null && it.IsSelected).All(alarmItemVM => ((IEventManagerModule)alarmItemVM.Alarm?.Module)?.IsAssignAlarmPrivilegeAcquired ?? false);
      }

      var alarm = SelectedAlarm?.Alarm;
      // Single mode: the selected alarm's module holds the assign privilege.
      return alarm != null && ((IEventManagerModule)alarm.Module).IsAssignAlarmPrivilegeAcquired;
    }

    private void updateAfterAlarmSelectionChanged()
    {
      this.dispatcher.SafeAccessAsync(() =>
      {
        // Does nothing in single mode, where SelectedAlarm is set directly by the grid.
        if (IsMultiAlarmSelectionEnabled)
        {
          this.OnPropertyChanged(() => this.SelectedAlarmsCount);
          this.OnPropertyChanged(() => this.IsMoreThanOneAlarmSelected);
          this.UpdateUI();

          var selectedAlarms = this.Alarms.Where(it => it.IsSelected).ToList();
          // SelectedAlarm follows the checked rows only when exactly one is checked. Zero or
          // several checked rows give null.
          if (selectedAlarms.Count == 1)
          {
            this.SelectedAlarm = selectedAlarms.FirstOrDefault();
          }
          else
          {
            this.SelectedAlarm = null;
          }
        }
      },
      () => !this.disposed);
    }

    protected override void Dispose(bool disposing)
    {
      if (!this.disposed)
      {
        if (disposing)
        {
          // The thread is stopped and joined first, so the loop no longer touches the events, the
          // queue or the lock disposed below.
          this.StopAlarmQueueThread();

          if (this.eventManagerModule != null)
          {
            // Unhooked before the events are disposed, so the handler can no longer enqueue into a
            // cleared list.
            this.eventManagerModule.OnAlarmStatusChanged -= this.EventManagerModule_OnAlarmStatusChanged;
            this.eventManagerModule.OnForceAlarmClosurePrivilegeChanged -= this.EventManagerModule_OnForceAlarmClosurePrivilegeChanged;
            this.eventManagerModule.OnAssignAlarmPrivilegeChanged -= this.EventManagerModule_OnAssignAlarmPrivilegeChanged;
          }

          this.alarmQueueThreadStop.Dispose();
          this.alarmQueueThreadWake.Dispose();
          this.toBeProcessedAlarms.Clear();

          this.alarmQueueLock.Dispose();
        }

        // A second Dispose skips this class's cleanup but still calls the base Dispose each time.
        this.disposed = true;
      }

      base.Dispose(disposing);
    }
  }
}
