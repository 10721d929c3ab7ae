/*
 * Backs an alarm-history search view. It builds filter lists of alarms, "acknowledged by" users,
 * "assigned to" users, categories and statuses from the client SDK and its active event manager
 * module, and keeps them in step with SDK resource appear, change and expire events. The user,
 * alarm, category and status lists start capped to a short view and can be expanded with the
 * "more" commands. Priority, trigger-time and acknowledge-time intervals are checked only while
 * their filter is enabled. FilterSearch turns the current selections into an alarms query and
 * replaces the base class's Alarms with the answer. Initialize must run after construction to fill
 * the lists and subscribe to SDK events, and Dispose undoes those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Spark.Client.Presentation.ComponentModel;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Behaviour;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Services.Validation;
using System.Windows.Controls;

namespace Spark.Client.Presentation.Alarms
{
    /// <summary>
    /// Adds interval validation (ICanBeValidated, IDataErrorInfo) on top of the shared alarms view
    /// model; the base supplies Alarms, SelectedAlarm, ClearAlarms, QuadViewModel and the options
    /// flag used here.
    /// </summary>
    internal class AlarmsHistoryViewModel : AbstractAlarmsViewModel, ICanBeValidated, IDataErrorInfo
    {
        #region Constants

        /// <summary>
        /// Cap for the collapsed filter lists: a list shows a "more" button only when it holds more
        /// items than this.
        /// </summary>
        private readonly int FILTER_LIST_REDUCED_SIZE = 4;

        /// <summary>
        /// Case-insensitive ordering by user name, used to re-sort both user lists after live
        /// inserts, changes and removals.
        /// </summary>
        private readonly Comparison<UserViewModel> USERVM_ALPHABETIC_COMPARER = (a, b) =>
        {
            return String.Compare(a.UserName, b.UserName, true);
        };

        /// <summary>
        /// Case-insensitive ordering by alarm description, used for the initial sort and after live
        /// inserts.
        /// </summary>
        private readonly Comparison<EventAlarmGridViewItemViewModel> ALARMVM_ALPHABETIC_COMPARER = (a, b) =>
        {
            return String.Compare(a.Description, b.Description, true);
        };
        
        /// <summary>
        /// The three predicates are assigned in the constructor and not here because they read
        /// instance properties, which a field initializer cannot reference. Each ignores its item
        /// and tests only the view's own Count, so it caps how much is shown instead of choosing
        /// items by content.
        /// </summary>
        private readonly Predicate<EventAlarmGridViewItemViewModel> FILTER_ALARMS_CRITERIA;

        private readonly Predicate<UserViewModel> FILTER_ACKNOWLEDGEDBYUSER_CRITERIA;

        private readonly Predicate<UserViewModel> FILTER_ASSIGNEDTOUSER_CRITERIA;

        #endregion

        #region Fields

        /// <summary>
        /// Kept so Initialize and the SDK handlers can build per-user view models with the same
        /// factory.
        /// </summary>
        private readonly IClientSdkFactory clientSdkFactory;
        /// <summary>
        /// May be null if the factory yields none; Initialize and Dispose both skip SDK work in
        /// that case.
        /// </summary>
        private readonly IClientSdk clientSdk;
        /// <summary>
        /// Null when there is no SDK or no active module; alarms, categories and statuses then stay
        /// empty and FilterSearch sends nothing.
        /// </summary>
        private readonly IEventManagerModule eventManagerModule;
        private readonly IViewModelResolver viewModelResolver;
        private readonly ICommonSettingsFactory commonSettingsFactory;

        /// <summary>
        /// Set once by Dispose; every dispatcher callback is queued together with a check on it so
        /// late callbacks do not touch released lists.
        /// </summary>
        private Boolean disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Only clientSdkFactory is null-checked; the other services are passed to the base or
        /// stored as given.
        /// </summary>
        public AlarmsHistoryViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IClientSdkFactory clientSdkFactory, IUserControlResolver userControlResolver, IViewModelResolver viewModelResolver, IInitializeParametersResolver initializeParametersResolver, IKeyboard keyboard, IMouse mouse, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, clientSdkFactory, userControlResolver, initializeParametersResolver, keyboard, mouse, commonSettingsFactory)
        {
            if (clientSdkFactory == null)
                throw new ArgumentNullException("clientSdkFactory", "Parameter clientSdkFactory cannot be null");

            this.clientSdkFactory = clientSdkFactory;
            // The SDK is created once here and shared by the whole view model, including the light
            // alarm items built from query results.
            clientSdk = this.clientSdkFactory.Create();

            eventManagerModule = clientSdk?.GetActiveEventManagerModule();

            this.viewModelResolver = viewModelResolver;
            this.commonSettingsFactory = commonSettingsFactory;

            // Example: with five items and the cap at four, the view stops admitting items once
            // its Count reaches the cap, whatever the items are.
            FILTER_ALARMS_CRITERIA = it => (FilterAlarmVMs.Count < FILTER_LIST_REDUCED_SIZE);
            FILTER_ACKNOWLEDGEDBYUSER_CRITERIA = it => (FilterAcknowledgedByUserVMs.Count < FILTER_LIST_REDUCED_SIZE);
            FILTER_ASSIGNEDTOUSER_CRITERIA = it => (FilterAssignedToUserVMs.Count < FILTER_LIST_REDUCED_SIZE);

            disposed = false;

            #region Register properties

            // All filter sections start collapsed and disabled, so a new view sends no interval
            // constraints.
            SetInitialPropertyValue(() => IsFilterByAlarmsMorePressed, false);
            SetInitialPropertyValue(() => IsFilterByAcknowledgedByMorePressed, false);
            SetInitialPropertyValue(() => IsFilterByAssignedToMorePressed, false);

            SetInitialPropertyValue(() => IsFilterByPriorityEnabled, false);
            SetInitialPropertyValue(() => IsFilterByTriggerTimeEnabled, false);
            SetInitialPropertyValue(() => IsFilterByAcknowledgeTimeEnabled, false);


            SetInitialPropertyValue(() => IsFilterByCategoriesMorePressed, false);
            SetInitialPropertyValue(() => IsFilterByCategoriesMoreVisible, false);

            SetInitialPropertyValue(() => IsFilterByStatusesMorePressed, false);
            SetInitialPropertyValue(() => IsFilterByStatusesMoreVisible, false);

            // Empty placeholders so bindings and Dispose work even when Initialize finds no SDK or
            // module.
            SetInitialPropertyValue(() => AlarmVMs, new ObservableCollection<EventAlarmGridViewItemViewModel>());
            SetInitialPropertyValue(() => FilterAlarmVMs, new EntityView<EventAlarmGridViewItemViewModel>());

            SetInitialPropertyValue(() => AcknowledgedByUserVMs, new ObservableCollection<UserViewModel>());
            SetInitialPropertyValue(() => FilterAcknowledgedByUserVMs, new EntityView<UserViewModel>());

            SetInitialPropertyValue(() => AssignedToUserVMs, new ObservableCollection<UserViewModel>());
            SetInitialPropertyValue(() => FilterAssignedToUserVMs, new EntityView<UserViewModel>());

            // Default priority window is 1 to 100 inclusive; it only matters once
            // IsFilterByPriorityEnabled is set.
            SetInitialPropertyValue(() => FilterMinPriorityValue, 1);
            SetInitialPropertyValue(() => FilterMaxPriorityValue, 100);

            SetInitialPropertyValue(() => FilterCategoryVMs, new EntityView<AlarmCategoryViewModel>());
            SetInitialPropertyValue(() => FilterStatusVMs, new EntityView<AlarmStatusViewModel>());

            // Both time windows default to the hour before the moment this view model was built,
            // not before the search.
            SetInitialPropertyValue(() => FilterTriggerTimeFrom, DateTime.Now.AddHours(-1));
            SetInitialPropertyValue(() => FilterTriggerTimeTo, DateTime.Now);

            SetInitialPropertyValue(() => FilterAcknowledgeTimeFrom, DateTime.Now.AddHours(-1));
            SetInitialPropertyValue(() => FilterAcknowledgeTimeTo, DateTime.Now);

            SetInitialPropertyValue(() => IsBusy, false);

            #endregion

            #region Register dependencies for entities properties

            // Each bound pairs its two ends: changing one also raises a change notification for
            // the other, so both fields' IntervalNotValid error is re-evaluated together. Toggling
            // the enable flag notifies both ends, so errors appear or vanish at once.
            GetPropertyMetadata(() => FilterMinPriorityValue).AddCascadeChangeNotifications(() => FilterMaxPriorityValue);
            GetPropertyMetadata(() => FilterMaxPriorityValue).AddCascadeChangeNotifications(() => FilterMinPriorityValue);
            GetPropertyMetadata(() => IsFilterByPriorityEnabled).
                AddCascadeChangeNotifications(() => FilterMinPriorityValue).
                AddCascadeChangeNotifications(() => FilterMaxPriorityValue);

            // Same pairing for the trigger-time window.
            GetPropertyMetadata(() => FilterTriggerTimeFrom).AddCascadeChangeNotifications(() => FilterTriggerTimeTo);
            GetPropertyMetadata(() => FilterTriggerTimeTo).AddCascadeChangeNotifications(() => FilterTriggerTimeFrom);
            GetPropertyMetadata(() => IsFilterByTriggerTimeEnabled).
                AddCascadeChangeNotifications(() => FilterTriggerTimeFrom).
                AddCascadeChangeNotifications(() => FilterTriggerTimeTo);

            // Same pairing for the acknowledge-time window.
            GetPropertyMetadata(() => FilterAcknowledgeTimeFrom).AddCascadeChangeNotifications(() => FilterAcknowledgeTimeTo);
            GetPropertyMetadata(() => FilterAcknowledgeTimeTo).AddCascadeChangeNotifications(() => FilterAcknowledgeTimeFrom);
            GetPropertyMetadata(() => IsFilterByAcknowledgeTimeEnabled).
                AddCascadeChangeNotifications(() => FilterAcknowledgeTimeFrom).
                AddCascadeChangeNotifications(() => FilterAcknowledgeTimeTo);

            #endregion
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Replaces the placeholder collections with real data and subscribes to SDK resource
        /// events; with no SDK it leaves every list empty and subscribes to nothing.
        /// </summary>
        public void Initialize()
        {
            // Locally available event manager module resources handling
            if (clientSdk != null)
            {
                #region Acknowledged by

                // This is a deferred query: each ToList below runs it again and builds new
                // UserViewModel objects. The two user lists therefore hold distinct instances, and
                // selecting a user in one does not select it in the other.
                var sortedUserVMs = clientSdk.GetResources<IUser>().
                    Select(user =>
                    {
                        var userVM = new UserViewModel(broker, dispatcher, clientSdkFactory, systemTouchSupported, commonSettingsFactory);
                        userVM.Initialize(user);
                        return userVM;
                    }).
                    OrderBy(userVM => userVM.UserName);

                // The initial order uses the default string comparer; later re-sorts use the
                // case-insensitive USERVM_ALPHABETIC_COMPARER.
                AcknowledgedByUserVMs = new ObservableCollection<UserViewModel>(sortedUserVMs.ToList());
                // The handler is attached only after the list is filled, so initial population
                // triggers no re-sort or refresh.
                AcknowledgedByUserVMs.CollectionChanged += AcknowledgedByUserVMs_OnCollectionChanged;

                // The view wraps the live collection and is capped immediately, so the section
                // opens collapsed.
                FilterAcknowledgedByUserVMs = new EntityView<UserViewModel>(AcknowledgedByUserVMs);
                FilterAcknowledgedByUserVMs.ApplyFilter(FILTER_ACKNOWLEDGEDBYUSER_CRITERIA);

                #endregion

                #region Assigned to

                // Second enumeration of sortedUserVMs, giving the "assigned to" list its own view
                // models.
                AssignedToUserVMs = new ObservableCollection<UserViewModel>(sortedUserVMs.ToList());
                AssignedToUserVMs.CollectionChanged += AssignedToUserVMs_OnCollectionChanged;

                FilterAssignedToUserVMs = new EntityView<UserViewModel>(AssignedToUserVMs);
                FilterAssignedToUserVMs.ApplyFilter(FILTER_ASSIGNEDTOUSER_CRITERIA);

                #endregion

                // For every resource UserViewModel adherence to Sdk resource living-time
                clientSdk.OnResourceAppear += ClientSdk_OnResourceAppear;

                clientSdk.OnResourceChanged += ClientSdk_OnResourceChanged;

                clientSdk.OnResourceExpire += ClientSdk_OnResourceExpire;

                if (eventManagerModule != null)
                {
                    #region Alarms

                    // Only events flagged as alarms become selectable filter entries; other events
                    // are ignored here and in the live handlers.
                    var events = eventManagerModule.Events.Where(ev => ev.Alarm.IsAlarm).ToList();
                    AlarmVMs = new ObservableCollection<EventAlarmGridViewItemViewModel>(events.Select(ev =>
                    {
                        var result = ViewModelResolver.GetViewModel<EventAlarmGridViewItemViewModel>();
                        result.Initialize(ev);
                        return result;
                    }));

                    // Sorted before the CollectionChanged handler is attached, so the handler does
                    // not react to this sort.
                    AlarmVMs.Sort(ALARMVM_ALPHABETIC_COMPARER);
                    AlarmVMs.CollectionChanged += AlarmVMs_OnCollectionChanged;

                    FilterAlarmVMs = new EntityView<EventAlarmGridViewItemViewModel>(AlarmVMs);
                    FilterAlarmVMs.ApplyFilter(FILTER_ALARMS_CRITERIA);

                    #endregion

                    #region Categories

                    // Categories come from the module's repository once; no handler updates them
                    // later.
                    var categoryVMs = eventManagerModule.AlarmsCategoriesRepository.Categories.Select(cat =>
                    {
                        var result = ViewModelResolver.GetViewModel<AlarmCategoryViewModel>();
                        result.Initialize(cat);
                        return result;
                    });

                    FilterCategoryVMs = new EntityView<AlarmCategoryViewModel>(categoryVMs.ToList());
                    // Stored once here rather than computed, because the category list does not
                    // change after Initialize. Example: five categories give true; exactly four
                    // give false.
                    IsFilterByCategoriesMoreVisible = FilterCategoryVMs.Count > FILTER_LIST_REDUCED_SIZE;
                    FilterCategoryVMs.ApplyFilter(it => FilterCategoryVMs.Count < FILTER_LIST_REDUCED_SIZE);

                    #endregion

                    #region Statuses

                    // Enum.GetValues returns one entry per name, so aliased names repeat a value;
                    // Distinct keeps one status entry per distinct value.
                    var statusVMs = Enum.GetValues(typeof(AlarmStatusType)).Cast<AlarmStatusType>().Distinct().Select(status =>
                    {
                        var result = new AlarmStatusViewModel(broker, dispatcher, systemTouchSupported, commonSettingsFactory);
                        result.Initialize(status);
                        return result;
                    });

                    FilterStatusVMs = new EntityView<AlarmStatusViewModel>(statusVMs.ToList());
                    // Same one-time "more" decision as for categories.
                    IsFilterByStatusesMoreVisible = FilterStatusVMs.Count > FILTER_LIST_REDUCED_SIZE;
                    FilterStatusVMs.ApplyFilter(it => FilterStatusVMs.Count < FILTER_LIST_REDUCED_SIZE);

                    #endregion
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets flag used to know if "Filter by alarms" more button was pressed
        /// </summary>
        public Boolean IsFilterByAlarmsMorePressed
        {
            get => GetPropertyValue(() => IsFilterByAlarmsMorePressed);
            set => SetPropertyValue(() => IsFilterByAlarmsMorePressed, value);
        }

        /// <summary>
        /// Gets flag used to know if "Filter by alarms" has more content
        /// </summary>
        public Boolean IsFilterByAlarmsMoreVisible => AlarmVMs.Count > FILTER_LIST_REDUCED_SIZE;

        /// <summary>
        /// Gets or sets flag used to know if "Filter by acknowledged by users" more button was pressed
        /// </summary>
        public Boolean IsFilterByAcknowledgedByMorePressed
        {
            get => GetPropertyValue(() => IsFilterByAcknowledgedByMorePressed);
            set => SetPropertyValue(() => IsFilterByAcknowledgedByMorePressed, value);
        }

        /// <summary>
        /// Gets flag used to know if "Filter by acknowledged by users" has more content
        /// </summary>
        public Boolean IsFilterByAcknowledgedByMoreVisible => AcknowledgedByUserVMs.Count > FILTER_LIST_REDUCED_SIZE;

        /// <summary>
        /// Gets or sets flag used to know if "Filter by assigned to users" more button was pressed
        /// </summary>
        public Boolean IsFilterByAssignedToMorePressed
        {
            get => GetPropertyValue(() => IsFilterByAssignedToMorePressed);
            set => SetPropertyValue(() => IsFilterByAssignedToMorePressed, value);
        }

        /// <summary>
        /// Gets flag used to know if "Filter by assigned to users" has more content
        /// </summary>
        public Boolean IsFilterByAssignedToMoreVisible => AssignedToUserVMs.Count > FILTER_LIST_REDUCED_SIZE;


        /// <summary>
        /// When false, the priority window is neither validated nor sent with the query.
        /// </summary>
        public Boolean IsFilterByPriorityEnabled
        {
            get => GetPropertyValue(() => IsFilterByPriorityEnabled);
            set => SetPropertyValue(() => IsFilterByPriorityEnabled, value);
        }

        /// <summary>
        /// When false, the trigger-time window is neither validated nor sent.
        /// </summary>
        public Boolean IsFilterByTriggerTimeEnabled
        {
            get => GetPropertyValue(() => IsFilterByTriggerTimeEnabled);
            set => SetPropertyValue(() => IsFilterByTriggerTimeEnabled, value);
        }
        /// <summary>
        /// When false, the acknowledge-time window is neither validated nor sent.
        /// </summary>
        public Boolean IsFilterByAcknowledgeTimeEnabled
        {
            get => GetPropertyValue(() => IsFilterByAcknowledgeTimeEnabled);
            set => SetPropertyValue(() => IsFilterByAcknowledgeTimeEnabled, value);
        }

        /// <summary>
        /// Gets or sets flag used to know if "More" button in "Filter by categories" block was pressed
        /// </summary>
        public Boolean IsFilterByCategoriesMorePressed
        {
            get => GetPropertyValue(() => IsFilterByCategoriesMorePressed);
            set => SetPropertyValue(() => IsFilterByCategoriesMorePressed, value);
        }

        /// <summary>
        /// Gets or sets flag used to know whether "Filter by categories" is to show a "More" or a "Less" button
        /// </summary>
        public Boolean IsFilterByCategoriesMoreVisible
        {
            get => GetPropertyValue(() => IsFilterByCategoriesMoreVisible);
            set => SetPropertyValue(() => IsFilterByCategoriesMoreVisible, value);
        }

        /// <summary>
        /// Gets or sets flag used to know if "More" button in "Filter by statuses" block was pressed
        /// </summary>
        public Boolean IsFilterByStatusesMorePressed
        {
            get => GetPropertyValue(() => IsFilterByStatusesMorePressed);
            set => SetPropertyValue(() => IsFilterByStatusesMorePressed, value);
        }

        /// <summary>
        /// Gets or sets flag used to know whether "Filter by statuses" is to show a "More" or a "Less" button
        /// </summary>
        public Boolean IsFilterByStatusesMoreVisible
        {
            get => GetPropertyValue(() => IsFilterByStatusesMoreVisible);
            set => SetPropertyValue(() => IsFilterByStatusesMoreVisible, value);
        }



        /// <summary>
        /// Gets or sets all alarm items
        /// </summary>
        public ObservableCollection<EventAlarmGridViewItemViewModel> AlarmVMs
        {
            get => GetPropertyValue(() => AlarmVMs);
            set => SetPropertyValue(() => AlarmVMs, value);
        }

        /// <summary>
        /// Gets or sets all alarm items, given a filtering query
        /// </summary>
        public IEntityView<EventAlarmGridViewItemViewModel> FilterAlarmVMs
        {
            get => GetPropertyValue(() => FilterAlarmVMs);
            set => SetPropertyValue(() => FilterAlarmVMs, value);
        }

        /// <summary>
        /// Gets or sets all Acknowledged By user items
        /// </summary>
        public ObservableCollection<UserViewModel> AcknowledgedByUserVMs
        {
            get => GetPropertyValue(() => AcknowledgedByUserVMs);
            set => SetPropertyValue(() => AcknowledgedByUserVMs, value);
        }

        /// <summary>
        /// Gets or sets Acknowledged By user items, given a filtering query
        /// </summary>
        public IEntityView<UserViewModel> FilterAcknowledgedByUserVMs
        {
            get => GetPropertyValue(() => FilterAcknowledgedByUserVMs);
            set => SetPropertyValue(() => FilterAcknowledgedByUserVMs, value);
        }

        /// <summary>
        /// Gets or sets all Assigned To user items
        /// </summary>
        public ObservableCollection<UserViewModel> AssignedToUserVMs
        {
            get => GetPropertyValue(() => AssignedToUserVMs);
            set => SetPropertyValue(() => AssignedToUserVMs, value);
        }

        /// <summary>
        /// Gets or sets Assigned To user items, given a filtering query
        /// </summary>
        public IEntityView<UserViewModel> FilterAssignedToUserVMs
        {
            get => GetPropertyValue(() => FilterAssignedToUserVMs);
            set => SetPropertyValue(() => FilterAssignedToUserVMs, value);
        }

        /// <summary>
        /// Inclusive lower bound of the priority window; FilterSearch sends it as UInt16 together
        /// with FilterMaxPriorityValue.
        /// </summary>
        public Int32 FilterMinPriorityValue
        {
            get => GetPropertyValue(() => FilterMinPriorityValue);
            set => SetPropertyValue(() => FilterMinPriorityValue, value);
        }

        public Int32 FilterMaxPriorityValue
        {
            get => GetPropertyValue(() => FilterMaxPriorityValue);
            set => SetPropertyValue(() => FilterMaxPriorityValue, value);
        }

        /// <summary>
        /// Gets or sets all Categories VMs
        /// </summary>
        public IEntityView<AlarmCategoryViewModel> FilterCategoryVMs
        {
            get => GetPropertyValue(() => FilterCategoryVMs);
            set => SetPropertyValue(() => FilterCategoryVMs, value);
        }

        /// <summary>
        /// Status filter entries, one per distinct AlarmStatusType value, built in Initialize.
        /// </summary>
        public IEntityView<AlarmStatusViewModel> FilterStatusVMs
        {
            get => GetPropertyValue(() => FilterStatusVMs);
            set => SetPropertyValue(() => FilterStatusVMs, value);
        }

        /// <summary>
        /// Start of the trigger-time window, sent as BeginTimeStamp when trigger-time filtering is
        /// enabled.
        /// </summary>
        public DateTime FilterTriggerTimeFrom
        {
            get => GetPropertyValue(() => FilterTriggerTimeFrom);
            set => SetPropertyValue(() => FilterTriggerTimeFrom, value);
        }

        public DateTime FilterTriggerTimeTo
        {
            get => GetPropertyValue(() => FilterTriggerTimeTo);
            set => SetPropertyValue(() => FilterTriggerTimeTo, value);
        }

        /// <summary>
        /// Start of the acknowledge-time window, sent as the first item of the AcknowledgeTime
        /// tuple.
        /// </summary>
        public DateTime FilterAcknowledgeTimeFrom
        {
            get => GetPropertyValue(() => FilterAcknowledgeTimeFrom);
            set => SetPropertyValue(() => FilterAcknowledgeTimeFrom, value);
        }

        public DateTime FilterAcknowledgeTimeTo
        {
            get => GetPropertyValue(() => FilterAcknowledgeTimeTo);
            set => SetPropertyValue(() => FilterAcknowledgeTimeTo, value);
        }

        /// <summary>
        /// Gets whether any UI operation is currently in progress indicating if this view is available or not
        /// </summary>
        public Boolean IsBusy
        {
            // Set while a query is in flight and cleared on every completion path that goes
            // through the dispatcher or the catch block.
            get => GetPropertyValue(() => IsBusy);
            protected set => SetPropertyValue(() => IsBusy, value);
        }

        #endregion

        #region Validation

        /// <summary>
        /// Each rule passes whenever its section is disabled, so a reversed window left over from
        /// earlier never blocks a search. Example: priority enabled with min 80 and max 20 marks
        /// both fields IntervalNotValid; unchecking the section clears both errors. Equal bounds
        /// are valid.
        /// </summary>
        protected override IValidationService GetValidationService()
        {
            return new DataAnnotationValidationService<AlarmsHistoryViewModel>(this)
                #region .: Priority's high and low validations :.

                .AddRule(() => FilterMinPriorityValue, ctx => Strings.IntervalNotValid, ctx => !IsFilterByPriorityEnabled || ctx.Entity.FilterMinPriorityValue <= ctx.Entity.FilterMaxPriorityValue)
                .AddRule(() => FilterMaxPriorityValue, ctx => Strings.IntervalNotValid, ctx => !IsFilterByPriorityEnabled || ctx.Entity.FilterMinPriorityValue <= ctx.Entity.FilterMaxPriorityValue)
                
                #endregion

                #region .: TriggerTime: from and to validations :.

                .AddRule(() => FilterTriggerTimeFrom, ctx => Strings.IntervalNotValid, ctx => !IsFilterByTriggerTimeEnabled || ctx.Entity.FilterTriggerTimeFrom <= ctx.Entity.FilterTriggerTimeTo)
                .AddRule(() => FilterTriggerTimeTo, ctx => Strings.IntervalNotValid, ctx => !IsFilterByTriggerTimeEnabled || ctx.Entity.FilterTriggerTimeFrom <= ctx.Entity.FilterTriggerTimeTo)

                #endregion

                #region .: AcknowledgeTime: from and to validations :.

                .AddRule(() => FilterAcknowledgeTimeFrom, ctx => Strings.IntervalNotValid, ctx => !IsFilterByAcknowledgeTimeEnabled || ctx.Entity.FilterAcknowledgeTimeFrom <= ctx.Entity.FilterAcknowledgeTimeTo)
                .AddRule(() => FilterAcknowledgeTimeTo, ctx => Strings.IntervalNotValid, ctx => !IsFilterByAcknowledgeTimeEnabled || ctx.Entity.FilterAcknowledgeTimeFrom <= ctx.Entity.FilterAcknowledgeTimeTo)

                #endregion
            ;
        }

        #endregion

        #region Commands

        public Boolean CanResetFilters => true;
        /// <summary>
        /// Clears "more" flags, enable flags and every selection. The priority and time values are
        /// kept, and the list views' filters are not re-applied here.
        /// </summary>
        public void ResetFilters()
        {
            IsFilterByAlarmsMorePressed = false;
            IsFilterByAcknowledgedByMorePressed = false;
            IsFilterByAssignedToMorePressed = false;

            IsFilterByPriorityEnabled = false;
            IsFilterByTriggerTimeEnabled = false;
            IsFilterByAcknowledgeTimeEnabled = false;
            IsFilterByCategoriesMorePressed = false;
            IsFilterByStatusesMorePressed = false;

            // Alarm and user selections are cleared on the full collections; categories and
            // statuses are reached through their views' EntityItem wrappers.
            AlarmVMs.ForEach(it => it.IsSelected = false);
            AcknowledgedByUserVMs.ForEach(it => it.IsSelected = false);
            AssignedToUserVMs.ForEach(it => it.IsSelected = false);
            FilterCategoryVMs.ForEach(it => it.EntityItem.IsSelected = false);
            FilterStatusVMs.ForEach(it => it.EntityItem.IsSelected = false);
        }

        public Boolean CanTriggerMoreAlarms => true;
        /// <summary>
        /// Toggles between the capped view and the full list. Example: first call with the flag
        /// false removes the filter and sets the flag; the next call re-applies the cap and clears
        /// it.
        /// </summary>
        public void TriggerMoreAlarms()
        {
            // This inline predicate is equivalent to FILTER_ALARMS_CRITERIA.
            if (IsFilterByAlarmsMorePressed)
                FilterAlarmVMs.ApplyFilter(model => FilterAlarmVMs.Count < FILTER_LIST_REDUCED_SIZE);
            else
                FilterAlarmVMs.RemoveFilter();

            IsFilterByAlarmsMorePressed = !IsFilterByAlarmsMorePressed;
        }

        public Boolean CanTriggerMoreAcknowledgedBy => true;
        /// <summary>
        /// Same toggle as TriggerMoreAlarms, using the stored "acknowledged by" predicate.
        /// </summary>
        public void TriggerMoreAcknowledgedBy()
        {
            if (IsFilterByAcknowledgedByMorePressed)
                FilterAcknowledgedByUserVMs.ApplyFilter(FILTER_ACKNOWLEDGEDBYUSER_CRITERIA);
            else
                FilterAcknowledgedByUserVMs.RemoveFilter();

            IsFilterByAcknowledgedByMorePressed = !IsFilterByAcknowledgedByMorePressed;
        }

        public Boolean CanTriggerMoreAssignedTo  => true;
        /// <summary>
        /// Same toggle for the "assigned to" list.
        /// </summary>
        public void TriggerMoreAssignedTo()
        {
            if (IsFilterByAssignedToMorePressed)
                FilterAssignedToUserVMs.ApplyFilter(FILTER_ASSIGNEDTOUSER_CRITERIA);
            else
                FilterAssignedToUserVMs.RemoveFilter();

            IsFilterByAssignedToMorePressed = !IsFilterByAssignedToMorePressed;
        }

        public Boolean CanTriggerMoreCategories => true;
        /// <summary>
        /// Same toggle for categories.
        /// </summary>
        public void TriggerMoreCategories()
        {
            if (IsFilterByCategoriesMorePressed)
                FilterCategoryVMs.ApplyFilter(model => FilterCategoryVMs.Count < FILTER_LIST_REDUCED_SIZE);
            else
                FilterCategoryVMs.RemoveFilter();

            IsFilterByCategoriesMorePressed = !IsFilterByCategoriesMorePressed;
        }

        public Boolean CanTriggerMoreStatuses => true;
        /// <summary>
        /// Same toggle for statuses.
        /// </summary>
        public void TriggerMoreStatuses()
        {
            if (IsFilterByStatusesMorePressed)
                FilterStatusVMs.ApplyFilter(model => FilterStatusVMs.Count < FILTER_LIST_REDUCED_SIZE);
            else
                FilterStatusVMs.RemoveFilter();

            IsFilterByStatusesMorePressed = !IsFilterByStatusesMorePressed;
        }


        public Boolean CanFilterSearch => true;
        /// <summary>
        /// Validates, builds a query from the current selections and enabled windows, and fills
        /// Alarms asynchronously with the answer; a failed check leaves the fields showing their
        /// interval errors and sends nothing.
        /// </summary>
        public void FilterSearch()
        {
            if (!Validate(ValidationBehavior.TriggerValidationErrorsOnFailure))
                return;

            // The decision whether to proceed is left to the base class.
            if (checkIfCanProceedWithActionOnAlarms())
            {
                IsBusy = true;
                try
                {
                    // A list with nothing selected contributes an empty sequence to the query.
                    var filter = new AlarmsQueryRequestParameters();
                    // AcknowledgedBy, Assignees, Categories and Statuses are deferred queries:
                    // they read selection state whenever the receiver enumerates them. AlarmEvents
                    // is materialised with ToArray at this point.
                    filter.AcknowledgedBy = AcknowledgedByUserVMs.Where(it => it.IsSelected).Select(it => it.User);
                    
                    if (IsFilterByAcknowledgeTimeEnabled)
                        filter.AcknowledgeTime = new Tuple<DateTime, DateTime>(FilterAcknowledgeTimeFrom, FilterAcknowledgeTimeTo);

                    filter.AlarmEvents = AlarmVMs.Where(it => it.IsSelected).Select(it => it.Event).ToArray();
                    filter.Assignees = AssignedToUserVMs.Where(it => it.IsSelected).Select(it => it.User);

                    if (IsFilterByTriggerTimeEnabled)
                    {
                        filter.BeginTimeStamp = FilterTriggerTimeFrom;
                        filter.EndTimeStamp = FilterTriggerTimeTo;
                    }

                    filter.Categories = FilterCategoryVMs.Where(it => it.EntityItem.IsSelected).Select(it => it.EntityItem.Category);

                    if (IsFilterByPriorityEnabled)
                        filter.Priority = new Tuple<UInt16, UInt16>((UInt16)FilterMinPriorityValue, (UInt16)FilterMaxPriorityValue);

                    filter.Statuses = FilterStatusVMs.Where(it => it.EntityItem.IsSelected).Select(it => it.EntityItem.Status);

                    // Asks the module to report a missing answer after three minutes instead of
                    // waiting indefinitely; such a result arrives with AnswerReceived false.
                    filter.AnswerTimeouts = true;
                    filter.AnswerTimeout = TimeSpan.FromMinutes(3);

                    // The continuation can run off the UI thread, so every change to bound state
                    // below is queued on the dispatcher. Exceptions inside the continuation are
                    // not caught by the surrounding try.
                    eventManagerModule?.GetAlarms(filter).ContinueWith(t =>
                    {
                        // A faulted or cancelled query is reported as not sent (reading Exception observes it).
                        var result = t.Exception == null && !t.IsCanceled ? t.Result : null;

                        // A null result covers both a failed task and a module that produced
                        // nothing; both are shown as "command not sent".
                        if (result == null || !result.CommandSent)
                        {
                            dispatcher.SafeAccessAsync(() =>
                            {
                                ClearAlarms();
                                IsBusy = false;

                                var e = new ShowMetroMessageBoxInsideWindow(message: Strings.ErrorWhileExecutingAlarmsQueryCommandNotSent, title: Strings.Error, buttons: MessageBoxButton.OK, image: MessageBoxImage.Error);
                                broker.Broadcast(this, e);
                            }, 
                            () => !disposed);
                            return;
                        }

                        // The command went out but no answer arrived, for example after the
                        // three-minute timeout; the previous results are cleared so stale data is
                        // not shown.
                        if (!result.AnswerReceived)
                        {
                            dispatcher.SafeAccessAsync(() =>
                            {
                                ClearAlarms();
                                IsBusy = false;

                                var e = new ShowMetroMessageBoxInsideWindow(message: Strings.ErrorWhileExecutingAlarmsQueryNoAnswerReceived, title: Strings.Error, buttons: MessageBoxButton.OK, image: MessageBoxImage.Error);
                                broker.Broadcast(this, e);
                            },
                            () => !disposed);
                            return;
                        }

                        // Result items are built here, off the dispatcher; only the swap into
                        // Alarms runs on the UI thread.
                        var newAlarms = new List<AlarmGridViewItemViewModelLight>();
                        result.Alarms?.ForEach(alarm =>
                        {
                            var model = new AlarmGridViewItemViewModelLight(broker, dispatcher, clientSdk);
                            model.Initialize(alarm);
                            newAlarms.Add(model);
                        });

                        dispatcher.SafeAccessAsync(() =>
                        {
                            ClearAlarms();
                            // Newest trigger time first; selecting the first item gives null when
                            // the answer holds no alarms.
                            Alarms= new ObservableCollection<AlarmGridViewItemViewModelLight>(newAlarms.OrderByDescending(i => i.TriggerTime));

                            SelectedAlarm = Alarms.FirstOrDefault();
                            IsBusy = false;
                        },
                        () => !disposed);
                    });
                }
                catch (Exception)
                {
                    IsBusy = false;

                    var ev = new ShowMetroMessageBoxInsideWindow(message: Strings.ErrorWhileExecutingAlarmsQueryCommandNotSent, title: Strings.Error, buttons: MessageBoxButton.OK, image: MessageBoxImage.Error);
                    broker.Broadcast(this, ev);
                }
            }
        }

        /// <summary>
        /// Enabled only while the expanded/collapsed choice differs from the stored application
        /// setting.
        /// </summary>
        public override Boolean CanSaveOptions => IsAlarmsQuadViewVisualizationExpanded != Spark.DAL.Properties.Settings.Default.IsAlarmsQuadViewVisualizationExpanded;
        /// <summary>
        /// Writes and saves the settings only when the value changed, then re-announces
        /// CanSaveOptions, which becomes false now that both values match.
        /// </summary>
        public override void SaveOptions()
        {
            var someSettingsWereChanged = false;

            if (IsAlarmsQuadViewVisualizationExpanded != Spark.DAL.Properties.Settings.Default.IsAlarmsQuadViewVisualizationExpanded)
            {
                Spark.DAL.Properties.Settings.Default.IsAlarmsQuadViewVisualizationExpanded = IsAlarmsQuadViewVisualizationExpanded;
                someSettingsWereChanged = true;
            }

            if (someSettingsWereChanged)
                Spark.DAL.Properties.Settings.Default.Save();

            OnPropertyChanged(() => CanSaveOptions);
        }

        public override Boolean CanCancelOptions => CanSaveOptions;
        /// <summary>
        /// Asks for confirmation and, on Yes, restores the stored setting. args.Result is read
        /// right after Dispatch returns, so this relies on the message box being answered within
        /// that call.
        /// </summary>
        public override void CancelOptions()
        {
            var args = new ShowMetroMessageBoxInsideWindow(Strings.QuestionDiscardChanges, Strings.Question, MessageBoxButton.YesNo, MessageBoxImage.Question);
            broker.Dispatch(this, args);

            if (args.Result == MessageBoxResult.Yes)
                IsAlarmsQuadViewVisualizationExpanded = Spark.DAL.Properties.Settings.Default.IsAlarmsQuadViewVisualizationExpanded;
        }

        #endregion

        #region Events handlers

        /// <summary>
        /// Reacts only to resources not created locally. A new user gets two fresh view models, one
        /// per user list; a new alarm event gets one alarm entry. All insertions are queued on the
        /// dispatcher.
        /// </summary>
        private void ClientSdk_OnResourceAppear(Object sender, ResourceEventArgs e)
        {
            if (e.Resource != null && !e.Resource.IsLocallyCreated)
            {
                var user = e.Resource as IUser;
                if (user != null)
                {
                    // Inserted "live" user from UI thread
                    dispatcher.SafeAccessAsync(() =>
                    {
                        var newUserVM = ViewModelResolver.GetViewModel<UserViewModel>();
                        newUserVM.Initialize(user);

                        var newAssignedToUserVM = ViewModelResolver.GetViewModel<UserViewModel>();
                        newAssignedToUserVM.Initialize(user);

                        // Each Add fires the list's CollectionChanged handler, which re-sorts it
                        // and refreshes its capped view.
                        AcknowledgedByUserVMs.Add(newUserVM);
                        AssignedToUserVMs.Add(newAssignedToUserVM);
                    },
                    () => !disposed);
                }   
                else
                {
                    var eventRes = e.Resource as IEvent;
                    if (eventRes != null && eventRes.Alarm.IsAlarm)
                    {
                        // Inserted "live" alarm from UI thread
                        dispatcher.SafeAccessAsync(() =>
                        {
                            var newAlarmVM = ViewModelResolver.GetViewModel<EventAlarmGridViewItemViewModel>();
                            newAlarmVM.Initialize(eventRes);

                            AlarmVMs.Add(newAlarmVM);
                        },
                        () => !disposed);
                    }
                }
            }
        }

        /// <summary>
        /// For changes not made locally, re-initialises the matching entries by Uid. User lists are
        /// re-sorted because a changed name can move an entry; an alarm entry is only
        /// re-initialised.
        /// </summary>
        private void ClientSdk_OnResourceChanged(Object sender, ResourceEventArgs e)
        {
            if (e.Resource != null && !e.Resource.IsLocallyChanged)
            {
                var user = e.Resource as IUser;
                if (user != null)
                {
                    // Check every item in collection
                    dispatcher.SafeAccessAsync(() =>
                    {
                        // Acknowledged By resource
                        var acknowledgedBy = AcknowledgedByUserVMs.FirstOrDefault(it => it.User.Uid == user.Uid);
                        // Null when the user is not in the list, in which case nothing is updated
                        // for that list.
                        acknowledgedBy?.Initialize(user);
                        AcknowledgedByUserVMs.Sort(USERVM_ALPHABETIC_COMPARER);

                        // Assigned To resource
                        var assignedTo = AssignedToUserVMs.FirstOrDefault(it => it.User.Uid == user.Uid);
                        assignedTo?.Initialize(user);
                        AssignedToUserVMs.Sort(USERVM_ALPHABETIC_COMPARER);
                    },
                    () => !disposed);
                }
                else
                {
                    var eventRes = e.Resource as IEvent;
                    if (eventRes != null && eventRes.Alarm.IsAlarm)
                    {
                        // Update (or re-order) alarm from UI thread
                        dispatcher.SafeAccessAsync(() =>
                        {
                            AlarmVMs.FirstOrDefault(it => it.Uid == eventRes.Uid)?.Initialize(eventRes);
                        },
                        () => !disposed);
                    }
                }
            }
        }

        /// <summary>
        /// Removes the entries for a resource that expired elsewhere and disposes them; locally
        /// removed resources are ignored.
        /// </summary>
        private void ClientSdk_OnResourceExpire(Object sender, ResourceEventArgs e)
        {
            if (e.Resource != null && !e.Resource.IsLocallyRemoved)
            {
                var user = e.Resource as IUser;
                if (user != null)
                {
                    // Remove a given user item from UI thread
                    dispatcher.SafeAccessAsync(() =>
                    {                        
                        var acknowledgedByUser = AcknowledgedByUserVMs.FirstOrDefault(it => it.User.Uid == user.Uid);
                        var assignedToUser = AssignedToUserVMs.FirstOrDefault(it => it.User.Uid == user.Uid);

                        if (acknowledgedByUser != null)
                        {
                            AcknowledgedByUserVMs.Remove(acknowledgedByUser);
                            AcknowledgedByUserVMs.Sort(USERVM_ALPHABETIC_COMPARER);
                        }

                        if (assignedToUser != null)
                        {
                            AssignedToUserVMs.Remove(assignedToUser);
                            AssignedToUserVMs.Sort(USERVM_ALPHABETIC_COMPARER);
                        }

                        // Disposal happens after removal, so the lists never hold a disposed
                        // entry; both calls tolerate a user missing from either list.
                        acknowledgedByUser?.Dispose();
                        assignedToUser?.Dispose();
                    },
                    () => !disposed);
                }
                else
                {
                    var eventRes = e.Resource as IEvent;
                    if (eventRes != null && eventRes.Alarm.IsAlarm)
                    {
                        // Remove a given alarm item from UI thread
                        dispatcher.SafeAccessAsync(() =>
                        {
                            var alarm = AlarmVMs.FirstOrDefault(it => it.Uid == eventRes.Uid);
                            if (alarm != null)
                            {
                                // Removal triggers AlarmVMs_OnCollectionChanged, which refreshes
                                // the view and may collapse the "more" state.
                                AlarmVMs.Remove(alarm);
                                alarm.Dispose();
                            }
                        },
                        () => !disposed);
                    }
                }
            }
        }

        /// <summary>
        /// Re-raises a preview wheel event as an ordinary MouseWheel event on the ListView that
        /// sent it, with the same device, timestamp and delta, so handlers on that list receive the
        /// wheel input. Any other sender is ignored.
        /// </summary>
        public void PreviewMouseWheelOnListView(PreviewMouseWheelBehaviourArgs args)
        {
            if (args.SenderElement != null && args.SenderElement is ListView)
            {
                var eventArg = new MouseWheelEventArgs(args.MouseDevice, args.Timestamp, args.MouseDelta);
                eventArg.RoutedEvent = UIElement.MouseWheelEvent;
                eventArg.Source = args.SenderElement;
                args.SenderElement.RaiseEvent(eventArg);
            }
        }

        #endregion

        #region Auxiliary methods

        /// <summary>
        /// Keeps the "acknowledged by" list and its view consistent after any change: additions are
        /// re-sorted, then the view, the "more" flags and the cap are updated on the dispatcher.
        /// </summary>
        private void AcknowledgedByUserVMs_OnCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
                AcknowledgedByUserVMs.Sort(USERVM_ALPHABETIC_COMPARER);

            dispatcher.SafeAccessAsync(() =>
            {
                FilterAcknowledgedByUserVMs.Refresh();

                OnPropertyChanged(() => IsFilterByAcknowledgedByMoreVisible);
                // Clears the pressed flag once the list no longer overflows. Example: expanded
                // with five users, one expires, leaving four; MoreVisible becomes false, the flag
                // drops to false, and because four is not above the cap no filter is re-applied.
                IsFilterByAcknowledgedByMorePressed &= IsFilterByAcknowledgedByMoreVisible;

                // Re-caps a collapsed list that has grown beyond the cap, for example after a live
                // insert.
                if (!IsFilterByAcknowledgedByMorePressed && FilterAcknowledgedByUserVMs.Count > FILTER_LIST_REDUCED_SIZE)
                    FilterAcknowledgedByUserVMs.ApplyFilter(FILTER_ACKNOWLEDGEDBYUSER_CRITERIA);
            },
            () => !disposed);
        }

        /// <summary>
        /// Same upkeep as AcknowledgedByUserVMs_OnCollectionChanged, for the "assigned to" list.
        /// </summary>
        private void AssignedToUserVMs_OnCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
                AssignedToUserVMs?.Sort(USERVM_ALPHABETIC_COMPARER);

            dispatcher.SafeAccessAsync(() =>
            {
                FilterAssignedToUserVMs.Refresh();

                OnPropertyChanged(() => IsFilterByAssignedToMoreVisible);
                IsFilterByAssignedToMorePressed &= IsFilterByAssignedToMoreVisible;

                if (!IsFilterByAssignedToMorePressed && FilterAssignedToUserVMs.Count > FILTER_LIST_REDUCED_SIZE)
                    FilterAssignedToUserVMs.ApplyFilter(FILTER_ASSIGNEDTOUSER_CRITERIA);
            },
            () => !disposed);
        }

        /// <summary>
        /// Same upkeep for the alarm list: additions are re-sorted by description, then the view,
        /// "more" flags and cap are refreshed.
        /// </summary>
        private void AlarmVMs_OnCollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null && e.NewItems.Count > 0)
                AlarmVMs?.Sort(ALARMVM_ALPHABETIC_COMPARER);

            dispatcher.SafeAccessAsync(() =>
            {
                FilterAlarmVMs.Refresh();

                OnPropertyChanged(() => IsFilterByAlarmsMoreVisible);
                IsFilterByAlarmsMorePressed &= IsFilterByAlarmsMoreVisible;

                if (!IsFilterByAlarmsMorePressed && FilterAlarmVMs.Count > FILTER_LIST_REDUCED_SIZE)
                    FilterAlarmVMs.ApplyFilter(FILTER_ALARMS_CRITERIA);
            },
            () => !disposed);
        }

        #endregion

        #region Hide and dispose methods

        /// <summary>
        /// Hiding the view also pauses the playback tiles in its quad view.
        /// </summary>
        public override void Hide()
        {
            base.Hide();

            PauseAllPlaybackTiles();
        }

        /// <summary>
        /// Only tiles whose DataContext is an EditTileViewModel with single-device playback content
        /// are touched, and PlayPause is called only when both CanPause and CanPlayPause report
        /// true.
        /// </summary>
        private void PauseAllPlaybackTiles()
        {
            if (QuadViewModel != null)
            {
                QuadViewModel.Tiles.ForEach(t =>
                {
                    var editTileVM = t.DataContext as EditTileViewModel;
                    if (editTileVM != null)
                    {
                        var abstractTileContentVM = editTileVM.TileContentViewModel as AbstractSingleVideoInputDevicePlaybackViewModel;
                        if (abstractTileContentVM != null && abstractTileContentVM.CanPause && abstractTileContentVM.CanPlayPause)
                            abstractTileContentVM.PlayPause();
                    }
                });
            }
        }

        /// <summary>
        /// Runs its cleanup once: later calls skip straight to the base. The SDK handlers are
        /// detached first, so no new dispatcher work is queued for lists that are being emptied.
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

                    #region .: View models releasing :.

                    // Each collection handler is detached before its items are disposed and the
                    // list is cleared, so Clear does not re-sort or refresh a view that is being
                    // torn down.
                    AlarmVMs.CollectionChanged -= AlarmVMs_OnCollectionChanged;
                    AlarmVMs.ForEach(it => it.Dispose());
                    AlarmVMs?.Clear();

                    AcknowledgedByUserVMs.CollectionChanged -= AcknowledgedByUserVMs_OnCollectionChanged;
                    AcknowledgedByUserVMs.ForEach(it => it.Dispose());
                    AcknowledgedByUserVMs?.Clear();

                    AssignedToUserVMs.CollectionChanged -= AssignedToUserVMs_OnCollectionChanged;
                    AssignedToUserVMs.ForEach(it => it.Dispose());
                    AssignedToUserVMs?.Clear();

                    #endregion
                }

                // Set whether disposing is true or false, so queued dispatcher callbacks see it
                // and stop.
                disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
