/*
 * Serves as the shared view-model for the alarm panes: it keeps the observable alarm list, tracks
 * the selected alarm and shows that alarm's cameras and map layers in a recorded-playback grid.
 * Changes to the alarm collection go through UpdateUI, which refreshes counters and selects the
 * first alarm when nothing is selected. Each change of SelectedAlarm runs UpdateSelectedAlarm,
 * which works out the grid layout and tiles on a background task and then swaps in a new QuadView
 * and QuadViewModel on the dispatcher. Connection and availability events from the event manager
 * and directory service modules are marshalled to the dispatcher and re-raise
 * AreNeededModuleAvailable, which also fills CriticalErrorMessage. The disposed flag is checked by
 * every queued callback so that nothing runs after Dispose has unhooked the events and released
 * the grid.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Castle.Core.Internal;
using log4net;
using Spark.Client.Messaging;
using Spark.Client.Presentation.ComponentModel;
using Spark.Client.Sdk;
using Spark.Client.Utils.CommandLineHelpers;
using Spark.DAL;
using Spark.DAL.Properties;
using Spark.DAL.Types;
using Spark.Localization;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.UserControls.Presentation.VideoMaps.Models;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;
using Topics.Radical.Observers;

namespace Spark.Client.Presentation.Alarms
{
    /// <summary>
    /// Reusable ViewModel class for both playback alarms and live alarms.
    /// Common requirements:
    ///  - display list of alarms
    ///  - in quad-view
    ///  - sync'd with selected alarm
    /// </summary>
    public class AbstractAlarmsViewModel : AbstractViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractAlarmsViewModel));

        /// <summary>
        /// Created once in the constructor; used to look up devices and map layers and to read the
        /// current user session for the assignee check.
        /// </summary>
        private readonly IClientSdk clientSdk;
        /// <summary>
        /// Null when the SDK has no active event manager module; the constructor,
        /// AreNeededModuleAvailable and Dispose all allow for that.
        /// </summary>
        private readonly IEventManagerModule eventManagerModule;
        private readonly IDirectoryServiceModule directoryServiceModule;
        private readonly IUserControlResolver userControlResolver;
        private readonly IInitializeParametersResolver initializeParametersResolver;
        private readonly IKeyboard keyboard;
        private readonly IMouse mouse;
        /// <summary>
        /// Set at the end of Dispose; every dispatcher callback and background task in this class
        /// checks it before doing work.
        /// </summary>
        private bool disposed;

        public AbstractAlarmsViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IClientSdkFactory clientSdkFactory,
            IUserControlResolver userControlResolver,
            IInitializeParametersResolver initializeParametersResolver,
            IKeyboard keyboard,
            IMouse mouse,
            ICommonSettingsFactory commonSettingsFactory) :
            base(
            broker,
            dispatcher,
            systemTouchSupported,
            commonSettingsFactory)
        {
            this.clientSdk = clientSdkFactory.Create();

            // The null-conditional leaves both modules null if the factory returned no SDK, so the
            // pane then reports both modules as offline.
            this.eventManagerModule = this.clientSdk?.GetActiveEventManagerModule();
            if (this.eventManagerModule != null)
            {
                // The handlers only queue work on the dispatcher, so these events may arrive on
                // any thread; Dispose removes them again.
                this.eventManagerModule.OnIsConnectedChanged += this.EventManagerModule_OnIsConnectedChanged;
                this.eventManagerModule.OnAvailableStatusChanged += this.EventManagerModule_OnAvailableStatusChanged;
            }

            this.directoryServiceModule = this.clientSdk?.GetActiveDirectoryServiceModule();
            if (this.directoryServiceModule != null)
            {
                this.directoryServiceModule.OnIsConnectedChanged += this.DirectoryServiceModule_OnIsConnectedChanged;
                this.directoryServiceModule.OnAvailableStatusChanged += this.DirectoryServiceModule_OnAvailableStatusChanged;
            }

            this.userControlResolver = userControlResolver;
            this.initializeParametersResolver = initializeParametersResolver;
            this.keyboard = keyboard;
            this.mouse = mouse;

            this.disposed = false;

            this.SetInitialPropertyValue(() => this.Alarms, new ObservableCollection<AlarmGridViewItemViewModelLight>());
            this.SetInitialPropertyValue(() => this.IsOptionsMenuOpen, false);
            this.SetInitialPropertyValue(() => this.IsAlarmGridBusy, false);
            this.SetInitialPropertyValue(() => this.BusyMessage, Strings.LoadingPleaseWait);
            this.SetInitialPropertyValue(() => this.CriticalErrorMessage, string.Empty);

            this.SetInitialPropertyValue(() => this.IsAlarmsQuadViewVisualizationExpanded, false);
            // The initial value is supplied through a factory that returns null, so the pane
            // starts with no alarm selected.
            this.SetInitialPropertyValue(() => this.SelectedAlarm, () => null as AlarmGridViewItemViewModelLight);

            this.SetInitialPropertyValue(() => this.IsQuadViewBusy, false);
            // After this, only the OnIsConnectedChanged handler updates the value;
            // checkIfCanProceedWithActionOnAlarms reads this cached flag rather than asking the
            // module.
            this.SetInitialPropertyValue(() => this.IsEventManagerModuleConnected, this.eventManagerModule != null && this.eventManagerModule.IsConnected);

            this.SetInitialPropertyValue(() => this.IsMultiAlarmSelectionEnabled, false);

            // Replaces the false set a few lines above with the saved setting.
            this.SetInitialPropertyValue(() => this.IsAlarmsQuadViewVisualizationExpanded, Settings.Default.IsAlarmsQuadViewVisualizationExpanded);


            this.SetInitialPropertyValue(() => this.PreAlarmVisualizationTimeRange, Settings.Default.PreAlarmVisualizationTimeRange);
            this.SetInitialPropertyValue(() => this.IsPlaybackAutoplayEnabled, Settings.Default.IsPlaybackAutoplayEnabled);

            // Lists every AlarmQuadMode value so the options menu can offer all of them.
            this.SetInitialPropertyValue(() => this.AlarmQuadModes, Enum.GetValues(typeof(AlarmQuadMode)).Cast<AlarmQuadMode>().ToList());
            this.SetInitialPropertyValue(() => this.SelectedAlarmQuadMode, Settings.Default.AlarmQuadMode);


            this.SetInitialPropertyValue(() => this.IsHidden, false);

            // The resolver calls back with the new view model, which is stored and given the empty
            // 1x1 playback grid, so the pane has a placeholder before any alarm is selected.
            var quadView = this.userControlResolver.GetUserControl<QuadView, QuadViewModel>(vm =>
            {
                this.SetInitialPropertyValue(() => this.QuadViewModel, vm);

                QuadViewModelInitializeParameters initializeParameters =
                    this.GetEmptyQuadViewModelInitializeParameters();

                vm.Initialize(initializeParameters);
            });
            this.SetInitialPropertyValue(() => this.QuadView, quadView);

            // Moves the CollectionChanged handler from the old list to the new one, so only the
            // current list drives UpdateUI.
            this.GetPropertyMetadata(() => this.Alarms).OnChanged(pvc =>
            {
                if (pvc.OldValue != null)
                {
                    pvc.OldValue.CollectionChanged -= this.Alarms_OnCollectionChanged;
                }

                if (pvc.NewValue != null)
                {
                    pvc.NewValue.CollectionChanged += this.Alarms_OnCollectionChanged;

                    this.UpdateUI();
                }
            });

            this.GetPropertyMetadata(() => this.IsAlarmsQuadViewVisualizationExpanded).OnChanged(pvc =>
            {
                this.OnPropertyChanged(() => this.CanSaveOptions);
            });

            // Each new selection rebuilds the grid. The layout mode is read from the saved
            // settings, not from SelectedAlarmQuadMode.
            GetPropertyMetadata(() => this.SelectedAlarm).OnChanged(pvc =>
            {
                UpdateSelectedAlarm(pvc.NewValue, Settings.Default.AlarmQuadMode);
            });

            // Keeps the cancel command in step with the save command, since the two are enabled
            // together.
            PropertyObserver.For(this).Observe(m => m.CanSaveOptions).Changed += (m, p) =>
            {
                this.OnPropertyChanged(() => this.CanCancelOptions);
            };

            // After a culture change, the mode list is re-raised and the selection is moved to
            // another mode and back. This makes bindings see a real change on
            // SelectedAlarmQuadMode and redraw its text, while the final value stays the same.
            PropertyObserver.For(this).Observe(m => m.SelectedCulture).Changed += (m, p) =>
            {
                AlarmQuadMode selected = this.SelectedAlarmQuadMode;

                this.OnPropertyChanged(() => this.AlarmQuadModes);

                this.SelectedAlarmQuadMode = this.AlarmQuadModes.FirstOrDefault(qm => qm != selected);

                this.SelectedAlarmQuadMode = selected;
            };


            // Opening or closing any full-screen view closes the options menu.
            this.broker.Subscribe<ActivateFullScreenMediaSourceRequested>(this, InvocationModel.Default, (s, m) =>
            {
                this.IsOptionsMenuOpen = false;
            });

            this.broker.Subscribe<ActivateFullScreenMapViewRequested>(this, InvocationModel.Default, (s, m) =>
            {
                this.IsOptionsMenuOpen = false;
            });

            this.broker.Subscribe<CloseFullScreenRequested>(this, InvocationModel.Default, (s, m) =>
            {
                this.IsOptionsMenuOpen = false;
            });
        }

        #region Properties

        public ObservableCollection<AlarmGridViewItemViewModelLight> Alarms
        {
            get { return this.GetPropertyValue(() => this.Alarms); }
            protected set { this.SetPropertyValue(() => this.Alarms, value); }
        }

        /// <summary>
        /// Cast to uint for binding; Count is never negative, so the cast keeps its value.
        /// </summary>
        public uint AlarmsCount
        {
            get { return (uint)this.Alarms.Count; }
        }

        public uint SelectedAlarmsCount
        {
            get { return (uint)this.Alarms.Count(it => it.IsSelected); }
        }


        public bool IsOptionsMenuOpen
        {
            get { return this.GetPropertyValue(() => this.IsOptionsMenuOpen); }
            set { this.SetPropertyValue(() => this.IsOptionsMenuOpen, value); }
        }

        public bool IsAlarmGridBusy
        {
            get { return this.GetPropertyValue(() => this.IsAlarmGridBusy); }
            protected set { this.SetPropertyValue(() => this.IsAlarmGridBusy, value); }
        }

        public string BusyMessage
        {
            get { return this.GetPropertyValue(() => this.BusyMessage); }
            protected set { this.SetPropertyValue(() => this.BusyMessage, value); }
        }

        public string CriticalErrorMessage
        {
            get { return this.GetPropertyValue(() => this.CriticalErrorMessage); }
            protected set { this.SetPropertyValue(() => this.CriticalErrorMessage, value); }
        }

        public bool IsAlarmsQuadViewVisualizationExpanded
        {
            get { return this.GetPropertyValue(() => this.IsAlarmsQuadViewVisualizationExpanded); }
            set { this.SetPropertyValue(() => this.IsAlarmsQuadViewVisualizationExpanded, value); }
        }

        public AlarmGridViewItemViewModelLight SelectedAlarm
        {
            get { return this.GetPropertyValue(() => this.SelectedAlarm); }
            set { this.SetPropertyValue(() => this.SelectedAlarm, value); }
        }

        public QuadView QuadView
        {
            get { return this.GetPropertyValue(() => this.QuadView); }
            protected set { this.SetPropertyValue(() => this.QuadView, value); }
        }

        public QuadViewModel QuadViewModel
        {
            get { return this.GetPropertyValue(() => this.QuadViewModel); }
            protected set { this.SetPropertyValue(() => this.QuadViewModel, value); }
        }

        public bool IsQuadViewBusy
        {
            get { return this.GetPropertyValue(() => this.IsQuadViewBusy); }
            set { this.SetPropertyValue(() => this.IsQuadViewBusy, value); }
        }

        public bool IsEventManagerModuleConnected
        {
            get { return this.GetPropertyValue(() => this.IsEventManagerModuleConnected); }
            set { this.SetPropertyValue(() => this.IsEventManagerModuleConnected, value); }
        }

        public TimeZoneInfo TimeZoneInfo
        {
            get { return TimeZoneInfo.Local; }
        }

        public bool IsMultiAlarmSelectionEnabled
        {
            get { return this.GetPropertyValue(() => this.IsMultiAlarmSelectionEnabled); }
            set { this.SetPropertyValue(() => this.IsMultiAlarmSelectionEnabled, value); }
        }

        /// <summary>
        /// Always false in single-selection mode, whatever the IsSelected flags of the items say.
        /// </summary>
        public bool IsMoreThanOneAlarmSelected
        {
            get
            {
                if (this.IsMultiAlarmSelectionEnabled)
                {
                    return this.Alarms.Count(it => it.IsSelected) > 1;
                }

                return false;
            }
        }

        /// <summary>
        /// Reading this getter also has a side effect: it writes CriticalErrorMessage whenever a
        /// module is missing, disconnected or unavailable. The event handlers rely on that by
        /// raising a change for this property.
        /// </summary>
        public bool AreNeededModuleAvailable
        {
            get
            {
                bool areCheckedModulesAvailable = true;
                string criticalErrorMessage = string.Empty;
                if (this.eventManagerModule == null || !this.eventManagerModule.IsConnected || !this.eventManagerModule.IsAvailable)
                {
                    var nodeName = this.eventManagerModule?.Node.Name ?? Strings.Unknown;
                    var nodeAddress = this.eventManagerModule?.Node.Address ?? Strings.Unknown;

                    // Each failing module appends its own line, prefixed with a newline. For
                    // example, with both modules offline the message holds two lines, the first
                    // one empty.
                    criticalErrorMessage += $"\n{Strings.EventManagerModuleOffline} ({nodeName} - {nodeAddress})";
                    areCheckedModulesAvailable = false;
                }

                if (this.directoryServiceModule == null || !this.directoryServiceModule.IsConnected || !this.directoryServiceModule.IsAvailable)
                {
                    var nodeName = this.directoryServiceModule?.Node.Name ?? Strings.Unknown;
                    var nodeAddress = this.directoryServiceModule?.Node.Address ?? Strings.Unknown;

                    criticalErrorMessage += $"\n{string.Format(Strings.DeviceNodeNotConnected, nodeName, nodeAddress)}";
                    areCheckedModulesAvailable = false;
                }

                // CriticalErrorMessage is only written when a check fails; a successful check
                // leaves the earlier text in place.
                if (!areCheckedModulesAvailable)
                {
                    this.CriticalErrorMessage = criticalErrorMessage;
                }

                return areCheckedModulesAvailable;
            }
        }

        public uint PreAlarmVisualizationTimeRange
        {
            get { return this.GetPropertyValue(() => this.PreAlarmVisualizationTimeRange); }
            set { this.SetPropertyValue(() => this.PreAlarmVisualizationTimeRange, value); }
        }

        public bool IsPlaybackAutoplayEnabled
        {
            get { return this.GetPropertyValue(() => this.IsPlaybackAutoplayEnabled); }
            set { this.SetPropertyValue(() => this.IsPlaybackAutoplayEnabled, value); }
        }

        public List<AlarmQuadMode> AlarmQuadModes
        {
            get { return this.GetPropertyValue(() => this.AlarmQuadModes); }
            set { this.SetPropertyValue(() => this.AlarmQuadModes, value); }
        }

        public AlarmQuadMode SelectedAlarmQuadMode
        {
            get { return this.GetPropertyValue(() => this.SelectedAlarmQuadMode); }
            set { this.SetPropertyValue(() => this.SelectedAlarmQuadMode, value); }
        }

        /// <summary>
        /// Any alarm resource whose Name contains this text still gets a camera tile. It is left
        /// out only when map layers are ranked for trimming in UpdateSelectedAlarm.
        /// </summary>
        private readonly string ALARM_FILTER_PREFIX_CIAS = "CIAS";

        public IKeyboard Keyboard
        {
            get { return this.keyboard; }
        }

        public IMouse Mouse
        {
            get { return this.mouse; }
        }


        /// <summary>
        /// Indicate whether the pane is hidden.
        /// </summary>
        public bool IsHidden
        {
            get { return this.GetPropertyValue(() => this.IsHidden); }
            protected set { this.SetPropertyValue(() => this.IsHidden, value); }
        }

        #endregion

        #region Events and listeners

        /// <summary>
        /// Every add, remove, move or reset of the alarm list goes through UpdateUI.
        /// </summary>
        private void Alarms_OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.UpdateUI();
        }

        /// <summary>
        /// Queued on the dispatcher and skipped once disposed. It refreshes the count and the log
        /// command, and in single-selection mode it auto-selects the first alarm, or null if the
        /// list is empty.
        /// </summary>
        protected virtual void UpdateUI(bool doNotTriggerSelectedAlarmChange = false)
        {
            this.dispatcher.SafeAccessAsync(
                () =>
                {
                    this.OnPropertyChanged(() => this.AlarmsCount);
                    this.OnPropertyChanged(() => this.CanLog);

                    if (!IsMultiAlarmSelectionEnabled && this.SelectedAlarm == null)
                    {
                        // With the flag set, the first alarm is stored with change notification
                        // suspended, so this auto-selection does not start another
                        // UpdateSelectedAlarm round. The empty-selection branch of
                        // UpdateSelectedAlarm passes true for this reason.
                        if (doNotTriggerSelectedAlarmChange)
                        {
                            this.SetPropertyValueNotificationSuspended(() => this.SelectedAlarm, this.Alarms.FirstOrDefault());
                        }
                        else
                        {
                            this.SelectedAlarm = this.Alarms.FirstOrDefault();
                        }
                    }
                },
                () => !this.disposed);
        }

        /// <summary>
        /// Moves only the given item to its place in priority-then-trigger-time order. The list
        /// ends up fully sorted only if the other items were already in that order.
        /// </summary>
        private void SortChildren(AlarmGridViewItemViewModelLight item)
        {
            if (Alarms != null && Alarms.Count > 1 && item != null)
            {
                int i = Alarms.IndexOf(item);
                // Example: for priorities [1, 3, 2], when item 2 is passed, i is 2 and j is 1, so
                // Move(2, 1) gives [1, 2, 3].
                int j =
                    Alarms
                    .OrderBy(it => it.Priority)
                    .ThenBy(it => it.TriggerTime)
                    .ToList()
                    .IndexOf(item);

                if (i != j)
                {
                    Alarms.Move(i, j);
                }
            }
        }

        /// <summary>
        /// Updates the cached connection flag and re-raises AreNeededModuleAvailable, so the UI
        /// reads it again and the error message is refreshed.
        /// </summary>
        protected virtual void EventManagerModule_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(
                () =>
                {
                    this.IsEventManagerModuleConnected = e.Entity.IsConnected;
                    this.OnPropertyChanged(() => this.AreNeededModuleAvailable);
                },
                () => !this.disposed);
        }

        /// <summary>
        /// Availability changes carry no value of their own here; re-raising the property makes the
        /// getter check the module state again.
        /// </summary>
        protected virtual void EventManagerModule_OnAvailableStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(
                () =>
                {
                    this.OnPropertyChanged(() => this.AreNeededModuleAvailable);
                },
                () => !this.disposed);
        }

        /// <summary>
        /// The directory service module has no cached flag; only the availability check is
        /// refreshed.
        /// </summary>
        private void DirectoryServiceModule_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(
                () =>
                {
                    this.OnPropertyChanged(() => this.AreNeededModuleAvailable);
                },
                () => !this.disposed);
        }

        private void DirectoryServiceModule_OnAvailableStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(
                () =>
                {
                    this.OnPropertyChanged(() => this.AreNeededModuleAvailable);
                },
                () => !this.disposed);
        }


        #endregion

        #region Commands

        /// <summary>
        /// Gets a value indicating whether can show AbstractViewModel.
        /// </summary>        
        public virtual bool CanShow
        {
            // CanShow and CanHide never both return true, and both return false once disposed.
            get { return !disposed && this.IsHidden; }
        }

        /// <summary>
        /// Shows the pane.
        /// </summary>        
        public virtual void Show()
        {
            // Only clears the flag. Because UpdateSelectedAlarm ignores selections made while
            // hidden, the grid is rebuilt on the next selection change.
            this.IsHidden = false;
        }

        /// <summary>
        /// Gets a value indicating whether can hide pane.
        /// </summary>        
        public virtual bool CanHide
        {
            get { return !disposed && !this.IsHidden; }
        }

        /// <summary>
        /// Hides the pane.
        /// </summary>        
        public virtual void Hide()
        {
            this.IsHidden = true;
        }

        /// <summary>
        /// Stops the playback of the <see cref="QuadViewModel"/> and frees the resources in use by disposing the previous instance and creating new instance.
        /// </summary>
        public void PurgeQuad()
        {
            // The old view model is disposed and its view released before a new pair is resolved.
            // The new one gets the empty 1x1 grid, so any playback stops.
            if (this.QuadViewModel != null)
            {
                this.QuadViewModel.Dispose();
            }

            if (this.QuadView != null)
            {
                this.userControlResolver.Release(this.QuadView);
            }

            var quadView = this.userControlResolver.GetUserControl<QuadView, QuadViewModel>(vm =>
            {
                this.QuadViewModel = vm;

                QuadViewModelInitializeParameters initParams = this.GetEmptyQuadViewModelInitializeParameters();

                vm.Initialize(initParams);
            });

            this.QuadView = quadView;
        }

        public bool CanOpenOptionsMenu
        {
            get { return true; }
        }

        public void OpenOptionsMenu()
        {
            // Acts as a toggle: calling it while the menu is open closes it.
            this.IsOptionsMenuOpen = !this.IsOptionsMenuOpen;
        }

        protected virtual IEnumerable<IAlarm> getSelectedAlarms()
        {
            // Reads SelectedAlarm.Alarm, so SelectedAlarm must not be null when this base version
            // runs.
            return new List<IAlarm>() { this.SelectedAlarm.Alarm };
        }

        public virtual bool CanLog
        {
            // Enabled only when areMinimumRequirementsForActionsSatisfied holds, which checks both
            // selection and assignee.
            get { return this.areMinimumRequirementsForActionsSatisfied(); }
        }

        public void Log()
        {
            // When the event manager module is offline, the check shows an error box and nothing
            // is broadcast.
            if (this.checkIfCanProceedWithActionOnAlarms())
            {
                // Only the first selected alarm is sent, even when several are selected.
                IAlarm selectedAlarm = getSelectedAlarms().FirstOrDefault();
                if (selectedAlarm != null)
                {
                    // open the alarm log
                    this.broker.Broadcast(this, new OpenAlarmLogViewRequested(selectedAlarm));
                }
            }
        }

        /// <summary>
        /// Auto-properties with no setter, so the base value is always false; the constructor's
        /// observers still raise change notifications for them.
        /// </summary>
        public virtual bool CanSaveOptions { get; }

        public virtual void SaveOptions()
        {
        }

        public virtual bool CanCancelOptions { get; }

        public virtual void CancelOptions()
        {
        }
        #endregion

        #region Methods

        protected bool areMinimumRequirementsForActionsSatisfied()
        {
            // Starts from true for both flags, so each path only has to find a reason to refuse.
            bool iAmTheAssigneeOrNoOneIs = true;
            bool result = true;

            if (IsMultiAlarmSelectionEnabled)
            {
                // In multi-selection mode an empty selection still passes. Every selected alarm
                // that has an assignee must be assigned to the current user. For example, one
                // unassigned alarm plus one assigned to another user gives false.
                this.Alarms
                    .Where(it => it != null && it.IsSelected)
                    .ForEach(alarm =>
                    {
                        if (alarm.Alarm?.Assignee?.User != null)
                        {
                            iAmTheAssigneeOrNoOneIs = iAmTheAssigneeOrNoOneIs && alarm.Alarm.Assignee.User.Uid == clientSdk.GetCurrentUserSession()?.User?.Uid;
                        }
                    });
            }
            else
            {
                // In single-selection mode an alarm must be selected, and if it has an assignee,
                // that assignee must be the current user.
                result = this.SelectedAlarm != null;
                if (result)
                {
                    if (this.SelectedAlarm.Alarm?.Assignee?.User != null)
                    {
                        iAmTheAssigneeOrNoOneIs = this.SelectedAlarm.Alarm.Assignee.User.Uid == clientSdk.GetCurrentUserSession()?.User?.Uid;
                    }
                }
            }

            return result && iAmTheAssigneeOrNoOneIs;
        }

        protected bool checkIfCanProceedWithActionOnAlarms()
        {
            // Uses the cached flag, so the directory service module is not checked here.
            if (!this.IsEventManagerModuleConnected)
            {
                var showMessageBox = new ShowMetroMessageBoxInsideWindow(Strings.EventManagerModuleOffline, Strings.Error, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error);
                this.broker.Broadcast(this, showMessageBox);
            }

            return this.IsEventManagerModuleConnected;
        }

        protected void UpdateSelectedAlarm(AlarmGridViewItemViewModelLight alarmGridViewItemVM, AlarmQuadMode alarmQuadMode)
        {
            // Selections made while the pane is hidden are ignored entirely, and the busy flag is
            // not touched.
            if (this.IsHidden)
            {
                return;
            }

            // Set on the calling thread; only the dispatcher callback at the end of either branch
            // clears it.
            this.IsQuadViewBusy = true;
            if (alarmGridViewItemVM != null)
            {
                // Resolving devices and map layers runs on a thread-pool task. UI objects are only
                // touched later, inside the dispatcher callback.
                Task.Factory.StartNew(() =>
                {
                    if (this.disposed)
                    {
                        return;
                    }

                    QuadViewModelInitializeParameters initializeParameters;

                    IAlarm alarm = alarmGridViewItemVM.Alarm;

                    var alarmResources = alarm.Resources.ToList();
                    if (alarmResources.Any())
                    {
                        // Each resource is refreshed from the first video input of the device with
                        // the same Uid. First throws on a device with no video inputs; that case
                        // is caught, logged, and the resource is left unchanged.
                        alarmResources.ForEach(resource =>
                        {
                            IDevice srcVideoinput = this.clientSdk.GetResource<IDevice>(resource.Uid);

                            try
                            {
                                var vi = srcVideoinput?.VideoInputs.First();
                                if (vi != null)
                                {
                                    resource.updateWithResource(vi);
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Error("An error occured while updating resources of selected alarm", ex);
                            }
                        });

                        // The map layers are chosen by GetMapLayersOfAlarm before the layout is
                        // computed, because their number feeds the tile count.
                        List<IMapLayer> mapLayers = this.GetMapLayersOfAlarm(alarm).ToList();

                        // Used only to rank map layers when they have to be trimmed; every
                        // resource still gets a camera tile below.
                        List<IAlarmResource> alarmShownResources =
                            alarmResources
                                .Where(it => !it.Name.Contains(ALARM_FILTER_PREFIX_CIAS)).ToList();

                        int mapLayersCount = mapLayers.Count();
                        int tilesCount = alarmResources.Count;
                        // In CamerasAlternating live mode each camera takes two tiles, so the
                        // camera tile count doubles.
                        if (this is AlarmsLiveViewModel && alarmQuadMode == AlarmQuadMode.CamerasAlternating)
                        {
                            tilesCount += alarmResources.Count;
                        }

                        int count = mapLayersCount + tilesCount;

                        // Over nine tiles, maps are cut back while all camera tiles are kept.
                        // Example: 7 cameras and 5 maps give count 12; 7 + 1 = 8 is not a square,
                        // so the limit is (2 + 1)^2 = 9, leaving 2 maps. With 8 cameras, 8 + 1 = 9
                        // is a square, so count becomes 9 with one map. Count never drops below
                        // tilesCount here.
                        if (count > 9)
                        {
                            int tilesCountPlusMapsTile = tilesCount + 1;
                            double sr = Math.Sqrt(tilesCountPlusMapsTile);
                            if (sr - (int)sr == 0)
                            {
                                count = tilesCountPlusMapsTile;
                            }
                            else
                            {
                                int computedcount = (int)Math.Pow((int)sr + 1, 2);
                                if (count > computedcount)
                                {
                                    count = computedcount;
                                }
                            }
                        }

                        // Rows and columns start at floor(sqrt(count)). A non-square count adds a
                        // column, and a row as well when count exceeds s*s + s. Example: 5 gives
                        // 2x3, 7 gives 3x3, and 13 gives 4x4.
                        int tilesMapSqrt = (int)Math.Floor(Math.Sqrt(count));
                        var rows = (ushort)tilesMapSqrt;
                        ushort columns = rows;

                        if (count != Math.Pow(tilesMapSqrt, 2))
                        {
                            columns++;
                            var r = Math.Pow(tilesMapSqrt, 2) + tilesMapSqrt;
                            if (count > r)
                            {
                                rows++;
                            }
                        }

                        // A fresh parameter object from the resolver, filled in below.
                        initializeParameters = this.initializeParametersResolver.GetInitializeParameters<QuadViewModelInitializeParameters>();

                        PopupQuad q = new PopupQuad
                        {
                            Rows = rows,
                            Columns = columns,
                            Uid = this.QuadContainerId
                        };

                        // Whatever the layout leaves after the camera tiles goes to maps. It
                        // equals the number of map layers unless the over-nine rule trimmed it.
                        int numberOfMaps = count - tilesCount;

                        IEnumerable<IMapLayer> mapLayersEnum = mapLayers;
                        if (numberOfMaps != mapLayers.Count())
                        {
                            // Maps are ordered by how many of the alarm's shown cameras they
                            // contain, descending, and the first numberOfMaps are kept.
                            mapLayersEnum =
                                mapLayers.OrderByDescending(it => it.VideoCams.Count(videocam => alarmShownResources.Any(res => res.Uid == videocam.SourceID))).Take(numberOfMaps);
                        }

                        var mapLayersList = mapLayersEnum.ToList();
                        ushort i;
                        // Map tiles take the first indices, and i ends as the first free index for
                        // camera tiles.
                        for (i = 0; i < mapLayersList.Count; i++)
                        {
                            q.CreateTile(i, mapLayersList[i].Uid);
                        }

                        initializeParameters.Quad = q;
                        // Only live panes apply the chosen alarm mode; history panes always play
                        // back.
                        initializeParameters.QuadMode = this is AlarmsLiveViewModel ? alarmQuadMode.ToQuadMode() : QuadMode.Playback;

                        ushort j = 0;
                        // j walks the resources once each, while k walks tiles. In
                        // CamerasAlternating, k also steps inside the body. Example: one map and
                        // cameras A and B give tile 0 as the map, tiles 1 and 2 as A in Cameras
                        // then FisheyeCamerasOnly, and tiles 3 and 4 as B, in a 2x3 grid.
                        for (ushort k = i; k < i + tilesCount; k++)
                        {
                            q.CreateTile(k, alarmResources[j].Uid);

                            if (this is AlarmsLiveViewModel)
                            {
                                if (alarmQuadMode == AlarmQuadMode.CamerasAlternating)
                                {
                                    initializeParameters.QuadTileModes[k] = TileMode.Cameras;
                                    k++;
                                    q.CreateTile(k, alarmResources[j].Uid);
                                    initializeParameters.QuadTileModes[k] = TileMode.FisheyeCamerasOnly;
                                }
                                else if (alarmQuadMode == AlarmQuadMode.CamerasAndMapsAlternating)
                                {
                                    initializeParameters.QuadTileModes[k] = TileMode.FisheyeCamerasOnly;
                                }
                                else
                                {
                                    initializeParameters.QuadTileModes[k] = TileMode.Cameras;
                                }

                                // Live panes follow the autoplay option; playback panes always
                                // autoplay.
                                initializeParameters.ShouldAutoplay = this.IsPlaybackAutoplayEnabled;
                            }
                            else
                            {
                                initializeParameters.ShouldAutoplay = true;
                            }


                            j++;
                        }

                        initializeParameters.PlaybackOnly = true;
                        // Playback starts the saved number of seconds before the alarm was
                        // signalled. For example, a setting of 30 starts 30 seconds early. The
                        // value comes from Settings, not from the PreAlarmVisualizationTimeRange
                        // property.
                        initializeParameters.StartTimeUTC = alarm.SignaledTime.Subtract(TimeSpan.FromSeconds(Settings.Default.PreAlarmVisualizationTimeRange));
                        initializeParameters.IsDragAndDropEnabled = false;
                        initializeParameters.AreAnalyticsEnabled = Settings.Default.AreAnalyticsEnabled;

                        // In export-player boot mode, alarms, stream-type info and manual
                        // recording are turned off in the grid.
                        bool exportPlayerBootMode = BootConfiguration.BootMode == ApplicationBootMode.ExportPlayer;

                        initializeParameters.AreAlarmsSupported = !exportPlayerBootMode;
                        initializeParameters.IsShowStreamTypeInfoWithRecordingButton = !exportPlayerBootMode;
                        initializeParameters.IsManualRecordingSupported = !exportPlayerBootMode;
                    }
                    else
                    {
                        // An alarm with no resources gets the same empty 1x1 grid as no selection.
                        initializeParameters = this.GetEmptyQuadViewModelInitializeParameters();
                    }
                    // The view swap happens on the dispatcher and is skipped if the pane was
                    // disposed while the task ran.
                    this.dispatcher.SafeAccessAsync(() =>
                            {
                                var quadView = this.userControlResolver.GetUserControl<QuadView, QuadViewModel>(
                                    vm =>
                                    {
                                        // The old view model is disposed before the new one takes
                                        // its place and receives the parameters and the alarm's
                                        // resources.
                                        if (this.QuadViewModel != null)
                                        {
                                            this.QuadViewModel.Dispose();

                                            this.QuadViewModel = vm;

                                            this.QuadViewModel.Initialize(initializeParameters, alarmGridViewItemVM.Alarm?.Resources);
                                        }
                                    });

                                // The old view is released only after the new one has been
                                // resolved, so the pane always has a view to bind to.
                                if (this.QuadView != null)
                                {
                                    this.userControlResolver.Release(this.QuadView);
                                }
                                this.QuadView = quadView;

                                // Refreshes the counters and the log command for the new selection
                                // before the busy indicator is cleared.
                                this.UpdateUI();
                                this.IsQuadViewBusy = false;
                            },
                    () => !this.disposed);
                });
            }
            else
            {
                // With no selection, the grid is reset to the empty 1x1 layout through the same
                // background-then-dispatcher path.
                Task.Factory.StartNew(() =>
                {
                    if (this.disposed)
                    {
                        return;
                    }

                    QuadViewModelInitializeParameters initializeParameters =
                        this.GetEmptyQuadViewModelInitializeParameters();

                    this.dispatcher.SafeAccessAsync(() =>
                        {
                            var quadView = this.userControlResolver.GetUserControl<QuadView, QuadViewModel>(
                                vm =>
                                {
                                    if (this.QuadViewModel != null)
                                    {
                                        this.QuadViewModel.Dispose();

                                        this.QuadViewModel = vm;

                                        this.QuadViewModel.Initialize(initializeParameters);
                                    }
                                });

                            if (this.QuadView != null)
                            {
                                this.userControlResolver.Release(this.QuadView);
                            }
                            this.QuadView = quadView;

                            // Passing true stops auto-selecting the first alarm from triggering
                            // another grid rebuild.
                            this.UpdateUI(true);
                            this.IsQuadViewBusy = false;
                        },
                        () => !this.disposed);
                });
            }
        }

        /// <summary>
        /// Returns a set, so a map layer is never listed twice. An alarm with no resources, or a
        /// system with no map layers, yields an empty set.
        /// </summary>
        private IEnumerable<IMapLayer> GetMapLayersOfAlarm(IAlarm alarm)
        {
            List<IAlarmResource> alarmResources = alarm.Resources.ToList();

            HashSet<IMapLayer> alarmMapLayers = new HashSet<IMapLayer>();
            if (alarmResources.Any())
            {
                var mapLayers = this.clientSdk?.GetResources<IMapLayer>().ToList();

                if (mapLayers != null && mapLayers.Any())
                {
                    // If one map layer shows every camera of the alarm, that single layer is the
                    // whole result.
                    var commonMapLayer =
                        mapLayers.FirstOrDefault(
                                    mapLayer => alarm.Resources.All(
                                            resource => mapLayer.VideoCams.Any(videocam => videocam.SourceID == resource.Uid)));

                    if (commonMapLayer != null)
                    {
                        alarmMapLayers.Add(commonMapLayer);
                    }
                    else
                    {
                        // Otherwise each camera's list of candidate maps is collected; cameras
                        // shown on no map are dropped, since no map could cover them.
                        List<IEnumerable<IMapLayer>> mapLayersGroupedByVideoinput = new List<IEnumerable<IMapLayer>>();

                        alarmResources.ForEach(currentVideoinput =>
                        {
                            var mapLayersEnum =
                                mapLayers.Where(
                                    mapLayer => mapLayer.VideoCams.Any(videocam => videocam.SourceID == currentVideoinput.Uid));

                            var mapLayersCurrentRes = mapLayersEnum.ToList();
                            if (mapLayersCurrentRes.Any())
                            {
                                mapLayersGroupedByVideoinput.Add(mapLayersCurrentRes);
                            }
                        });

                        // A greedy cover. Cameras with a single candidate map force that map;
                        // then, while cameras are still uncovered, the unpicked map showing the
                        // most alarm cameras is added. Example: map1 shows A and B, map2 shows C,
                        // and map3 shows B; A and C force map1 and map2, which also cover B, so
                        // map3 is never added.
                        while (mapLayersGroupedByVideoinput.Any())
                        {
                            var layerGroupedByVIs = mapLayersGroupedByVideoinput.Where(it => it.Count() == 1).ToList();
                            layerGroupedByVIs.ForEach(it =>
                            {
                                var mLayer = it?.FirstOrDefault();
                                if (mLayer != null)
                                {
                                    alarmMapLayers.Add(mLayer);
                                }
                            });

                            // The extra greedy pick is skipped once as many maps are chosen as the
                            // smaller of the map count and the camera count and every camera is covered.
                            if (alarmMapLayers.Count != Math.Min(mapLayers.Count, alarmResources.Count)
                                || mapLayersGroupedByVideoinput.Any(it => !alarmMapLayers.Intersect(it).Any()))
                            {
                                mapLayersGroupedByVideoinput.RemoveAll(it => alarmMapLayers.Intersect(it).Any());
                                if (mapLayersGroupedByVideoinput.Any())
                                {
                                    // For each unpicked map, counts how many alarm cameras it
                                    // shows, whether already covered or not.
                                    Dictionary<IMapLayer, int> mapLayersContaingCurrentVideoSources =
                                        mapLayers
                                            .Except(alarmMapLayers)
                                            .ToDictionary(mapLayer => mapLayer, mapLayer => alarmResources.Count(it => mapLayer.VideoCams.Any(videocam => videocam.SourceID == it.Uid)));

                                    Dictionary<IMapLayer, int> toMapLayersContaingCurrentVideoSources
                                        = mapLayersContaingCurrentVideoSources
                                            .Where(it => !alarmMapLayers.Contains(it.Key))
                                            .ToDictionary(it => it.Key, it => it.Value);

                                    if (toMapLayersContaingCurrentVideoSources.Any())
                                    {
                                        var maxContainedVideoinput = toMapLayersContaingCurrentVideoSources.Values.Max();
                                        var currentMapLayerContainingMaxVIs =
                                            mapLayersContaingCurrentVideoSources
                                                .FirstOrDefault(it => it.Value == maxContainedVideoinput);

                                        // The default pair has a null key; this keeps a missing
                                        // match from adding null to the result.
                                        if (!currentMapLayerContainingMaxVIs.Equals(default(KeyValuePair<IMapLayer, int>)))
                                        {
                                            alarmMapLayers.Add(currentMapLayerContainingMaxVIs.Key);
                                        }
                                    }
                                }
                            }

                            // Drops every camera group already covered by a chosen map; the loop
                            // ends when none remain.
                            mapLayersGroupedByVideoinput.RemoveAll(it => alarmMapLayers.Intersect(it).Any());
                        }
                    }
                }
            }

            return alarmMapLayers;
        }

        /// <summary>
        /// Builds the placeholder grid used at start-up, by PurgeQuad, and whenever there is no
        /// alarm or the alarm has no resources.
        /// </summary>
        private QuadViewModelInitializeParameters GetEmptyQuadViewModelInitializeParameters()
        {
            QuadViewModelInitializeParameters initializeParameters =
                this.initializeParametersResolver.GetInitializeParameters<QuadViewModelInitializeParameters>();

            // A single tile bound to Guid.Empty, so no camera or map is loaded.
            PopupQuad emptyQuad = new PopupQuad { Rows = 1, Columns = 1 };
            emptyQuad.CreateTile(0, Guid.Empty);

            initializeParameters.Quad = emptyQuad;
            initializeParameters.QuadMode = QuadMode.Normal;
            initializeParameters.PlaybackOnly = true;
            initializeParameters.IsDragAndDropEnabled = false;
            initializeParameters.AreAnalyticsEnabled = Settings.Default.AreAnalyticsEnabled;

            bool exportPlayerBootMode = BootConfiguration.BootMode == ApplicationBootMode.ExportPlayer;

            initializeParameters.AreAlarmsSupported = !exportPlayerBootMode;
            initializeParameters.IsShowStreamTypeInfoWithRecordingButton = !exportPlayerBootMode;
            initializeParameters.IsManualRecordingSupported = !exportPlayerBootMode;
            return initializeParameters;
        }

        /// <summary>
        /// Each item is disposed before the list is cleared. The Clear raises CollectionChanged, so
        /// UpdateUI runs if the handler is still attached.
        /// </summary>
        protected virtual void ClearAlarms()
        {
            if (this.Alarms != null)
            {
                this.Alarms.ForEach(vm => vm.Dispose());
                this.Alarms.Clear();
            }
        }

        #endregion

        #region IViewModel implementation

        #region IDisposable implementation

        /// <summary>
        /// Only the first call does the cleanup; base.Dispose runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Unhooks the module events first, so no new dispatcher work is queued for
                    // this instance.
                    if (this.eventManagerModule != null)
                    {
                        this.eventManagerModule.OnIsConnectedChanged -= this.EventManagerModule_OnIsConnectedChanged;
                        this.eventManagerModule.OnAvailableStatusChanged -= this.EventManagerModule_OnAvailableStatusChanged;
                    }

                    if (this.directoryServiceModule != null)
                    {
                        this.directoryServiceModule.OnIsConnectedChanged -= this.DirectoryServiceModule_OnIsConnectedChanged;
                        this.directoryServiceModule.OnAvailableStatusChanged -= this.DirectoryServiceModule_OnAvailableStatusChanged;
                    }

                    // Clearing the selection raises its change handler while disposed is still
                    // false, so UpdateSelectedAlarm starts a reset unless the pane is hidden. Its
                    // queued steps check disposed before acting.
                    this.SelectedAlarm = null;
                    // Detached before ClearAlarms, so clearing the list does not queue UpdateUI.
                    this.Alarms.CollectionChanged -= this.Alarms_OnCollectionChanged;

                    this.ClearAlarms();

                    // When a view exists it is handed back to the resolver; otherwise the view
                    // model is disposed directly.
                    if (this.QuadView != null)
                    {
                        this.userControlResolver.Release(this.QuadView);
                    }
                    else
                    {
                        this.QuadViewModel?.Dispose();
                    }

                    this.QuadViewModel = null;

                    // Empties the shared mode list held by this instance.
                    this.AlarmQuadModes.Clear();
                }
                // Set after the cleanup, so any callback that was queued earlier and runs later
                // sees it and does nothing.
                this.disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion

        #endregion
    }
}
