/*
 * Drives a dialog for handing one or more alarms to another logged-in user. Initialize wraps the
 * alarms in child view models, picks singular or batch captions, and fills the user list from user
 * sessions on client nodes. The SDK resource events keep that list current while the dialog is
 * open. Forward runs on a background task: it checks the event manager module, calls AssignTo for
 * each alarm, waits for every reply, then closes the view or shows an error. The disposed flag is
 * passed as the condition on every dispatcher callback, and Dispose unhooks the events and
 * disposes the child view models.
 */
using log4net;
using Spark.Interop.MediaSources;
using Spark.Client.Sdk;
using Spark.Client.Presentation.ComponentModel;
using Spark.DAL;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Threading.Tasks;
using Topics.Radical.Linq;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Services.Validation;
using Topics.Radical.Windows.Presentation.Messaging;
using Topics.Radical.ComponentModel.Validation;
using Topics.Radical.Validation;

namespace Spark.Client.Presentation.Alarms
{
    /// <summary>
    /// Implements ICanBeValidated; its only validation rule comes from GetValidationService, which
    /// requires UserNotes to be non-empty.
    /// </summary>
    internal class AlarmsForwardViewModel: UserControls.AbstractViewModel, ICanBeValidated
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AlarmsForwardViewModel));

        /// <summary>
        /// Created once by the factory and may be null. The constructor and Dispose check for null,
        /// but Initialize, Forward and the expire handler call it directly, so they need a non-null
        /// SDK.
        /// </summary>
        private readonly IClientSdk clientSdk;
        private readonly IViewModelResolver viewModelResolver;

        #region Constructor & Properties

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="broker">The global message broker reference.</param>
        /// <param name="dispatcher">Reference to an UI dispatcher.</param>
        public AlarmsForwardViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported,
            IClientSdkFactory clientSdkFactory, IViewModelResolver viewModelResolver,
             ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // Subscribes to resource events so the user list follows sessions appearing, changing
            // and expiring; Dispose removes the same three handlers.
            clientSdk = clientSdkFactory.Create();
            if (clientSdk != null)
            {
                clientSdk.OnResourceAppear += ClientSdk_OnResourceAppear;
                clientSdk.OnResourceChanged += ClientSdk_OnResourceChanged;
                clientSdk.OnResourceExpire += ClientSdk_OnResourceExpire;
            }
            this.viewModelResolver = viewModelResolver;
            // Starts false; the dispatcher callbacks below pass !disposed as their condition, and
            // Dispose sets it to true.
            disposed = false;

            // Alarms and LoggedInUserVMs start as empty collections, so getters and CanForward
            // work before Initialize; the caption strings stay empty until Initialize picks them.
            SetInitialPropertyValue(() => Alarms, () => new List<AlarmGridViewItemViewModel>());
            SetInitialPropertyValue(() => UserNotes, string.Empty);
            SetInitialPropertyValue(() => Title, string.Empty);
            SetInitialPropertyValue(() => SelectedAlarmsSubtitle, string.Empty);
            SetInitialPropertyValue(() => ForwardAlarmsToTitle, string.Empty);
            SetInitialPropertyValue(() => ForwardAlarmsToSubtitle, string.Empty);
            SetInitialPropertyValue(() => LoggedInUserVMs, new ObservableCollection<UserViewModel>());
            SetInitialPropertyValue(() => SelectedUser, () => default(UserViewModel));
            SetInitialPropertyValue(() => PerformingForward, false);
        }
        #endregion

        #region Observable properties

        /// <summary>
        /// The Alarms to be forwarded.
        /// </summary>
        public List<AlarmGridViewItemViewModel> Alarms
        {
            get { return GetPropertyValue(() => Alarms); }
            private set { SetPropertyValue(() => Alarms, value); }
        }

        public string UserNotes
        {
            get { return GetPropertyValue(() => UserNotes); }
            set { SetPropertyValue(() => UserNotes, value); }
        }

        public string Title
        {
            get { return GetPropertyValue(() => Title); }
            private set { SetPropertyValue(() => Title, value); }
        }

        public string SelectedAlarmsSubtitle
        {
            get { return GetPropertyValue(() => SelectedAlarmsSubtitle); }
            private set { SetPropertyValue(() => SelectedAlarmsSubtitle, value); }
        }

        public string ForwardAlarmsToTitle
        {
            get { return GetPropertyValue(() => ForwardAlarmsToTitle); }
            private set { SetPropertyValue(() => ForwardAlarmsToTitle, value); }
        }

        public string ForwardAlarmsToSubtitle
        {
            get { return GetPropertyValue(() => ForwardAlarmsToSubtitle); }
            private set { SetPropertyValue(() => ForwardAlarmsToSubtitle, value); }
        }

        public ObservableCollection<UserViewModel> LoggedInUserVMs
        {
            get { return GetPropertyValue(() => LoggedInUserVMs); }
            private set { SetPropertyValue(() => LoggedInUserVMs, value); }
        }

        public UserViewModel SelectedUser
        {
            get { return GetPropertyValue(() => SelectedUser); }
            set { SetPropertyValue(() => SelectedUser, value); }
        }

        public bool PerformingForward
        {
            get { return GetPropertyValue(() => PerformingForward); }
            private set { SetPropertyValue(() => PerformingForward, value); }
        }
        #endregion

        /// <summary>
        /// This is designed to intialize the <see cref="Alarms"/> property with some initial values.
        /// </summary>
        /// <param name="alarms">The new collection of alarms</param>
        public void Initialize(IEnumerable<IAlarm> alarms)
        {
            // Builds the view models in a local list and assigns Alarms once, so the property
            // changes a single time rather than once per alarm.
            List<AlarmGridViewItemViewModel> tmpAlarms = new List<AlarmGridViewItemViewModel>();
            alarms.ToList().ForEach(alarm =>
            {
                // The resolver creates each AlarmGridViewItemViewModel and runs the callback on
                // it, so every item is initialized with its alarm before it is added.
                var alarmVm = viewModelResolver.GetViewModel<AlarmGridViewItemViewModel>(vm =>
                {
                    vm.Initialize(alarm);
                });
                tmpAlarms.Add(alarmVm);
            });
            Alarms = tmpAlarms;

            // change the UI dependeing if we are forwarding only one alarm or Alarms
            if (Alarms.Count() > 1)
            {
                // More than one alarm selects the batch captions; for example three alarms give
                // ForwardAlarmInBatchMode as the title.
                Title = Strings.ForwardAlarmInBatchMode;
                SelectedAlarmsSubtitle = Strings.SelectedAlarms;
                ForwardAlarmsToTitle = Strings.ForwardAlarmsTo;
                ForwardAlarmsToSubtitle = Strings.ForwardAlarmsToSubtitle;
            }
            else
            {
                // One alarm, or an empty input, selects the single-alarm captions.
                Title = Strings.ForwardAlarm;
                SelectedAlarmsSubtitle = Strings.SelectedAlarm;
                ForwardAlarmsToTitle = Strings.ForwardAlarmTo;
                ForwardAlarmsToSubtitle = Strings.ForwardAlarmToSubtitle;
            }            

            // Only nodes whose Type equals the client product name count. Sessions are joined to
            // them by SessionUid matching the node Uid, the session is kept, and sessions sharing
            // the same Name collapse to one.
            IEnumerable<INode> clients = clientSdk.ClientNodes.Where(n => n.Type == Strings.SparkClientProductName);
            var userSessions = clientSdk.GetResources<IUserSession>().Join(clients, 
                us => us.SessionUid, 
                cl => cl.Uid,
                (us, cl) => us).Distinct(it => it.Name);
            // Appends to the existing collection rather than replacing it, so calling Initialize a
            // second time adds the users again.
            userSessions.ForEach(userSession => 
            {
                var user = userSession.User;
                var userVM = viewModelResolver.GetViewModel<UserViewModel>();
                userVM.Initialize(user);
                LoggedInUserVMs.Add(userVM);
            });
            // Selects the first user, or null when nobody is logged in.
            SelectedUser = LoggedInUserVMs.FirstOrDefault();
        }

        protected override IValidationService GetValidationService()
        {
            // The rule passes only when UserNotes is neither null nor empty and reports the shown
            // resource string otherwise.
            var userNotes_validator = new ValidatorBaseFactory().CreateValidator<AlarmsForwardViewModel>()
                .AddRule(vm => vm.UserNotes, ctx => !string.IsNullOrEmpty(UserNotes) ? RuleEvaluation.Valid : RuleEvaluation.Invalid, Strings.NameCannotBeEmpty);

            return new EntityValidationService<AlarmsForwardViewModel>(this, new[] { userNotes_validator });
        }

        public bool CanForward
        {
            get
            {
                // True as soon as any user is listed; it does not look at SelectedUser.
                return LoggedInUserVMs.Any();
            }
        }

        public void Forward()
        {
            // Set before the background task starts. Every path in the task ends by clearing it
            // through the dispatcher, so the UI can show progress meanwhile.
            PerformingForward = true;

            // Runs on a pool thread, so the WaitOne calls below block that thread and not the UI
            // thread.
            Task.Factory.StartNew(() =>
                {
                    if (SelectedUser != null)
                    {
                        #region Event Manager module verification

                        var eventManagerModule = clientSdk.GetActiveEventManagerModule();
                        // Assignment is attempted only when the module exists, is connected and is
                        // available; otherwise the offline message is shown.
                        if (eventManagerModule != null && eventManagerModule.IsConnected && eventManagerModule.IsAvailable)
                        {
                            bool allAlarmHaveBeenAssigned = true;
                            string errorMessage = string.Empty;

                            #region Assigning Alarms

                            // One ManualResetEvent per alarm, created unsignaled, so each pending
                            // AssignTo reply has its own event to signal.
                            int alarmCount = Alarms.Count();
                            WaitHandle[] alarmsBeingManagedWaitEvents = new WaitHandle[alarmCount];
                            for (int i = 0; i < alarmCount; i++)
                            {
                                alarmsBeingManagedWaitEvents[i] = new ManualResetEvent(false);
                            }

                            Alarms.ForEachIndexed((alarmVM, index) =>
                            {
                                // AssignTo returns a task, and the continuation reads its result.
                                // A null result counts as a failed request, and a false Result
                                // adds the server details. Both outcomes still set this alarm's
                                // event, so the wait below can finish.
                                alarmVM.Alarm.AssignTo(SelectedUser.Uid, UserNotes).ContinueWith(response =>
                                {
                                    var res = response.Result;
                                    if (res != null)
                                    {
                                        if (!res.Result)
                                        {
                                            /// An error occurred
                                            allAlarmHaveBeenAssigned = false;
                                            // When several alarms fail, errorMessage holds
                                            // whichever continuation wrote last, and the flag
                                            // stays false.
                                            errorMessage = string.Format("{0}: {1}", Strings.AlarmForwardFailed, res.ResultDetailsToString());
                                        }
                                    }
                                    else
                                    {
                                        /// An error occurred while performing the HTTP request
                                        allAlarmHaveBeenAssigned = false;

                                        errorMessage = string.Format("{0}: {1}", Strings.AlarmForwardFailed, Strings.UnknownError);
                                    }
                                    ((ManualResetEvent)alarmsBeingManagedWaitEvents[index]).Set();
                                });
                            });

                            // wait for all Alarms to be assigned
                            foreach (WaitHandle waitEvent in alarmsBeingManagedWaitEvents)
                            {
                                // Waits on the events in order and continues only after every
                                // continuation has signaled. With zero alarms the array is empty,
                                // nothing is waited on, the flag stays true and the view closes.
                                waitEvent.WaitOne();
                            }
                            #endregion

                            if (allAlarmHaveBeenAssigned)
                            {
                                // On full success the dialog closes through a CloseViewRequest
                                // broadcast; otherwise one message box shows the stored error.
                                CloseView();
                            }
                            else
                            {
                                broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(errorMessage, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error));
                            }

                            #region Notify that the async call has finished
                            // This reset is queued here, and the task queues another at its end as
                            // well, so PerformingForward is set to false twice on this path.
                            dispatcher.SafeAccessAsync(() =>
                            {
                                PerformingForward = false;
                            }, () => !disposed);
                            #endregion
                        }
                        else
                        {
                            // Event Manager module is probably offline
                            string em_NodeName = eventManagerModule?.Node.Name ?? Strings.Unknown;
                            string em_NodeAddress = eventManagerModule?.Node.Address ?? Strings.Unknown;
                            // Example text: a newline, the offline message, then "(name -
                            // address)". Unknown replaces the name and address when the module is
                            // null.
                            string errorMessage = string.Format("\n{0} ({1} - {2})", Strings.EventManagerModuleOffline, em_NodeName, em_NodeAddress);
                            broker.Dispatch(this, new ShowMetroMessageBoxInsideWindow(errorMessage, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error));

                        }

                        #endregion
                    }
                    else
                    {
                        // unknown error, Show message box saying something wrong happened
                        broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(string.Format("{0}", Strings.UnknownError), "Error", MessageBoxButton.OK, MessageBoxImage.Error));
                    }

                    #region Notify that the async call has finished
                    // Reached on every path, including when no user is selected, so the progress
                    // state is always cleared.
                    dispatcher.SafeAccessAsync(() =>
                    {
                        PerformingForward = false;
                    }, () => !disposed);
                    #endregion
                });
        }

        public bool CanCancel
        {
            get
            {
                // Cancelling is always allowed and only closes the view; nothing is undone.
                return true;
            }
        }

        public void Cancel()
        {
            CloseView();
        }

        private void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            // Null resources and locally created ones are ignored; all three handlers apply this
            // same filter.
            if (e.Resource != null && !e.Resource.IsLocallyCreated)
            {
                IResource res = e.Resource;
                // Only user sessions that carry a User lead to a new list entry.
                var resUser = (res as IUserSession)?.User;
                if (resUser != null)
                {
                    dispatcher.SafeAccessAsync(() =>
                    {
                        // Matching by user Uid means a second session of an already listed user
                        // adds nothing.
                        if (LoggedInUserVMs.Any(it => it.Uid == resUser.Uid))
                        {
                            return;
                        }
                        // The current selection is saved and reassigned after the collection
                        // changes, so SelectedUser keeps its value.
                        var selectedUserVM = SelectedUser;
                        var userVM = viewModelResolver.GetViewModel<UserViewModel>();
                        userVM.Initialize(resUser);
                        LoggedInUserVMs.Add(userVM);
                        SelectedUser = selectedUserVM;
                    }, () => !disposed);
                }
            }
        }

        private void ClientSdk_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            if (e.Resource != null && !e.Resource.IsLocallyCreated)
            {
                IResource res = e.Resource;
                // Unlike the other two handlers, this one reacts to IUser resources and refreshes
                // a listed user view model in place. Users not in the list are ignored.
                var resUser = res as IUser;
                if (resUser != null)
                {
                    dispatcher.SafeAccessAsync(() =>
                    {
                        UserViewModel userVM = LoggedInUserVMs.FirstOrDefault(it => it.Uid == resUser.Uid);
                        if (userVM != null)
                        {
                            var selectedUserVM = SelectedUser;
                            userVM.Initialize(resUser);
                            SelectedUser = selectedUserVM;
                        }
                    }, () => !disposed);
                }
            }
        }

        private void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            if (e.Resource != null && !e.Resource.IsLocallyCreated)
            {
                IResource res = e.Resource;
                var resUser = (res as IUserSession)?.User;
                if (resUser != null)
                {
                    IEnumerable<INode> clients = clientSdk.ClientNodes.Where(n => n.Type == Strings.SparkClientProductName);
                    // Recomputes the sessions on client nodes with the same join as Initialize.
                    // The user is removed only when none of those sessions belongs to them, so
                    // someone still logged in on a second client stays listed.
                    var activeUsers = clientSdk.GetResources<IUserSession>().Join(clients,
                        us => us.SessionUid,
                        cl => cl.Uid,
                        (us, cl) => us);
                    if (activeUsers.All(it => it.User.Uid != resUser.Uid))
                    {
                        dispatcher.SafeAccessAsync(() =>
                        {
                            var selectedUserVM = SelectedUser;
                            var userVM = LoggedInUserVMs.FirstOrDefault(it => it.Uid == resUser.Uid);
                            LoggedInUserVMs.Remove(userVM);

                            // If the removed user was selected, an info message is shown and the
                            // selection is cleared; otherwise the previous selection is
                            // reassigned.
                            if(selectedUserVM != null && selectedUserVM.Uid == resUser.Uid)
                            {
                                broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(Strings.SelectedUserLoggedOff, Strings.Info, MessageBoxButton.OK, MessageBoxImage.Information));
                                SelectedUser = null;
                            }
                            else
                            {
                                SelectedUser = selectedUserVM;
                            }
                        }, () => !disposed);
                    }
                }
            }
        }

        private void CloseView()
        {
            broker.Broadcast(this, new CloseViewRequest(this));
        }

        #region Disposable

        private bool disposed;

        /// <summary>
        /// Follows the dispose pattern with the disposed flag. When disposing, it unhooks the SDK
        /// events, then disposes and clears both child collections. Setting disposed makes the
        /// condition on any queued dispatcher callback false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (clientSdk != null)
                    {
                        clientSdk.OnResourceAppear -= ClientSdk_OnResourceAppear;
                        clientSdk.OnResourceChanged -= ClientSdk_OnResourceChanged;
                        clientSdk.OnResourceExpire -= ClientSdk_OnResourceExpire;
                    }

                    Alarms.ForEach(it => it.Dispose());
                    Alarms.Clear();

                    LoggedInUserVMs.ForEach(it => it.Dispose());
                    LoggedInUserVMs.Clear();
                }

                disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
