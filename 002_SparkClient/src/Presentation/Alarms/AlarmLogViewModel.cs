/*
 * Shows one alarm in a log dialog: the alarm row, its step rows, its related-device rows and its
 * log entries, each held as child view models in an observable collection. Initialize disposes and
 * clears whatever an earlier call built, then fills the first three collections at once from the
 * alarm. If the alarm's module is an event manager, it starts an asynchronous log query and sets
 * IsBusy until an answer arrives. The query's continuation hands its results to the dispatcher
 * with a predicate on the shared disposed flag. Dispose clears the collections and sets them to
 * null.
 */
namespace Spark.Client.Presentation.Alarms
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Windows.Presentation.Messaging;
    using Sdk;
    using Spark.UserControls;
    using Spark.UserControls.Messaging;
    using Sdk.Extensions;
    using Spark.DAL;
    using ComponentModel;
    using Spark.Localization;
    using Spark.Utils;
    using Spark.Utils.MVVM;
    using Spark.Utils.Services;

    internal class AlarmLogViewModel : AbstractViewModel
    {
        /// <summary>
        /// Builds each child view model and runs the given callback on it to initialize it.
        /// </summary>
        private readonly IViewModelResolver viewModelResolver;
        /// <summary>
        /// Set only at the end of Dispose; the predicates passed with dispatcher callbacks read it,
        /// so a query answer that arrives after disposal can be told apart.
        /// </summary>
        private bool disposed;
        private readonly ICommonSettingsFactory commonSettingsFactory;
        /// <summary>
        /// Created once in the constructor and handed to every log entry view model built from
        /// query results.
        /// </summary>
        private readonly IClientSdk clientSdk;

        public AlarmLogViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory, IViewModelResolver viewModelResolver, IClientSdkFactory clientSdkFactory)
                                            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;
            this.commonSettingsFactory = commonSettingsFactory;
            this.clientSdk = clientSdkFactory.Create();

            this.disposed = false;

            // All four collections start empty, so the Clear helpers and HasRelatedDevices find a
            // list even before the first Initialize.
            this.SetInitialPropertyValue(() => this.Alarms, () => new ObservableCollection<AlarmGridViewItemViewModel>());
            this.SetInitialPropertyValue(() => this.AlarmSteps, new ObservableCollection<AlarmStepGridViewItemViewModel>());
            this.SetInitialPropertyValue(() => this.RelatedDevices, new ObservableCollection<AlarmRelatedDeviceGridItemViewModel>());
            this.SetInitialPropertyValue(() => this.AlarmLogs, new ObservableCollection<AlarmLogsViewModelLight>());
            this.SetInitialPropertyValue(() => this.IsBusy, false);
            this.SetInitialPropertyValue(() => this.BusyMessage, Strings.LoadingPleaseWait);

            // Keeps ShouldShowSteps in step with the steps; Dispose unsubscribes before it clears
            // the steps.
            this.AlarmSteps.CollectionChanged += this.AlarmSteps_CollectionChanged;
        }

        /// <summary>
        /// Safe to call more than once, because every earlier child is disposed first; a null alarm
        /// leaves all four collections empty and IsBusy unchanged.
        /// </summary>
        public void Initialize(IAlarm alarm)
        {
            this.ClearAlarms();
            this.ClearAlarmSteps();
            this.ClearRelatedDevices();
            this.ClearAlarmLogs();

            if (alarm != null)
            {
                // Alarms holds at most this one item, and it is added before the steps, so the
                // ShouldShowSteps notification raised by each step add already sees the alarm.
                var alarmsVM = this.viewModelResolver.GetViewModel<AlarmGridViewItemViewModel>(vm => vm.Initialize(alarm));
                this.Alarms.Add(alarmsVM);

                // Every Add raises CollectionChanged, so an alarm with 3 steps raises the
                // ShouldShowSteps notification three times.
                alarm.StepsDescription.ForEach(step =>
                    {
                        var alarmStepVM = viewModelResolver.GetViewModel<AlarmStepGridViewItemViewModel>(vm =>  vm.Initialize(step));
                        this.AlarmSteps.Add(alarmStepVM);
                    });

                alarm.Resources.ForEach(resource =>
                                           {
                                               var alarmResourceVM = viewModelResolver.GetViewModel<AlarmRelatedDeviceGridItemViewModel>(vm => vm.Initialize(resource.Resource));
                                               this.RelatedDevices.Add(alarmResourceVM);
                                           });

                // Logs are loaded only for event manager modules; for any other module AlarmLogs
                // stays empty and IsBusy stays false.
                var eventManagerModule = alarm.Module as IEventManagerModule;
                if (eventManagerModule != null)
                {
                    this.IsBusy = true;
                    try
                    {
                        // Asks for the full DateTime range, filtered to this single alarm's Uid,
                        // with a five-minute answer timeout.
                        var parameters = new AlarmsLogQueryRequestParameters
                                             {
                                                 BeginTimeStamp = DateTime.MinValue,
                                                 EndTimeStamp = DateTime.MaxValue,
                                                 Alarms = new System.Collections.Generic.List<Guid>{alarm.Uid},
                                                 AnswerTimeouts = true,
                                                 AnswerTimeout = TimeSpan.FromMinutes(5)
                                             };
                        // The catch below only sees exceptions thrown while the query is being
                        // started; the continuation runs later on its own and lies outside this
                        // try.
                        eventManagerModule.GetAlarmsLog(parameters).ContinueWith(t =>
                                                                    {
                                                                        // Outcomes are checked in order: command not sent,
                                                                        // then no answer received, otherwise success; every
                                                                        // branch clears IsBusy on the dispatcher.
                                                                        if(!t.Result.CommandSent)
                                                                        {
                                                                            // The second lambda returns false once the view
                                                                            // model is disposed.
                                                                            this.dispatcher.SafeAccessAsync(() =>
                                                                                {
                                                                                    this.IsBusy = false;
                                                                                    var message = new ShowMetroMessageBoxInsideWindow(Strings.ErrorWhileExecutingAlarmsQueryCommandNotSent,
                                                                                                                                      Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                                                                                    this.broker.Broadcast(this, message);
                                                                                }, () => !this.disposed);
                                                                        }
                                                                        else if(!t.Result.AnswerReceived)
                                                                        {
                                                                            this.dispatcher.SafeAccessAsync(() =>
                                                                                {
                                                                                    this.IsBusy = false;
                                                                                    var message = new ShowMetroMessageBoxInsideWindow(Strings.ErrorWhileExecutingAlarmsQueryNoAnswerReceived,
                                                                                                                                      Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                                                                                    this.broker.Broadcast(this, message);
                                                                                }, () => !this.disposed);
                                                                        }
                                                                        else
                                                                        {
                                                                            this.dispatcher.SafeAccessAsync(() =>
                                                                                    {
                                                                                        // Entries are collected in a separate list and then
                                                                                        // assigned as one new collection, so the view sees
                                                                                        // one property change instead of one per entry. The
                                                                                        // collection being replaced was already cleared at
                                                                                        // the start of Initialize.
                                                                                        var newAlarmLogs = new System.Collections.Generic.List<AlarmLogsViewModelLight>();
                                                                                        var alarmLogs = t.Result.AlarmLogs;
                                                                                        // A null log list still yields an empty collection
                                                                                        // and clears IsBusy.
                                                                                        if (alarmLogs != null)
                                                                                        {
                                                                                            alarmLogs.ForEach(alarmLog =>
                                                                                                                       {
                                                                                                                            var vm = new AlarmLogsViewModelLight(broker, dispatcher, clientSdk);
                                                                                                                            vm.Initialize(alarmLog, false);
                                                                                                                            newAlarmLogs.Add(vm);
                                                                                                                       });
                                                                                        }

                                                                                        this.AlarmLogs = new ObservableCollection<AlarmLogsViewModelLight>(newAlarmLogs); 
                                                                                        this.IsBusy = false;
                                                                                    }, () => !this.disposed);
                                                                        }
                                                                    });
                    }
                    catch(Exception)
                    {
                        // Runs on the calling thread, so it sets IsBusy and broadcasts directly,
                        // with the same message as the command-not-sent outcome.
                        this.IsBusy = false;
                        var message = new ShowMetroMessageBoxInsideWindow(Strings.ErrorWhileExecutingAlarmsQueryCommandNotSent,
                                                                          Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
                        this.broker.Broadcast(this, message);
                    }                    
                }
            }
        }

        #region Properties

        public ObservableCollection<AlarmGridViewItemViewModel> Alarms
        {
            get { return this.GetPropertyValue(() => this.Alarms); }
            private set { this.SetPropertyValue(() => this.Alarms, value); }
        }

        public ObservableCollection<AlarmStepGridViewItemViewModel> AlarmSteps
        {
            get { return this.GetPropertyValue(() => this.AlarmSteps); }
            private set { this.SetPropertyValue(() => this.AlarmSteps, value); }
        }

        public bool HasSteps
        {
            get { return this.AlarmSteps != null && this.AlarmSteps.Count > 0; }
        }

        /// <summary>
        /// True only when there is at least one step and at least one alarm whose status is not
        /// AlarmsStatusActive. For example, an active alarm with 2 steps gives false; the same
        /// alarm with another status gives true; any alarm with 0 steps gives false.
        /// </summary>
        public bool ShouldShowSteps
        {
            get
            {
                // Both inner checks return false, so a null Alarms after Dispose reads as false
                // rather than throwing.
                if (this.Alarms != null)
                {
                    if (this.HasSteps)
                        return this.Alarms.Any(vm => vm.Status != AlarmStatusType.AlarmsStatusActive);

                    return false;
                }

                return false;
            }
        }

        /// <summary>
        /// Filled from each resource's Resource property in Initialize, one row per resource.
        /// </summary>
        public ObservableCollection<AlarmRelatedDeviceGridItemViewModel> RelatedDevices
        {
            get { return this.GetPropertyValue(() => this.RelatedDevices); }
            private set { this.SetPropertyValue(() => this.RelatedDevices, value); }
        }

        public bool HasRelatedDevices
        {
            // Unlike HasSteps there is no null check, so this reads RelatedDevices as it stands.
            get { return this.RelatedDevices.Any(); }
        }

        public ObservableCollection<AlarmLogsViewModelLight> AlarmLogs
        {
            // Replaced as a whole by the query continuation rather than added to item by item.
            get { return this.GetPropertyValue(() => this.AlarmLogs); }
            private set { this.SetPropertyValue(() => this.AlarmLogs, value); }
        }

        /// <summary>
        /// Set true just before the log query starts and false again by every query outcome,
        /// including the synchronous catch.
        /// </summary>
        public bool IsBusy
        {
            get { return GetPropertyValue(() => IsBusy); }
            private set { SetPropertyValue(() => IsBusy, value); }
        }

        public string BusyMessage
        {
            // Initialized to the localized loading text and never changed in this class.
            get { return GetPropertyValue(() => BusyMessage); }
            private set { SetPropertyValue(() => BusyMessage, value); }
        }

        #endregion

        #region Commands

        public bool CanOk
        {
            // Always true, so the Ok action is never blocked.
            get { return true; }
        }

        /// <summary>
        /// Closing goes through the broker: the request names this view model, and the receiver
        /// does the actual close.
        /// </summary>
        public void Ok()
        {
            this.broker.Broadcast(this, new CloseViewRequest(this));
        }

        #endregion

        /// <summary>
        /// Only the step collection triggers this, so a later change to an alarm's Status does not
        /// re-raise ShouldShowSteps from here.
        /// </summary>
        private void AlarmSteps_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            this.OnPropertyChanged(() => this.ShouldShowSteps);
        }

        /// <summary>
        /// Each Clear helper disposes the children before removing them, because the collection
        /// owns them. The null check matters after Dispose has set the collections to null.
        /// </summary>
        private void ClearAlarmLogs()
        {
            if (this.AlarmLogs != null)
            {
                this.AlarmLogs.ForEach(it => it.Dispose());
                this.AlarmLogs.Clear();
            }
        }

        private void ClearAlarms()
        {
            if(this.Alarms != null)
            {
                this.Alarms.ForEach(it => it.Dispose());
                this.Alarms.Clear();
            }                    
        }

        /// <summary>
        /// Clearing raises CollectionChanged and thus a ShouldShowSteps notification while the
        /// handler is still attached.
        /// </summary>
        private void ClearAlarmSteps()
        {
            if (this.AlarmSteps != null)
            {
                this.AlarmSteps.ForEach(it => it.Dispose());
                this.AlarmSteps.Clear();
            }                  
        }

        private void ClearRelatedDevices()
        {
            if (this.RelatedDevices != null)
            {
                this.RelatedDevices.ForEach(it => it.Dispose());
                this.RelatedDevices.Clear();
            }                  
        }

        /// <summary>
        /// The disposed flag makes repeat calls skip the cleanup, though base.Dispose still runs on
        /// every call. Children are disposed only when disposing is true, while the collections are
        /// set to null in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    this.ClearAlarms();
                    // Detached first so that clearing the steps during disposal raises no
                    // ShouldShowSteps notification.
                    this.AlarmSteps.CollectionChanged -= this.AlarmSteps_CollectionChanged;
                    this.ClearAlarmSteps();
                    this.ClearRelatedDevices();
                    this.ClearAlarmLogs();
                }

                // The setters go through SetPropertyValue, so bound views are told that the
                // collections are now null.
                this.Alarms = null;
                this.AlarmSteps = null;
                this.RelatedDevices = null;
                this.AlarmLogs = null;

                // Set last; from here on the predicates passed to the dispatcher return false.
                this.disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
